/*
 * Drives the camera dialog through its buttons on timers and checks the captured image, the
 * message boxes it shows and the crop event, then tests the helper that finds and marks a white
 * item on a black background. Run is the shared driver and gathers message texts into messages,
 * which starts empty in each test because xUnit makes a new instance per test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Video;
using Xunit;

namespace Tests
{
    // The camera dialog under Mono with the AForge stand-in (a 1600x1200 frame at the dialog's default width).
    public class VideoTests
    {
        readonly List<string> messages = new List<string>();

        // Shows the dialog, presses its buttons one after another once frames have come in, and closes each
        // message box it opens, noting its text (Mono's message box keeps it in msgbox_text).
        DialogResult Run(FormVideoAforge form, params string[] buttons)
        {
            // Every 50 ms any open message box is read through its private msgbox_text field and
            // closed, so a modal box never blocks the queued clicks.
            Timer closer = new Timer { Interval = 50 };
            closer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    messages.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open));
                    open.Close();
                }
            };
            Queue<string> pending = new Queue<string>(buttons);
            // Clicks come a second apart so frames have arrived before the first; once the queue
            // is empty the form is closed, which ends ShowDialog.
            Timer presser = new Timer { Interval = 1000 };
            presser.Tick += (s, e) =>
            {
                if (pending.Count == 0) { presser.Stop(); form.Close(); return; }
                ((Button)form.Controls.Find(pending.Dequeue(), true).Single()).PerformClick();
            };
            closer.Start();
            presser.Start();
            try
            {
                return form.ShowDialog();
            }
            finally
            {
                // Both timers are stopped even if ShowDialog throws, so neither keeps firing into
                // a later test.
                presser.Stop();
                closer.Stop();
            }
        }

        [Fact]
        public void CaptureReturnsTheFrameInReturnValueMode()
        {
            using (FormVideoAforge form = new FormVideoAforge(enableEvent: false, checkItemSelect: false))
            {
                // The UI thread keeps drawing the shown frame while new frames come in.
                PictureBox picture = (PictureBox)form.Controls.Find("picMainImage", true).Single();
                int failures = 0;
                Timer painter = new Timer { Interval = 1 };
                // Each tick redraws the picture twenty times; System.Drawing raises
                // ArgumentException on a disposed image, so any failure means a frame was released
                // while the UI thread still drew it.
                painter.Tick += (s, e) =>
                {
                    for (int i = 0; i < 20; i++)
                    {
                        try
                        {
                            picture.Refresh();
                            Image shown = picture.Image;
                            if (shown != null)
                            {
                                using (Graphics g = picture.CreateGraphics()) g.DrawImage(shown, 0, 0, shown.Width / 10, shown.Height / 10);
                            }
                        }
                        catch (ArgumentException) { failures++; }
                    }
                };
                painter.Start();
                Assert.Equal(DialogResult.OK, Run(form, "btnGetImage"));
                painter.Stop();
                Assert.Equal(0, failures);
                // With rotation on by default the 1600x1200 frame comes back turned a quarter, as
                // 1200x1600; unchecking it below keeps 1600x1200.
                Assert.Equal(new Size(1200, 1600), form.VideoMainImage.Size);
                Assert.Equal(new[] { "采集图像成功!" }, messages);
            }
            using (FormVideoAforge form = new FormVideoAforge(enableEvent: false, checkItemSelect: false))
            {
                ((CheckBox)form.Controls.Find("chkRoteImage", true).Single()).Checked = false;
                Assert.Equal(DialogResult.OK, Run(form, "btnGetImage"));
                Assert.Equal(new Size(1600, 1200), form.VideoMainImage.Size);
            }
        }

        [Fact]
        public void CaptureIsRefusedWithoutAChosenItem()
        {
            using (FormVideoAforge form = new FormVideoAforge(enableEvent: false))
            {
                // Without a chosen item the capture only shows a message; closing then yields
                // Cancel and leaves no image.
                Assert.Equal(DialogResult.Cancel, Run(form, "btnGetImage", "btnCloseForm"));
                Assert.Equal(new[] { "请选择采集项目!" }, messages);
                Assert.Null(form.VideoMainImage);
            }
        }

        [Fact]
        public void CaptureWithTheCropGuideReportsTheCutSize()
        {
            using (FormVideoAforge form = new FormVideoAforge(1600, 50f, false))
            {
                Size cut = Size.Empty;
                form.VideoImageGet_Event += (main, sub, memo, cutSize) => cut = cutSize;
                // One Name/Value row gives the dialog an item to capture for.
                form.VideoItemsSource = new System.Data.DataTable { Columns = { "Name", "Value" }, Rows = { { "合同", "1" } } };
                Run(form, "btnGetImage", "btnCloseForm");
                Assert.Equal(new[] { "采集图像成功!" }, messages);
                Assert.False(cut.IsEmpty);
                // The cut size must be non-empty and strictly smaller than 1200x1600 on each side,
                // so the guide cut away part of the frame.
                Assert.InRange(cut.Width, 1, 1199);
                Assert.InRange(cut.Height, 1, 1599);
            }
        }

        [Fact]
        public void GoodsMarkFindsTheItemOnItsBlackEdge()
        {
            using (Bitmap image = new Bitmap(100, 80))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Black);
                    // A 30x40 white block at (20, 10) on black; the crop must be exactly that
                    // block.
                    g.FillRectangle(Brushes.White, 20, 10, 30, 40);
                }
                using (Bitmap item = ImageBlackEageHelper.GetSignAreaImage(image))
                {
                    Assert.Equal(new Size(30, 40), item.Size);
                    Assert.Equal(Color.White.ToArgb(), item.GetPixel(0, 0).ToArgb());
                }
                // Pixel (20, 30), on the block's left edge, turns red, while pixels off the block
                // stay black.
                ImageBlackEageHelper.SignImage(image, 250);
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(20, 30).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(5, 5).ToArgb());
            }
            using (Bitmap empty = new Bitmap(10, 10))
            {
                // A blank bitmap has no item, so the same instance comes back uncropped.
                Assert.Same(empty, ImageBlackEageHelper.GetSignAreaImage(empty));
            }
        }
    }
}
