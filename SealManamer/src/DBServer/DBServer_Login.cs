/*
 * Thin wrappers over SealDataAccess for the stored user record: reading it, checking a password
 * against it, and writing it, with every exception logged and turned into null or false.
 */
using Origin.Cryptography;
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using System;

namespace SealManamer.DBServer
{
    public class DBServer_Login
    {
        public static SealUserModel GetLoginInfo() 
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                //获取用户
                return access.GetUser();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// 管理员登录
        /// </summary>
        /// <param name="um"></param>
        /// <returns></returns>
        public static bool Login(SealUserModel um)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                SealUserModel user = access.GetUser();
                // Only the password is compared, by plain string equality with whatever form the
                // caller supplies; if no user is stored, user is null, the access throws, and the
                // catch returns false.
                if(user.UserPwd == um.UserPwd )return true;
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }
        /// <summary>
        /// 更新用户信息（重置密码）
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static bool Update(SealUserModel user)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                // The password reset goes through AddUser, the same call Regist uses, so both
                // paths write the user the same way; true means only that no exception was raised.
                access.AddUser(user);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }
        /// <summary>
        /// 注册用户信息
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public static bool Regist(SealUserModel u)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                access.AddUser(u);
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
