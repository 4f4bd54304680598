/*
 * Hosts the main window, which shows one of three user controls inside borderContent depending on
 * the selected radio button. The registration view appears on load, and the heading shows the
 * organisation name that the login window left in FrmLoginAddCheck.corpName.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SealManamer.UI
{
    /// <summary>
    /// FrmMain.xaml 的交互逻辑
    /// </summary>
    public partial class FrmMain : Window
    {
        /// <summary>
        /// The three views are created once with the window and swapped in and out, so each keeps
        /// its state between tab changes.
        /// </summary>
        public UCRegist ucregist = new UCRegist();
        public UCQuery ucquery = new UCQuery();
        public UCSet ucset = new UCSet();
        public FrmMain()
        {
            InitializeComponent();
            tbkCorpName.Text = FrmLoginAddCheck.corpName;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            radioBtnRegist_Checked(null, null);
        }

        private void radioBtnRegist_Checked(object sender, RoutedEventArgs e)
        {
            if (borderContent != null)
            {
                borderContent.Child = ucregist;
            }
        }

        private void radioBtnQuery_Checked(object sender, RoutedEventArgs e)
        {
            if (borderContent != null)
            {
                // When UCRegist.isChangedFileds is set, the query control is rebuilt so it
                // reflects the changed seal fields; otherwise the same instance, with its state,
                // is reused.
                if (UCRegist.isChangedFileds)//因为印章属性的变动必须要刷新一下查询控件
                {
                    ucquery = null;
                    ucquery = new UCQuery();
                }
                borderContent.Child = ucquery;
            }
        }

        private void radioBtnSet_Checked(object sender, RoutedEventArgs e)
        {
            if (borderContent != null)
                borderContent.Child = ucset;
        }

        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void FButtonMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch
            {

            }
        }
    }
}
