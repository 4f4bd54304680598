/*
 * Holds the program's temp folder paths and appends exception records to a log file in the program
 * directory.
 */
using System;
using System.IO;

namespace SealManamer.Helper
{
    /// <summary>
    /// 日志与临时文件夹
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// 查看文件时写出文件的临时文件夹
        /// </summary>
        public static readonly string tmpPath = AppDomain.CurrentDomain.BaseDirectory + "Temp";

        /// <summary>
        /// 临时文件夹
        /// </summary>
        public static readonly string tmpSpacePath = AppDomain.CurrentDomain.BaseDirectory + "TempSpace";

        /// <summary>
        /// 将异常追加到程序目录下的日志文件
        /// </summary>
        public static void Log(Exception ex)
        {
            try
            {
                // Each record is a timestamp followed by the exception's ToString text. Any write
                // failure is swallowed, so Log does not pass errors on to its caller.
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "SealManamer.log", string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, ex, Environment.NewLine));
            }
            catch
            {
            }
        }
    }
}
