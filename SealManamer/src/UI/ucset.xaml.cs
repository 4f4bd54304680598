/*
 * Code-behind for a settings panel with two separate actions: changing the login password and
 * choosing the database connection. The password change validates the form; when the
 * password-manager option is checked, it also checks and rewrites the password manager's variable
 * password. It then checks and updates the stored login record, whose password is kept
 * double-hashed. The connection action rewrites only the connection fields of Config.xml.
 */
using Origin.Cryptography;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SealManamer.UI
{
    /// <summary>
    /// UCSet.xaml 的交互逻辑
    /// </summary>
    public partial class UCSet : UserControl
    {
        public UCSet()
        {
            InitializeComponent();
            var config = Model.Config.ReadConfig();
            var loginInfo = DBServer.DBServer_Login.GetLoginInfo();
            txtCorpName.Text = loginInfo.UserName;

            // LoginType "1" hides the password-manager option, while "2" shows it and preselects
            // it when IsPassWordLogin is set; any other value keeps the visibility from the XAML.
            if (config.LoginType.Equals("1"))
            {
                SetRbPwdLogin.Visibility = Visibility.Hidden;
                SetPwdLogin.Visibility = Visibility.Hidden;
            }

            else if (config.LoginType.Equals("2"))
            {
                SetRbPwdLogin.Visibility = Visibility.Visible;
                SetPwdLogin.Visibility = Visibility.Visible;

                if (config.IsPassWordLogin)
                {
                    SetRbPwdLogin.IsChecked = true;
                    loginType.IsChecked = false;
                }
            }

        }

        private void FButtonModify_Click(object sender, RoutedEventArgs e)
        {
            HashProviderBase h = new SHA1HashProvider();

            // Passwords are trimmed before every check and hash, so " abc " and "abc" count as the
            // same password.
            if (txtCorpName.Text.Trim().Equals("") ||
               pbxOriginalPwd.Password.Trim().Equals("") ||
               pbxNewPwd.Password.Trim().Equals("") ||
               pbxConfirmPwd.Password.Trim().Equals(""))
            {
                MessageBox.Show("输入值不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            #region 身份验证
            if (string.IsNullOrEmpty(pbxOriginalPwd.Password.Trim()))
            {
                MessageBox.Show("原始密码不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (!pbxNewPwd.Password.Trim().Equals(pbxConfirmPwd.Password.Trim()))
            {
                MessageBox.Show("两次密码输入不一致！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // UserPwd in this record holds GetHashString applied twice to the trimmed password,
            // and every password check below recomputes that form.
            SqliteData.Model.SealUserModel sealLogin = DBServer.DBServer_Login.GetLoginInfo();

            #region 图章管家登录
            // IsChecked is a nullable bool, so only an explicit true takes the password-manager
            // path; false or null go straight to the database checks.
            if (loginType.IsChecked == true)
            {
                try
                {
                    if (Helper.SoftdogHelper.InitSoftDog())
                    {

                        Softdog.SoftDogModel softdog = Helper.SoftdogHelper.GetSoftDogData();
                        // When no data is read, the password-manager step is skipped silently and
                        // the change continues against the database only.
                        if (softdog != null)
                        {
                            if (!softdog.CorpName.Equals(txtCorpName.Text.Trim()))
                            {
                                MessageBox.Show("单位信息与密码管家信息不相符，请确认密码管家是否正确！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            // Passes when the entry equals the fixed password, the variable
                            // password or the stored hash; the next check narrows this to the
                            // stored hash.
                            if (!softdog.FixedPassword.Equals(pbxOriginalPwd.Password.Trim()) && !softdog.VariablePassword.Equals(pbxOriginalPwd.Password.Trim()) && !sealLogin.UserPwd.Equals(h.GetHashString(h.GetHashString(pbxOriginalPwd.Password.Trim()))))
                            {
                                MessageBox.Show("原始密码不正确，请确认！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            //原始密码须与数据库中的相符，否则数据库拒绝修改而密码管家已被改写
                            if (!sealLogin.UserPwd.Equals(h.GetHashString(h.GetHashString(pbxOriginalPwd.Password.Trim()))))
                            {
                                MessageBox.Show("原始密码不对，请核查！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            // Only the variable password is replaced; the fixed password stays as
                            // it was.
                            softdog.VariablePassword = pbxNewPwd.Password.Trim();

                            var flag = Helper.SoftdogHelper.RegistSoftDog(softdog);

                            if (!flag)
                            {
                                MessageBox.Show("密码修改失败！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "错误提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

            }
            #endregion

            // These checks also run after the password manager was rewritten, so both paths must
            // match the stored name and hash before the record changes.
            if (!sealLogin.UserName.Equals(txtCorpName.Text.Trim()))
            {
                MessageBox.Show("单位名称与历史数据不相同，请核查！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (!sealLogin.UserPwd.Equals(h.GetHashString(h.GetHashString(pbxOriginalPwd.Password.Trim()))))
            {
                MessageBox.Show("原始密码不对，请核查！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            #endregion

            // The new password is stored in the same double-hashed form; for example, "abc"
            // becomes GetHashString(GetHashString("abc")), so later checks compare like with like.
            sealLogin.UserPwd = h.GetHashString(h.GetHashString(pbxNewPwd.Password.Trim()));
            if (DBServer.DBServer_Login.Update(sealLogin))
            {
                MessageBox.Show("用户信息修改成功，下次启动生效！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                MessageBox.Show("用户信息修改失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Clears only the three password boxes; the company name stays.
        /// </summary>
        private void bntCancel_Click(object sender, RoutedEventArgs e)
        {
            pbxNewPwd.Password = "";
            pbxConfirmPwd.Password = "";
            pbxOriginalPwd.Password = "";
        }

        /// <summary>
        /// Handles both states of linkType. Checked enables and empties the address, user and
        /// password fields; otherwise they are disabled and filled with placeholder text. The null
        /// check covers the handler firing while XAML is still loading.
        /// </summary>
        private void linkType_Checked(object sender, RoutedEventArgs e)
        {
            if (linkType != null)
            {
                if (linkType.IsChecked == true)
                {
                    txtIpAddress.IsEnabled = true;
                    pbxLinkUser.IsEnabled = true;
                    pbxLinkPwd.IsEnabled = true;
                    txtIpAddress.Text = "";
                    pbxLinkUser.Text = "";
                    pbxLinkPwd.Password = "";
                    
                }
                else
                {
                    txtIpAddress.IsEnabled = false;
                    pbxLinkUser.IsEnabled = false;
                    pbxLinkPwd.IsEnabled = false;
                    txtIpAddress.Text = "不可用";
                    pbxLinkUser.Text = "不可用";
                    pbxLinkPwd.Password = "不可用";
                    
                }
            }

        }

        private void FButtonModifyDB_Click(object sender, RoutedEventArgs e)
        {
            // Config is read fresh so settings this form does not touch, such as PageLine and
            // LoginType, are written back unchanged.
            var config = Model.Config.ReadConfig();
            try
            {
                if (linkType.IsChecked == true)
                {
                    config.DBLinkType = "1";
                    config.DBIP = txtIpAddress.Text.Trim();
                    config.DBUser = pbxLinkUser.Text.Trim();
                    AESSymmetricProvider aes = new AESSymmetricProvider();
                    // Only the password is encrypted before saving; IP and user name are stored as
                    // entered, after trimming.
                    config.DBPwd = aes.Encrypt(pbxLinkPwd.Password.Trim());
                }
                else
                {
                    // Only the type changes here, so IP, user and encrypted password from an
                    // earlier save stay in Config.xml.
                    config.DBLinkType = "0";
                }

                config.WriteConfig();

                MessageBox.Show("修改数据库连接方式成功，下次登录生效！", "信息提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                // WriteConfig can throw on file access; the error is logged and the user is asked
                // to retry.
                Helper.LogHelper.Log(ex);
                MessageBox.Show("修改数据库连接方式失败，请重试！", "信息提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

        }

        /// <summary>
        /// Clears the connection fields without touching Config.xml or linkType, so disabled fields
        /// lose their placeholder text.
        /// </summary>
        private void bntCancelDB_Click(object sender, RoutedEventArgs e)
        {
            txtIpAddress.Text = "";
            pbxLinkUser.Text = "";
            pbxLinkPwd.Password = "";
        }
    }
}
