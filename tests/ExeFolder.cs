using System;
using System.IO;

namespace Tests
{
    // Runs a test body in a new AppDomain whose base directory (the program's folder) is a fresh temp copy of the
    // test folder, so each body starts with no database, no Config.xml and no static state of its own.
    static class ExeFolder
    {
        public static void Run(CrossAppDomainDelegate body)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                File.Copy(file, folder + Path.GetFileName(file));
            }
            AppDomain domain = AppDomain.CreateDomain("SealManamer", null, new AppDomainSetup { ApplicationBase = folder });
            try
            {
                domain.SetData("body", body);
                domain.DoCallBack(Invoke);
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }

        // Assertion exceptions do not cross AppDomains, so a failure comes back as its text.
        static void Invoke()
        {
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("body"))();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.ToString());
            }
        }
    }
}
