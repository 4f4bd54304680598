/*
 * Writes seal-usage notes and reads or adds QR-code templates, using a fresh SealDataAccess for
 * each call. Failures are logged and reported to the caller as false or null rather than thrown.
 */
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SealManamer.DBServer
{
    public class DBServer_Note
    {
        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="modelNote"></param>
        /// <returns></returns>
        public static bool InsertNote(SealNoteModel modelNote)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                access.AddSealNote(modelNote);
                // True means only that AddSealNote did not throw.
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }
        /// <summary>
        /// 获取二维码模板
        /// </summary>
        /// <returns></returns>
        public static List<CodeTempModel> GetCodeTempModels()
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                // If GetCodeTemp returns null, ToList throws and the catch returns null, so a null
                // from the store and an exception look the same to the caller, while an empty
                // array yields an empty list.
                return access.GetCodeTemp().ToList();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// 插入二维码模板
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool InsertCodeTempModel(CodeTempModel model)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                access.AddCodeTemp(model);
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
