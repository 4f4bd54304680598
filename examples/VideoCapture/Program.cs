// Example: opens the camera dialog in return-value mode and prints what it captured.
using System;
using System.Data;
using System.Windows.Forms;
using Video;

static class Program
{
    [STAThread]
    static void Main()
    {
        // The items offered in the dialog, given through VideoItemsSource as a table with Name and
        // Value columns.
        DataTable items = new DataTable();
        items.Columns.Add("Name");
        items.Columns.Add("Value");
        items.Rows.Add("合同", "1");
        items.Rows.Add("协议", "2");
        using (FormVideoAforge form = new FormVideoAforge(enableEvent: false) { VideoItemsSource = items })
        {
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The results are read from the form's properties after it closes with OK and
                // before the using block disposes it.
                Console.WriteLine("main image {0}x{1}, memo \"{2}\", cut size {3}x{4}", form.VideoMainImage.Width, form.VideoMainImage.Height, form.VideoMemo, form.VideoCenterCutSize.Width, form.VideoCenterCutSize.Height);
            }
            else
            {
                Console.WriteLine("closed without a capture");
            }
        }
    }
}
