using System;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
namespace Internet_Update
{
    public sealed class Hozor
    {
        [NonSerialized]
        static string _ServerPath;
        static int _ServerVer;
        static int _LocalVer;
        static string HozorLocalPath;
        public static int ServerDepID;
        static Thread t;
        static Hozor()
        {
            try
            {
                _ServerPath = Hozor.ServerPath;
                _ServerVer = 0;
                _LocalVer = 0;
                HozorLocalPath = Path.Combine(Application.StartupPath, "hozor.exe");
                ServerDepID = 31004;
                t = null;
            }
            catch (Exception ex)
            {

                throw ex;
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
            catch (Exception ex)
            {

                throw ex;
            }
        }
        public static void Close_Hozor()
        {
            try
            {
                Finilize();
                t = new Thread(T_Tick);
                t.Start();
            }
            catch (Exception er)
            {
                throw er;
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
                            if (proc.ProcessName.ToLower().Contains(Hozor.ServerPath))
                            {
                                proc.Kill();
                            }
                        }
                        catch (InvalidOperationException) { }
                        catch (Win32Exception) { }
                    }
                }
            }
            catch (Exception er)
            {
                throw er;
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
            catch (Exception ex)
            {

                throw ex;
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
                if (File.Exists(HozorLocalPath))
                {
                    Int32.TryParse(FileVersionInfo.GetVersionInfo(HozorLocalPath).FileVersion.Replace(".", ""), out _LocalVer);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
