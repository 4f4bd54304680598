/*
 * Each public method opens a new provider with the configured password and performs one action.
 * Any exception is logged and becomes a plain failure value: false from the boolean methods and
 * null from the read. Callers therefore cannot tell a missing device from any other error.
 */
using System;
using SealManamer.Model;
using Softdog;

namespace SealManamer.Helper
{
    /// <summary>
    /// 密码管家访问；任何失败（包括没有驱动）都按“没有密码管家”处理
    /// </summary>
    public static class SoftdogHelper
    {
        /// <summary>
        /// 用 Config.xml 中的通信密码连接密码管家
        /// </summary>
        private static SoftdogDataProvider Open()
        {
            SoftdogDataProvider provider = new SoftdogDataProvider();
            provider.InitDataSource(Config.ReadConfig().SoftdogPassword);
            return provider;
        }

        public static bool InitSoftDog()
        {
            try
            {
                // Opening without error is all that counts as success; the provider is then
                // discarded.
                Open();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }

        public static SoftDogModel GetSoftDogData()
        {
            try
            {
                // A null result means either that an exception occurred or that GetData itself
                // returned null.
                return Open().GetData();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

        public static bool RegistSoftDog(SoftDogModel model)
        {
            try
            {
                Open().SetData(model);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }
    }
}
