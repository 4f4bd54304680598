using System.Windows;

namespace SealManamer
{
    /// <summary>
    /// App.xaml 的交互逻辑：程序从登录窗口开始
    /// </summary>
    public partial class App : Application
    {
    }
}
