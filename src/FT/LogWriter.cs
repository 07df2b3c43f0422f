using System;
using System.IO;

namespace FT
{
    /// <summary>
    /// Writes the site's log, one file a day in the Logs folder
    /// </summary>
    public static class LogWriter
    {
        private static readonly object objLock = new object();

        /// <summary>
        /// Appends one line: time|source|method|message
        /// </summary>
        public static void WriteLog(string strSource, string strMethod, string strMessage)
        {
            string strFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            DateTime dtNow = DateTime.Now;
            lock (objLock)
            {
                Directory.CreateDirectory(strFolder);
                File.AppendAllText(Path.Combine(strFolder, dtNow.ToString("yyyyMMdd") + ".log"),
                    dtNow.ToString("HH:mm:ss.fff") + "|" + strSource + "|" + strMethod + "|" + strMessage + Environment.NewLine);
            }
        }
    }
}
