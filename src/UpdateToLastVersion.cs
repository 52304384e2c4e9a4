using Force.Crc32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace Internet_Update
{
    public class UpdateToLastVersion
    {
        public UpdateToLastVersion(string FileName, string FileUrl, long RemoteCrc, string RemoteVersion, int RemoteVersionint, bool Download)
        {
            _Name = FileName;
            _URL = FileUrl;
            _RemoteCrc = RemoteCrc;
            _Version = RemoteVersion;
            _Versionint = RemoteVersionint;
            this.Download = Download;
        }

        public long RemoteCrc
        {
            get { return _RemoteCrc; }
        }

        public string LocalPath
        {
            get { return _LocalPath; }
        }

        public string DownloadTempPath
        {
            get { return _DownloadTempPath; }
        }

        public string URL
        {
            get { return _URL; }
        }

        public string Name
        {
            get { return _Name; }
        }

        public bool Download { get; set; }

        public string Message { get { return _Message; } set { _Message = value; } }
        public Image StatusImage { get { return _StatusImage; } set { _StatusImage = value; } }

        public int Versionint
        {
            get { return _Versionint; }
        }

        public long LocalCrc(bool ThrowException)
        {
            try
            {
                if (_LocalCrc != 0) return _LocalCrc;
                _LocalCrc = Crc32CAlgorithm.Compute(File.ReadAllBytes(Path.Combine(_LocalPath, Name)));
                return _LocalCrc;
            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);
                _LocalCrc = 0;
                if (ThrowException) throw;
                return _LocalCrc;
            }
        }

        public long LocalSize(bool ThrowException)
        {
            try
            {
                if (_LocalSize != 0) return _LocalSize;
                _LocalSize = File.ReadAllBytes(Path.Combine(_LocalPath, Name)).Length;
                return _LocalSize;
            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);
                _LocalSize = 0;
                if (ThrowException) throw;
                return _LocalSize;
            }
        }

        public string Version
        {
            get { return _Version; }
        }

        private static string _DownloadTempPath = Path.Combine(Application.StartupPath, "TempDownload");
        private static string _LocalPath = Application.StartupPath;
        private static bool? _IsConnected= null;

        public static bool IsConnected
        {         
            get
            {
                if (_IsConnected.HasValue) return _IsConnected.Value;
                var ft1 = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
                System.Threading.Thread.Sleep(500);
                var ft2 = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
                System.Threading.Thread.Sleep(500);
                var ft3 = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();

                if (ft1 == ft2 && ft2 == ft3)
                {
                    _IsConnected = ft1;
                    return _IsConnected.Value;
                }

                return IsConnected;
            }
        }

        private long _LocalCrc;
        private long _LocalSize;

        public static void start(List<galtemex.MellaToserial.ENSource> filelist,bool customRun=false)
        {

            try
            {
                if (!IsConnected) return;
                while (!File.Exists(Path.Combine(_LocalPath, "Crc32.Net.dll"))) { Thread.Sleep(2000); }


                galtemex.MellaToserial.MellaToSerial service = new galtemex.MellaToserial.MellaToSerial();
                var updates = new List<UpdateToLastVersion>();
      

                foreach (var source in filelist)
                {
                    try
                    {
                        var lastVersion = service.File_LastVersions(source);
                        if (!IsInsideLocalPath(lastVersion.FileName)) continue;
                        if (UpdateToLastVersion.LocalFileVersionInt(lastVersion.FileName)<lastVersion.Version)            
                        updates.Add(new UpdateToLastVersion(lastVersion.FileName, lastVersion.FullURL, lastVersion.CRC, lastVersion.VersionTXT, lastVersion.Version, false));
                    }
                    catch (Exception)
                    {
                    }

                }


                if (updates.Count > 0)
                {
                    MessageBoxWithCheck fr_cfrm = new MessageBoxWithCheck();
                    DialogResult drResult = fr_cfrm.ShowDialog();
                    fr_cfrm.TopMost = true;
                    if (drResult == DialogResult.Yes)
                    {
                        if (customRun)
                        {
                            var recommandForm = new FRM_Recommand() { lst = updates };
                            if (recommandForm.ShowDialog() == DialogResult.OK)
                                updates = recommandForm.lst;
                            else return;
                        }

                        var downloadForm = new DownloadNewVersion() { lst = updates, TopMost = false };

                        downloadForm.ShowDialog();
                    }
                }



            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);
                throw;
            }
        }


        private static bool IsInsideLocalPath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;
            string basePath = Path.GetFullPath(_LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
        }

        public static int LocalFileVersionInt(string FileName)
        {
            try
            {
                string fullname = Path.Combine(Application.StartupPath, FileName);

                if (!File.Exists(fullname))
                    return 0;

                FileVersionInfo myFileVersionInfo;
                myFileVersionInfo = FileVersionInfo.GetVersionInfo(fullname);


                var str = myFileVersionInfo.FileVersion;
                if (str == null)
                    return 0;
                str = str.Split('.').Aggregate("", (current, t) => current + t);
                return int.Parse(str);
            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);
                throw;
            }
        }

        public static string LocalFileVersion(string FileName)
        {
            try
            {
                string fullname = Path.Combine(Application.StartupPath, FileName);

                if (!File.Exists(fullname))
                    return "0";

               

                FileVersionInfo myFileVersionInfo;
                myFileVersionInfo = FileVersionInfo.GetVersionInfo(fullname);


                return myFileVersionInfo.FileVersion;

            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);
                throw;
            }
        }

        public long RemoteSize(bool ThrowException)
        {
            try
            {
                if (_RemoteSize != 0) return _RemoteSize;
                WebRequest req = WebRequest.Create(URL);
                req.Proxy = null;
                req.Method = "HEAD";
                using (WebResponse resp = req.GetResponse())
                {
                    _RemoteSize = int.Parse(resp.Headers.Get("Content-Length"));
                    return _RemoteSize;
                }
            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);                
                _RemoteSize = 0;
                if (ThrowException) throw;
                return 0;
            }
        }

        private long _RemoteSize;

        private long _RemoteCrc;

        private string _Name = "";
        private string _URL = "";

        private string _Message = "در انتظار دانلود";

        private string _Version = "0";
        private Image _StatusImage = Properties.Resources.pending.ToBitmap();
        private bool _NewVerExist = false;
        private int _Versionint;
    }
}
