using System;
using System.IO;
using System.Windows.Forms;

namespace Internet_Update
{
    /// <summary>
    /// ثبت خطاها در فایل گزارش کنار برنامه
    /// </summary>
    public static class ErrorLoger
    {
        private static readonly object _Lock = new object();

        /// <summary>
        /// زمان و متن خطا را به انتهای فایل گزارش اضافه می کند
        /// </summary>
        public static void ErrorLog(Exception ex)
        {
            // Download.Start checks its files on several threads at once, so the appends take turns.
            lock (_Lock)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "ErrorLog.txt"), DateTime.Now + "\r\n" + ex + "\r\n\r\n");
            }
        }
    }
}
