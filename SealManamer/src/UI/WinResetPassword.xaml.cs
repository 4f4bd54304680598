/*
 * Resets the administrator password for an organisation after checking a plugged-in soft dog
 * (password manager). On load, the window initialises the soft dog through SoftdogHelper and
 * compares its CorpName with the organisation name passed in. On OK it repeats that check and
 * writes a fixed default password to the soft dog. Only if that write succeeds does it store the
 * same password, SHA-1 hashed twice, in the user record through DBServer_Login.Update. The
 * organisation name is kept in a static field, so all instances use the value from the most
 * recently constructed window.
 */
using Origin.Cryptography;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SealManamer.UI
{
    /// <summary>
    /// WinResetPassword.xaml 的交互逻辑
    /// </summary>
    public partial class WinResetPassword : Window
    {
        private static string OrganizationName;
        public WinResetPassword(string organizationName)
        {
            InitializeComponent();
            OrganizationName = organizationName;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If initialisation fails, the window closes at once. If the names differ, it only
            // warns and leaves the window open with the organisation box unfilled. If the data
            // read returns null, it does neither.
            if (Helper.SoftdogHelper.InitSoftDog())
            {
                Softdog.SoftDogModel softDogModel = Helper.SoftdogHelper.GetSoftDogData();
                if (softDogModel != null)
                {
                    if (!softDogModel.CorpName.Equals(OrganizationName))
                    {
                        MessageBox.Show("单位信息与密码管家信息不相符，请确认密码管家是否正确！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    else
                        tbxOrgName.Text = OrganizationName;
                }
            }
            else
            {
                MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                this.Close();
                return;
            }
        }

        #region 标题栏按钮事件
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            }
            catch { }
        }
        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        //确定
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //密码管家
            if (Helper.SoftdogHelper.InitSoftDog())
            {
                Softdog.SoftDogModel softDogModel = Helper.SoftdogHelper.GetSoftDogData();
                // If the data read returns null, no message is shown and the window stays open.
                if(softDogModel!=null)
                {
                    if (!softDogModel.CorpName.Equals(OrganizationName))
                    {
                        MessageBox.Show("单位信息与密码管家信息不相符，请确认密码管家是否正确！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    else
                        softDogModel.VariablePassword = "123456";
                    bool b = Helper.SoftdogHelper.RegistSoftDog(softDogModel);
                    if (!b)
                    {
                        MessageBox.Show("密码重置失败！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        SqliteData.Model.SealUserModel user = new SqliteData.Model.SealUserModel();

                        SHA1HashProvider shA = new SHA1HashProvider();
                        // The password is hashed twice with SHA1HashProvider before it is stored,
                        // and the user name is set to the organisation name given to the
                        // constructor.
                        user.UserPwd = shA.GetHashString(shA.GetHashString("123456"));
                        user.UserName = OrganizationName;
                        bool suc = DBServer.DBServer_Login.Update(user);
                        if (suc)
                        {
                            MessageBox.Show("密码重置成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            this.Close();
                        }
                        else
                        {
                            MessageBox.Show("密码重置失败！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        //取消
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
