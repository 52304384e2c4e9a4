using System.Diagnostics;
using System.IO;
using System;
using System.Windows.Forms;
namespace Internet_Update
{
    public sealed class CLSInternet_Update
    {

        [NonSerialized]
        static string _ServerPath;
        static int _ServerVer;
        static int _LocalVer;
        static string InternetUpdateLocalPath;
        public static int ServerDepID;
        static CLSInternet_Update()
        {
            try
            {
                _ServerPath = CLSInternet_Update.ServerPath;
                _ServerVer = 0;
                _LocalVer = 0;
                InternetUpdateLocalPath = Path.Combine(Application.StartupPath, "internet_update.exe");
                ServerDepID = 31003;
            }
            catch
            {
                throw;
            }
        }
        public static string ServerPath
        {
            get { return _ServerPath; }
        }
        public static int ServerVer
        {
            get { return _ServerVer; }
        }
        public static int LocalVer
        {
            get { return _LocalVer; }
        }
        public static void Initialize()
        {
            try
            {
                Get_Local_FileVersion();
                Get_Server_Parameters();
            }
            catch
            {
                throw;
            }
        }
        public static void Finilize()
        {

        }
        private static void Get_Server_Parameters()
        {
            var lastVersion = new galtemex.MellaToserial.MellaToSerial().File_LastVersions((galtemex.MellaToserial.ENSource)ServerDepID);
            _ServerPath = Path.GetFileNameWithoutExtension(lastVersion.FileName).ToLower();
            _ServerVer = lastVersion.Version;
        }
        private static void Get_Local_FileVersion()
        {
            try
            {
                _LocalVer = 0;
                if (File.Exists(InternetUpdateLocalPath))
                {
                    Int32.TryParse(FileVersionInfo.GetVersionInfo(InternetUpdateLocalPath).FileVersion.Replace(".", ""), out _LocalVer);
                }
            }
            catch
            {
                throw;
            }
        }

    }
}
