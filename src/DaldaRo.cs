using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
namespace Internet_Update
{
    public sealed class DaldaRo
    {
        [NonSerialized]
        static string _ServerPath;
        static int _ServerVer;
        static int _LocalVer;
        static string DaldaRoLocalPath;
        public static int ServerDepID;
        private static Thread t;
        static DaldaRo()
        {
            try
            {
                _ServerPath = "";
                _ServerVer = 0;
                _LocalVer = 0;
                DaldaRoLocalPath = "daldaro.exe";
                ServerDepID = 31002;
                t = null;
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
        public static void Close_DaldaRo()
        {
            try
            {
                Finilize();
                t = new Thread(T_Tick);
                t.Start();
            }
            catch
            {
                throw;
            }
        }
        private static void T_Tick()
        {
            try
            {
                while (true)
                {
                    var processes = Process.GetProcesses().ToList();
                    foreach (Process proc in processes)
                    {
                        try
                        {
                            if (proc.ProcessName.ToLower().Contains(DaldaRo.ServerPath))
                            {
                                proc.Kill();
                            }
                        }
                        catch (InvalidOperationException) { }
                        catch (Win32Exception) { }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        public static void Finilize()
        {
            try
            {
                if (t != null)
                {
                    t.Abort();
                    t = null;
                }
            }
            catch
            {
                throw;
            }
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
                if (File.Exists(DaldaRoLocalPath))
                {
                    Int32.TryParse(FileVersionInfo.GetVersionInfo(DaldaRoLocalPath).FileVersion.Replace(".", ""), out _LocalVer);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
