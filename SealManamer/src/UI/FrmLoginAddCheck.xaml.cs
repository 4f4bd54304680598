/*
 * Drives a borderless login window that also serves as a one-time registration form for a single
 * organisation account. The constructor empties two temp folders, then fills the form from the
 * stored login record and from Config, whose DBLinkType and LoginType strings decide the database
 * fields and whether the password-login option is shown. Registration checks the inputs and may
 * verify the organisation remotely or against the data read through SoftdogHelper. It then writes
 * Config and stores a double SHA-1 hash through DBServer_Login.Regist. Login compares the same
 * double hash with the stored record, sets the static corpName and hands control to FrmMain.
 */
using Origin.Cryptography;
using SealManamer.DBServer;
using SealManamer.Helper;
using SealManamer.Model;
using Softdog;
using SqliteData;
using SqliteData.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace SealManamer.UI
{
    /// <summary>
    /// FrmLoginAddCheck.xaml 的交互逻辑
    /// </summary>
    public partial class FrmLoginAddCheck : Window
    {
        public FrmLoginAddCheck()
        {
            InitializeComponent();
            //首先清除文件
            if (Directory.Exists(LogHelper.tmpPath))
            {
                // The recursive delete followed by CreateDirectory leaves both temp folders empty
                // each time this window is built, and any files left in them are lost.
                Directory.Delete(LogHelper.tmpPath, true);
            }
            Directory.CreateDirectory(LogHelper.tmpPath);
            if (Directory.Exists(LogHelper.tmpSpacePath))
            {
                Directory.Delete(LogHelper.tmpSpacePath, true);
            }
            Directory.CreateDirectory(LogHelper.tmpSpacePath);
            SealUserModel sealUser = DBServer_Login.GetLoginInfo();
            // The stored name is prefilled only when a record exists and SealDataAccess.isInit is
            // false; a successful registration sets isInit to false itself.
            if (sealUser != null && !SealDataAccess.isInit)
            {
                //用户信息不为空 且 不是初始化
                txtUserName.Text = sealUser.UserName;
            }
            Config c = Config.ReadConfig();
            // DBLinkType "0" unticks the database option, and "1" ticks it and restores the saved
            // IP and user, while the password box stays blank; any other value leaves the checkbox
            // as the XAML declares it.
            if (c.DBLinkType.Equals("0"))
            {
                //非一体化
                linkType.IsChecked = false;
            }
            else if (c.DBLinkType.Equals("1"))
            {
                //一体化
                linkType.IsChecked = true;
                tbxLinKip.Text = c.DBIP;
                tbxDBUser.Text = c.DBUser;
            }
            // LoginType "1" hides the password radio button and its panel and "2" shows them; any
            // other value keeps the visibility set in XAML.
            if (c.LoginType.Equals("1"))
            {
                //隐藏密码登录方式
                rbpwdlogin.Visibility = Visibility.Hidden;
                pwdlogin.Visibility = Visibility.Hidden;
            }
            else if (c.LoginType.Equals("2"))
            {
                //显示密码登录方式
                rbpwdlogin.Visibility = Visibility.Visible;
                pwdlogin.Visibility = Visibility.Visible;
            }
        }
        #region 事件
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // DragMove lets the borderless window be moved by dragging its body; it throws
                    // InvalidOperationException if the left button is already released, and the
                    // empty catch swallows that.
                    this.DragMove();
                }
            }
            catch
            {

            }
        }

        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Holds the organisation name of the last successful login; FrmMain reads it in its
        /// constructor, so it must be assigned before FrmMain is created, as every login path here
        /// does.
        /// </summary>
        public static string corpName = "";

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
        }
        //设置
        private void FButtonChangePage_Click(object sender, RoutedEventArgs e)
        {
            //注册与登录页面切换
            if (gdLogin.Visibility == System.Windows.Visibility.Hidden)
            {
                // The two panels are toggled separately, so they only swap cleanly while exactly
                // one of them is visible; this method is also called with null arguments after
                // registration and from FButtonChangePage2_Click.
                gdLogin.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                gdLogin.Visibility = System.Windows.Visibility.Hidden;
            }
            if (gdModify.Visibility == System.Windows.Visibility.Visible)
            {
                // Leaving the registration panel clears the organisation name and both password
                // boxes, so the typed values are not shown when the panel reopens.
                gdModify.Visibility = System.Windows.Visibility.Hidden;
                txtCorpName.Text = "";
                pbxPwd.Password = "";
                pbxConfirmPwd.Password = "";
            }
            else
            {
                gdModify.Visibility = System.Windows.Visibility.Visible;
            }
        }

        //注册提交
        private void FButtonRegist_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order: all fields filled, passwords matching, then a login method
            // chosen; each failure only shows a message. Both passwords are compared after
            // trimming, so "abc " and "abc" count as equal.
            if (!txtCorpName.Text.Trim().Equals("") && !pbxPwd.Password.Trim().Equals("") && !pbxConfirmPwd.Password.Trim().Equals(""))
            {
                if (pbxPwd.Password.Trim().Equals(pbxConfirmPwd.Password.Trim()))
                {
                    // Either the device option (cbxLoginType) or the password radio button must be
                    // ticked, but only cbxLoginType changes which branch runs below.
                    if (cbxLoginType.IsChecked == true || rbpwdlogin.IsChecked == true)
                    {
                        Config c = Config.ReadConfig();
                        try
                        {
                            if (linkType.IsChecked == true)
                            {
                                //选择使用一体化数据库
                                c.DBLinkType = "1";
                                c.DBIP = tbxLinKip.Text.Trim();
                                c.DBUser = tbxDBUser.Text.Trim();
                                AESSymmetricProvider aes = new AESSymmetricProvider();
                                // In this mode the database password is stored encrypted with
                                // AESSymmetricProvider, the IP and user are kept as typed, and the
                                // remote organisation check below is skipped.
                                c.DBPwd = aes.Encrypt(pbxDBPwd.Password.Trim());
                            }
                            else
                            {
                                //判断单位与密码
                                if (c.IsPassWordLogin)
                                {
                                    //请求验证
                                    string url = c.SealUrlAddress + "/Service/Api.aspx?Action=OrganizationLogin";
                                    // The same yyyyMMddHHmmss string is sent as Timestamp and also
                                    // passed with the password to EncryptoSHA1, which ties the
                                    // password hash to this request time.
                                    string now = DateTime.Now.ToString("yyyyMMddHHmmss");
                                    // An exception from the post or from parsing the reply jumps
                                    // to the catch below, which logs it and returns without
                                    // telling the user.
                                    string data = HttpHelper.Post(url, new
                                    {
                                        OrganizationName = EncryptionHelper.EncroptionAES(txtCorpName.Text),
                                        Password = EncryptionHelper.EncryptoSHA1(pbxPwd.Password.Trim(), now),
                                        Timestamp = now,
                                        Version = EncryptionHelper.EncryptoMD5()
                                    }, 300, null, null, "application/x-www-form-urlencoded");
                                    var obj = (dynamic)SerializeHelper.JsonDesrialize<object>(data, null);
                                    // A reply whose Success is false stops registration before
                                    // DBLinkType or any other setting is saved.
                                    if (!(bool)obj["Success"])
                                    {
                                        MessageBox.Show("单位原始密码不对，请核查！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        return;
                                    }
                                }
                                //选择不使用一体化数据库
                                c.DBLinkType = "0";
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception in either database branch is only logged: no message
                            // is shown and Config is not written.
                            LogHelper.Log(ex);
                            return;
                        }
                        // UserRemark records the chosen method, "1" for the device path and "0"
                        // otherwise; LoginType is set to "2" in both branches, so registration
                        // never writes "1".
                        SealUserModel sealUserModel = new SealUserModel();
                        if (cbxLoginType.IsChecked == true)
                        {
                            //密码登录方式
                            c.LoginType = "2";
                            sealUserModel.UserRemark = "1";
                            // The device path requires the device's CorpName to equal the trimmed
                            // organisation name and its FixedPassword to equal the trimmed
                            // password; VariablePassword is then replaced by that password and
                            // written back through RegistSoftDog.
                            SoftDogModel dogModel = SoftdogHelper.GetSoftDogData();
                            if (dogModel != null)
                            {
                                if (dogModel.CorpName.Equals(txtCorpName.Text.Trim()))
                                {
                                    if (dogModel.FixedPassword.Equals(pbxPwd.Password.Trim()))
                                    {
                                        dogModel.VariablePassword = pbxPwd.Password.Trim();
                                        bool writeDogFalg = SoftdogHelper.RegistSoftDog(dogModel);
                                        if (!writeDogFalg)
                                        {
                                            MessageBox.Show("单位信息注册失败！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("单位原始密码不对，请核查！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        return;
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("单位信息与密码管家信息不相符，请核查！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                // A null reading also unticks cbxLoginType, so the user has to
                                // choose a login method again.
                                MessageBox.Show("尚未写入密码管家", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                cbxLoginType.IsChecked = false;
                                return;
                            }
                        }
                        else
                        {
                            sealUserModel.UserRemark = "0";
                            c.LoginType = "2";
                        }

                        // Config is saved before the user record, so if Regist fails afterwards
                        // the new settings stay written.
                        c.WriteConfig();
                        SHA1HashProvider sHA1HashProvider = new SHA1HashProvider();
                        // The password is hashed twice with SHA-1, taking the hash string of the
                        // hash string. FButtonLogin_Click repeats exactly this to compare, so the
                        // two places must change together.
                        sealUserModel.UserPwd = sHA1HashProvider.GetHashString(sHA1HashProvider.GetHashString(pbxPwd.Password.Trim()));
                        sealUserModel.UserName = txtCorpName.Text.Trim();
                        bool registFlag = DBServer_Login.Regist(sealUserModel);
                        if (registFlag)
                        {
                            MessageBox.Show("单位信息注册成功！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            txtUserName.Text = txtCorpName.Text.Trim();
                            //更改登录标识
                            SealDataAccess.isInit = false;
                            // After a successful registration the form returns to the login panel
                            // with the name copied into the login box, and only the login button
                            // is enabled.
                            FButtonChangePage_Click(null, null);
                            loginBtn.IsEnabled = true;
                            retistBtnLogin.IsEnabled = false;
                        }
                        else
                        {
                            MessageBox.Show("单位信息注册失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        MessageBox.Show("请选择登录方式", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show("两次密码不一致！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            else
            {
                MessageBox.Show("内容不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        //登录
        private void FButtonLogin_Click(object sender, RoutedEventArgs e)
        {
            // Without a stored record, login is refused and the buttons are flipped so that only
            // registration is possible.
            SealUserModel sealUserModel = DBServer_Login.GetLoginInfo();
            if (sealUserModel == null)
            {
                MessageBox.Show("首次登录请先注册！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                loginBtn.IsEnabled = false;
                retistBtnLogin.IsEnabled = true;
                return;
            }
            else
            {
                if (string.IsNullOrEmpty(pbxPasswordLogin.Password.Trim()))
                {
                    MessageBox.Show("密码不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                SHA1HashProvider sHA1HashProvider = new SHA1HashProvider();
                // This uses the same double SHA-1 as registration, so userPwd equals
                // sealUserModel.UserPwd only for the registered password.
                string userPwd = sHA1HashProvider.GetHashString(sHA1HashProvider.GetHashString(pbxPasswordLogin.Password.Trim()));
                Config c = Config.ReadConfig();
                // LoginType "1" requires the device to initialise and to hold a non-empty CorpName
                // equal to the typed name. Any other value checks the typed name and hash against
                // the stored record.
                if (c.LoginType.Equals("1"))
                {
                    try
                    {
                        if (SoftdogHelper.InitSoftDog())
                        {
                            //获取密码管家
                            SoftDogModel dogModel = SoftdogHelper.GetSoftDogData();
                            if (!string.IsNullOrEmpty(dogModel.CorpName))
                            {
                                if (dogModel.CorpName.Equals(txtUserName.Text.Trim()))
                                {
                                    // Three passwords are accepted here: the registered one,
                                    // matched through its hash, and the device's VariablePassword
                                    // and FixedPassword, compared as plain trimmed strings.
                                    if (userPwd.Equals(sealUserModel.UserPwd) || pbxPasswordLogin.Password.Trim().Equals(dogModel.VariablePassword) || pbxPasswordLogin.Password.Trim().Equals(dogModel.FixedPassword))
                                    {
                                        corpName = txtUserName.Text.Trim();
                                        // FrmMain is constructed after corpName is set because its
                                        // constructor reads that field; this window closes before
                                        // FrmMain is shown modally.
                                        FrmMain f = new FrmMain();
                                        this.Close();
                                        f.ShowDialog();
                                    }
                                    else
                                    {
                                        MessageBox.Show("密码错误！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                        return;
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("单位信息与密码管家信息不相符，请核查！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show("尚未写入密码管家", "提示信息", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                        else
                        {
                            MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Device errors are logged and their message is shown, and the login
                        // window stays open.
                        LogHelper.Log(ex);
                        MessageBox.Show(ex.Message, "提示信息", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }
                else
                {
                    try
                    {
                        // dogModel starts as a new instance, so it is null only if GetSoftDogData
                        // returned null after a successful InitSoftDog. Both branches below run
                        // the same name and hash check and differ only in the mismatch message.
                        SoftDogModel dogModel = new SoftDogModel();
                        if (SoftdogHelper.InitSoftDog())
                        {
                            //获取密码管家
                            dogModel = SoftdogHelper.GetSoftDogData();
                        }

                        if (dogModel != null)
                        {
                            if (txtUserName.Text.Trim().Equals(sealUserModel.UserName))
                            {
                                if (userPwd.Equals(sealUserModel.UserPwd))
                                {
                                    corpName = txtUserName.Text.Trim();
                                    FrmMain f = new FrmMain();
                                    this.Close();
                                    f.ShowDialog();
                                }
                                else
                                {
                                    MessageBox.Show("用户名或密码错误，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show("登录账号信息错误，请核查！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                        else
                        {
                            if (txtUserName.Text.Trim().Equals(sealUserModel.UserName))
                            {
                                if (userPwd.Equals(sealUserModel.UserPwd))
                                {
                                    corpName = txtUserName.Text.Trim();
                                    FrmMain f = new FrmMain();
                                    this.Close();
                                    f.ShowDialog();
                                }
                                else
                                {
                                    MessageBox.Show("用户名或密码错误，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    return;
                                }
                            }
                            else
                            {
                                MessageBox.Show("单位信息与密码管家信息不相符，请核查！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(ex);
                        MessageBox.Show(ex.Message, "提示信息", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// Opens the registration panel only while no login record exists; once an account is
        /// registered, this button refuses.
        /// </summary>
        private void FButtonChangePage2_Click(object sender, RoutedEventArgs e)
        {
            SealUserModel sealUserModel = DBServer_Login.GetLoginInfo();
            if (sealUserModel == null)
            {
                //页面切换
                FButtonChangePage_Click(null, null);
            }
            else
            {
                MessageBox.Show("已经注册的用户！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        #endregion

        //联网数据库切换
        private void radioBtnSetDB_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire during InitializeComponent before later named elements exist, so
            // both grids are null-checked first.
            if (DBSetGrid != null && infoSetGrid != null)
            {
                DBSetGrid.Visibility = Visibility.Visible;
                infoSetGrid.Visibility = Visibility.Hidden;
            }
        }
        //账号信息切换
        private void radioBtnSetInfo_Checked(object sender, RoutedEventArgs e)
        {
            if ((DBSetGrid != null && infoSetGrid != null))
            {
                DBSetGrid.Visibility = Visibility.Hidden;
                infoSetGrid.Visibility = Visibility.Visible;
            }
        }
        //一体化数据库选择事件
        private void linkTypeDB_Checked(object sender, RoutedEventArgs e)
        {
            // Ticking enables the three database boxes and empties them, and unticking disables
            // them and fills them with the placeholder "不可用", so values typed earlier are lost
            // either way.
            if (linkType != null)
            {
                if (linkType.IsChecked == true)
                {
                    //使用一体化数据库
                    tbxLinKip.IsEnabled = true;
                    tbxDBUser.IsEnabled = true;
                    pbxDBPwd.IsEnabled = true;
                    tbxLinKip.Text = "";
                    tbxDBUser.Text = "";
                    pbxDBPwd.Password = "";
                }
                else
                {
                    //不使用一体化数据库
                    tbxLinKip.IsEnabled = false;
                    tbxDBUser.IsEnabled = false;
                    pbxDBPwd.IsEnabled = false;
                    tbxLinKip.Text = "不可用";
                    tbxDBUser.Text = "不可用";
                    pbxDBPwd.Password = "不可用";
                }
            }
        }
        //密码管家
        private void loginTypegp_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ticking the device option reads the device and prefills the organisation name
                // from its CorpName; a failed initialisation, an empty name or any exception shows
                // an error and unticks the box again.
                if (SoftdogHelper.InitSoftDog())
                {
                    SoftDogModel dogModel = SoftdogHelper.GetSoftDogData();
                    if (string.IsNullOrEmpty(dogModel.CorpName))
                    {
                        MessageBox.Show("尚未写入密码管家", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        cbxLoginType.IsChecked = false;
                        return;
                    }
                    else
                    {
                        txtCorpName.Text = dogModel.CorpName;
                    }
                }
                else
                {
                    MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                    cbxLoginType.IsChecked = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                cbxLoginType.IsChecked = false;
            }
        }
        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // The reset window receives the trimmed login name, and an empty name box is treated
            // as not yet registered.
            if (string.IsNullOrEmpty(txtUserName.Text.Trim()))
            {
                MessageBox.Show("系统尚未注册，请先进行注册！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                WinResetPassword winReset = new WinResetPassword(txtUserName.Text.Trim());
                winReset.ShowDialog();
            }
        }
    }
}
