/*
 * Works out which of a fixed set of files in the application folder differ in size from the copies
 * on an update server, and replaces the ones that differ. GetDownloads builds the list, pairing
 * each local file name with the URL it is fetched from. Start asks the server for every remote
 * size at once on background threads and waits for all of them. It then compares each against the
 * local size and opens a DownloadList dialog holding only the entries marked pending. Sizes are
 * cached per instance in _LocalSize and _RemoteSize, so the first call decides the value later
 * calls see. Update downloads to a temporary file and then moves it over the local one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace Internet_Update
{
    /// <summary>
    /// کلاسی برای نگهداری اطلاعات فایل جهت دانلود از سرور
    /// </summary>
    public class Download
    {
        #region Fields

        /// <summary>
        /// نام فایل
        /// </summary>
        private string _Name = "";
        /// <summary>
        /// آدرس فایل در سرور
        /// </summary>
        private string _URL = "";
        /// <summary>
        /// حجم فایل در سیستم کاربر
        /// </summary>
        private int? _LocalSize;
        /// <summary>
        /// حجم فایل در سرور
        /// </summary>
        private int? _RemoteSize;
        private static galtemex.MellaToserial.MellaToSerial getDataFrom;
        /// <summary>
        /// Start checks the sizes on several threads at once, so their writes to log.txt take turns.
        /// </summary>
        private static readonly object _LogLock = new object();
        private WebClient webClient = new WebClient();

        /// <summary>
        /// عکسی که نشانگر وضعیت فایل است
        /// </summary>
        public Image StatusImage { get; set; }
        public string Message { get; set; }

        #endregion

        /// <summary>
        /// Name is the file name relative to Application.StartupPath, used both to find the local
        /// copy and as the final destination. URL is where the remote size is read and the new
        /// content is downloaded from.
        /// </summary>
        public Download(string Name, string URL)
        {
            _Name = Name;
            _URL = URL;
        }

        #region Properties

        public string Name
        {
            get { return _Name; }
        }
        public string URL
        {
            get { return _URL; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// آغاز به روز رسانی فایل جاری
        /// </summary>
        public void Update()
        {
            try
            {
                // RemoteSize(true) is cached after the first call, so the repeat reads the stored
                // value and makes no second request. The file is skipped when the server size is
                // unknown or zero, or when the sizes match. For example, local 1024 and remote
                // 1024 returns here, while local 0 (missing) and remote 2048 goes on to download.
                // An entry whose earlier RemoteSize(false) stored 0 makes RemoteSize(true) throw,
                // so this method logs and rethrows instead of returning.
                if (this.RemoteSize(true) <= 0 || this.LocalSize(true) == this.RemoteSize(true)) return; //فایل نیاز به به روز رسانی ندارد
            }
            catch (Exception ex)
            {
                // Logged here and rethrown unchanged so the caller sees the original exception.
                ErrorLoger.ErrorLog(ex);
                throw;
            }

            //حجم فایل جدید سرور و فایل کنونی متفاوت است بنابراین آن را به روز رسانی می کنیم
            WebClient wc = new WebClient();
            // The temporary folder sits next to the executable, so the download and the final move
            // stay on the same drive.
            string path2Dir = Application.StartupPath;
            path2Dir = Path.Combine(path2Dir, "TempDownload");
            //ایجاد پوشه موقت
            try
            {
                if (!Directory.Exists(path2Dir))
                {
                    Directory.CreateDirectory(path2Dir);
                }
                // From here path2Dir no longer names a folder: it is a file path with a fresh GUID
                // name inside TempDownload. Each call gets its own name, so downloads never
                // overwrite each other's temporary files.
                path2Dir = Path.Combine(path2Dir, Guid.NewGuid().ToString());
            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);

                // The original exception goes to the log only; the caller gets a fixed message.
                throw new Exception("خطایی در ایجاد پوشه دانلود رخ داده است");
            }

            try
            {
                // The whole body is written to the GUID-named temporary file. The destination file
                // is not touched until the download has finished.
                wc.DownloadFile(this._URL, path2Dir);
            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);

                throw new Exception("خطایی در دانلود فایل رخ داده");
            }
            finally
            {
                // Runs on both success and failure, so the client is released even when
                // DownloadFile throws.
                wc.Dispose();
            }

            //ایجاد فایل جدید با نام فایل در مسیر تعیین شده
            string FullPath2Destination = Path.Combine(Application.StartupPath, this.Name);
            try
            {
                // File.Move fails if the destination exists, so an existing copy is deleted first.
                if (File.Exists(FullPath2Destination))
                    File.Delete(FullPath2Destination);
                File.Move(path2Dir, FullPath2Destination);
            }
            catch (Exception ex)
            {
                // Reached when the delete or the move failed, for example when the destination is
                // in use. File.Replace swaps the temporary file into the destination, and the null
                // argument means no backup copy is kept.
                try
                {
                    File.Replace(path2Dir, FullPath2Destination, null);
                }
                catch (Exception ex1)
                {
                    ErrorLoger.ErrorLog(ex1);

                    // The message carries both failures: first the Replace error, then the
                    // original delete/move error.
                    throw new Exception("خطایی در جایگزین کردن فایل رخ داده\r\n" + ex1.Message + "\r\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// حجم فایل در سیستم کاربر را بر می گرداند
        /// </summary>
        /// <returns></returns>
        internal int LocalSize(bool ThrowException)
        {
            // Size in bytes of the file of this name in the application folder, cached after the
            // first successful read. A missing file gives 0.
            try
            {
                // A stored value, including a 0 stored after an error, is returned without
                // touching the disk again.
                if (_LocalSize != null) return _LocalSize.Value;
                else
                {
                    // A missing file returns 0 without caching, so a later call looks at the disk
                    // again and can see a file that has appeared since.
                    string FullPath2File = Path.Combine(Application.StartupPath, _Name);

                    //در صورت وجود نداشتن فایل مورد نظر مقدار صفر باز گردانده می شود
                    if (!File.Exists(FullPath2File)) return 0;

                    //فایل در مسیر مورد نظر یافت شد بنابراین حجم آن را باز می گردانیم
                    _LocalSize = File.ReadAllBytes(FullPath2File).Length;
                    // The size is taken from the length of the whole file read into memory. An int
                    // is enough because a byte array's length is an int.
                    return _LocalSize.Value;
                }
            }
            catch (Exception ex)
            {
                ErrorLoger.ErrorLog(ex);
                // A failed read is remembered as size 0, so later calls return 0 at once instead
                // of retrying.
                _LocalSize = 0;

                // ThrowException chooses between rethrowing the original exception and reporting
                // the failure as size 0.
                if (ThrowException)
                    throw;
                else return 0;
            }
        }

        /// <summary>
        /// حجم فایل در سرور را باز می گرداند
        /// </summary>
        /// <returns></returns>
        internal int RemoteSize(bool ThrowException)
        {
            // Size in bytes the server reports for URL. Every path that returns or throws through
            // the outer catch leaves _RemoteSize set, to the size or to 0, so after one call later
            // calls read only the cache.
            try
            {
                // When UpdateToLastVersion.IsConnected is false, no request is made. With
                // ThrowException the method throws; the outer catch then stores 0 and rethrows.
                // Without it, 0 is stored and returned.
                if (!UpdateToLastVersion.IsConnected)
                {
                    if (ThrowException && !UpdateToLastVersion.IsConnected) throw new NotImplementedException("ارتباط اینترنتی برقرار نیست .");
                    _RemoteSize = 0;
                    return _RemoteSize.Value;
                }

                // A cached 0 stands for an earlier failure. A throwing caller gets an exception
                // instead of that 0, while a non-throwing caller falls to the cache check below
                // and gets 0.
                if (ThrowException)
                {
                    if (this._RemoteSize == 0)
                        throw new Exception("ارتباط اینترنتی برقرار نیست یا ارتباط با سرور برقرار نشده.");
                }
                if (_RemoteSize != null) return _RemoteSize.Value;

                // size stays 0 only until one of the two header reads below succeeds.
                int size = 0;
                try
                {
                    // A HEAD request returns the headers without the body. KeepAlive false asks
                    // for the connection to be closed afterwards rather than pooled.
                    HttpWebRequest req = WebRequest.Create(URL) as HttpWebRequest;
                    req.KeepAlive = false;
                    req.Method = "HEAD";

                    HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
                    string length = resp.Headers.Get("Content-Length");
                    // The response is closed before the header is parsed, so it is released even
                    // when parsing throws.
                    resp.Close();
                    // int.Parse throws when Content-Length is absent (null) or larger than int can
                    // hold. Either case, like a refused HEAD, falls through to the GET attempt
                    // below.
                    size = int.Parse(length);
                    _RemoteSize = size;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Second attempt with a plain GET through WebClient, for servers whose
                        // HEAD request failed.
                        WebClient wc = new WebClient();
                        Stream st = wc.OpenRead(URL);
                        // Only the headers are read: the body is left unread, and its connection given back.
                        st.Close();
                        // Convert.ToInt32 on a missing header (null) gives 0 instead of throwing.
                        // A server that sends no Content-Length is therefore recorded as size 0
                        // and treated as unknown.
                        size = Convert.ToInt32(wc.ResponseHeaders["Content-Length"]);
                        _RemoteSize = size;
                        wc.Dispose();
                    }
                    catch (Exception ex2)
                    {
                        // Both failures are recorded: the GET error first, then the URL, then the
                        // HEAD error. WriteAllLines replaces log.txt on each write, so the file
                        // holds only the latest entry.
                        ErrorLoger.ErrorLog(ex2);
                        lock (_LogLock)
                            File.WriteAllLines(Application.StartupPath + "/log.txt", new string[] { ex2.Message, this.URL, ex.Message });
                        // This throw lands in the outer catch below, which stores 0 and then
                        // rethrows or returns 0 according to ThrowException.
                        throw new Exception("مشکلی در دریافت حجم فایل از سرور رخ داده\r\n" + ex2.Message + "\r\n" + ex.Message);
                    }
                    // Reached only when the HEAD attempt failed and the GET fallback succeeded.
                    // The HEAD error is then written to log.txt, replacing its earlier contents.
                    lock (_LogLock)
                        File.WriteAllLines(Application.StartupPath + "/log.txt", new string[] { ex.Message });
                }

                // size equals the value just cached in _RemoteSize.
                return size;
            }
            catch (Exception ex)
            {
                // Catches the not-connected throw, the cached-0 throw and a failed fallback, and
                // records each as size 0 for later calls.
                ErrorLoger.ErrorLog(ex);
                _RemoteSize = 0;
                if (ThrowException)
                    throw;
                else
                    return 0;
            }
        }
        #endregion

        /// <summary>
        /// فراخوانی سرویس و بارگذاری فایل های قابل به روز رسانی
        /// </summary>
        /// <returns>بازگرداندن فایل های قابل دانلود</returns>
        public static List<Download> GetDownloads()
        {
            // Each entry pairs the local file name with the URL it is fetched from. Start and the
            // dialog use the entries in the order they are added here.
            List<Download> Downloads = new List<Download>();
            // The startup path is compared in lower case. When it contains d:\projects, the first
            // two entries are left off the list.
            if (!Application.StartupPath.ToLower().Contains(@"d:\projects"))
            {
                Downloads.Add(new Download("CurrencyTextBox.dll", "http://www.updates.example/download/InternetUpdater/CurrencyTextBox.dll"));
                Downloads.Add(new Download("ErrorHandler.dll", "http://updates.example/download/InternetUpdater/ErrorHandler.dll"));
            }
            // From here on, entries are added whatever the startup path is.
            Downloads.Add(new Download("Tiny.OCX", "http://www.updates.example/download/InternetUpdater/Tiny.OCX"));
            Downloads.Add(new Download("TinyX64.ocx", "http://www.updates.example/download/InternetUpdater/TinyX64.ocx"));
            Downloads.Add(new Download("7z.dll", "http://www.updates.example/download/InternetUpdater/7z.dll"));
            Downloads.Add(new Download("Interop.TINYLib.dll", "http://www.updates.example/download/InternetUpdater/Interop.TINYLib.dll"));
            Downloads.Add(new Download("Calendar.dll", "http://www.updates.example/download/InternetUpdater/Calendar.dll"));
            Downloads.Add(new Download("DaldaRo.exe.manifest", "http://www.updates.example/download/InternetUpdater/DaldaRo.exe.manifest"));
            Downloads.Add(new Download("DevComponents.DotNetBar.Design.dll", "http://www.updates.example/download/InternetUpdater/DevComponents.DotNetBar.Design.dll"));
            Downloads.Add(new Download("DevComponents.DotNetBar2.dll", "http://www.updates.example/download/InternetUpdater/DevComponents.DotNetBar2.dll"));
            Downloads.Add(new Download("Crc32C.NET.dll", "http://www.updates.example/download/InternetUpdater/Crc32C.NET.dll"));
            Downloads.Add(new Download("Crc32.Net.dll", "http://updates.example/download/InternetUpdater/Crc32.Net.dll"));
            Downloads.Add(new Download("Stimulsoft.Base.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Base.dll"));
            Downloads.Add(new Download("Stimulsoft.Controls.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Controls.dll"));
            Downloads.Add(new Download("Stimulsoft.Controls.Win.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Controls.Win.dll"));
            Downloads.Add(new Download("Stimulsoft.Design.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Design.dll"));
            Downloads.Add(new Download("Stimulsoft.Editor.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Editor.dll"));
            Downloads.Add(new Download("Stimulsoft.Report.Check.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Report.Check.dll"));
            Downloads.Add(new Download("Stimulsoft.Report.Design.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Report.Design.dll"));
            Downloads.Add(new Download("Stimulsoft.Report.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Report.dll"));
            Downloads.Add(new Download("Stimulsoft.Report.Helper.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Report.Helper.dll"));
            Downloads.Add(new Download("Stimulsoft.Report.Win.dll", "http://www.updates.example/download/InternetUpdater/Stimulsoft.Report.Win.dll"));

            Downloads.Add(new Download("7z.dll", "http://www.updates.example/download/InternetUpdater/7z.dll"));




            // One local file name is fed from one of two server files. A DaldaRo.exe version of
            // 5438 or more selects the V11 build; anything lower selects the plain one. Because
            // the local name is the same either way, the size comparison is against whichever
            // server file was picked.
            if (UpdateToLastVersion.LocalFileVersionInt("DaldaRo.exe") >= 5438)
            {
                // The name and the URL file name differ here, so the download is saved as
                // DllTechnoCaller.dll.
                Downloads.Add(new Download("DllTechnoCaller.dll", "http://www.updates.example/download/InternetUpdater/DllTechnoCallerV11.dll"));
            }
            else Downloads.Add(new Download("DllTechnoCaller.dll", "http://www.updates.example/download/InternetUpdater/DllTechnoCaller.dll"));



            // From here the entries again use the same name locally and on the server.
            Downloads.Add(new Download("PcPosClassLibrary.dll", "http://www.updates.example/download/InternetUpdater/PcPosClassLibrary.dll"));
            Downloads.Add(new Download("POS_PC.dll", "http://www.updates.example/download/InternetUpdater/POS_PC.dll"));
            Downloads.Add(new Download("PosInterface.dll", "http://www.updates.example/download/InternetUpdater/PosInterface.dll"));
            Downloads.Add(new Download("SSP1126.PcPos.Net2.dll", "http://www.updates.example/download/InternetUpdater/SSP1126.PcPos.Net2.dll"));
            Downloads.Add(new Download("AxImage.ocx", "http://www.updates.example/download/InternetUpdater/AxImage.ocx"));
            Downloads.Add(new Download("AxInterop.AXIMAGELib.dll", "http://www.updates.example/download/InternetUpdater/AxInterop.AXIMAGELib.dll"));
            Downloads.Add(new Download("commpro.dll", "http://www.updates.example/download/InternetUpdater/commpro.dll"));
            Downloads.Add(new Download("comms.dll", "http://www.updates.example/download/InternetUpdater/comms.dll"));
            Downloads.Add(new Download("FK623Attend.dll", "http://www.updates.example/download/InternetUpdater/FK623Attend.dll"));
            Downloads.Add(new Download("FKAttend.dll", "http://www.updates.example/download/InternetUpdater/FKAttend.dll"));
            Downloads.Add(new Download("FKViaDev.dll", "http://www.updates.example/download/InternetUpdater/FKViaDev.dll"));
            Downloads.Add(new Download("zkemsdk.dll", "http://www.updates.example/download/InternetUpdater/zkemsdk.dll"));
            Downloads.Add(new Download("FpDataConv.dll", "http://www.updates.example/download/InternetUpdater/FpDataConv.dll"));
            Downloads.Add(new Download("GEN_FONT.dll", "http://www.updates.example/download/InternetUpdater/GEN_FONT.dll"));
            Downloads.Add(new Download("Interop.AXIMAGELib.dll", "http://www.updates.example/download/InternetUpdater/Interop.AXIMAGELib.dll"));
            Downloads.Add(new Download("Interop.zkemkeeper.dll", "http://www.updates.example/download/InternetUpdater/Interop.zkemkeeper.dll"));
            Downloads.Add(new Download("LFWViaDev.dll", "http://www.updates.example/download/InternetUpdater/LFWViaDev.dll"));
            Downloads.Add(new Download("plcommpro.dll", "http://www.updates.example/download/InternetUpdater/plcommpro.dll"));
            Downloads.Add(new Download("plcomms.dll", "http://www.updates.example/download/InternetUpdater/plcomms.dll"));
            Downloads.Add(new Download("plrscagent.dll", "http://www.updates.example/download/InternetUpdater/plrscagent.dll"));
            Downloads.Add(new Download("plrscomm.dll", "http://www.updates.example/download/InternetUpdater/plrscomm.dll"));
            Downloads.Add(new Download("pltcpcomm.dll", "http://www.updates.example/download/InternetUpdater/pltcpcomm.dll"));
            Downloads.Add(new Download("RealSvrOcxTcp.ocx", "http://www.updates.example/download/InternetUpdater/RealSvrOcxTcp.ocx"));
            Downloads.Add(new Download("rscagent.dll", "http://www.updates.example/download/InternetUpdater/rscagent.dll"));
            Downloads.Add(new Download("rscomm.dll", "http://www.updates.example/download/InternetUpdater/rscomm.dll"));
            Downloads.Add(new Download("SBPCCOMM.dll", "http://www.updates.example/download/InternetUpdater/SBPCCOMM.dll"));
            Downloads.Add(new Download("SBXPC.ocx", "http://www.updates.example/download/InternetUpdater/SBXPC.ocx"));
            Downloads.Add(new Download("SBXPCDLL.dll", "http://www.updates.example/download/InternetUpdater/SBXPCDLL.dll"));
            Downloads.Add(new Download("tcpcomm.dll", "http://www.updates.example/download/InternetUpdater/tcpcomm.dll"));
            Downloads.Add(new Download("usbcomm.dll", "http://www.updates.example/download/InternetUpdater/usbcomm.dll"));
            Downloads.Add(new Download("zkemkeeper.dll", "http://www.updates.example/download/InternetUpdater/zkemkeeper.dll"));

            // Only the name is used as the destination, so this file lands directly in the
            // application folder.
            Downloads.Add(new Download("Riss.Devices.dll", "http://www.updates.example/download/InternetUpdater/Riss.Devices.dll"));

            // Entries continue in the same name-and-URL form.
            Downloads.Add(new Download("ADODB.dll", "http://www.updates.example/download/InternetUpdater/ADODB.dll"));
            Downloads.Add(new Download("AxInterop.SBXPCLib.dll", "http://www.updates.example/download/InternetUpdater/AxInterop.SBXPCLib.dll"));
            Downloads.Add(new Download("AxInterop.SMDOCX.dll", "http://www.updates.example/download/InternetUpdater/AxInterop.SMDOCX.dll"));
            Downloads.Add(new Download("AxInterop.SMDOCX2.dll", "http://www.updates.example/download/InternetUpdater/AxInterop.SMDOCX2.dll"));
            Downloads.Add(new Download("AxInterop.TCPOCX.dll", "http://www.updates.example/download/InternetUpdater/AxInterop.TCPOCX.dll"));
            Downloads.Add(new Download("Interop.MSWinsockLib.dll", "http://www.updates.example/download/InternetUpdater/Interop.MSWinsockLib.dll"));
            Downloads.Add(new Download("Interop.SBXPCLib.dll", "http://www.updates.example/download/InternetUpdater/Interop.SBXPCLib.dll"));
            Downloads.Add(new Download("Interop.SMDOCX.dll", "http://www.updates.example/download/InternetUpdater/Interop.SMDOCX.dll"));
            Downloads.Add(new Download("Interop.TCPOCX.dll", "http://www.updates.example/download/InternetUpdater/Interop.TCPOCX.dll"));
            Downloads.Add(new Download("JHMA.dll", "http://www.updates.example/download/InternetUpdater/JHMA.dll"));
            Downloads.Add(new Download("MahakNet_1.ocx", "http://www.updates.example/download/InternetUpdater/MahakNet_1.ocx"));
            Downloads.Add(new Download("mCoreLib.dll", "http://www.updates.example/download/InternetUpdater/mCoreLib.dll"));
            Downloads.Add(new Download("MSCOMM32.ocx", "http://www.updates.example/download/InternetUpdater/MSCOMM32.ocx"));
            Downloads.Add(new Download("MSWINSCK.ocx", "http://www.updates.example/download/InternetUpdater/MSWINSCK.ocx"));
            Downloads.Add(new Download("Port.dll", "http://www.updates.example/download/InternetUpdater/Port.dll"));
            Downloads.Add(new Download("SerialOCX.ocx", "http://www.updates.example/download/InternetUpdater/SerialOCX.ocx"));
            Downloads.Add(new Download("SMD_AxInterop.SMDOCX2.dll", "http://www.updates.example/download/InternetUpdater/SMD_AxInterop.SMDOCX2.dll"));
            Downloads.Add(new Download("SMD_Interop.MSWinsockLib.dll", "http://www.updates.example/download/InternetUpdater/SMD_Interop.MSWinsockLib.dll"));
            Downloads.Add(new Download("SMD_Interop.SMDOCX2.dll", "http://www.updates.example/download/InternetUpdater/SMD_Interop.SMDOCX2.dll"));
            Downloads.Add(new Download("SMDNETOCX_V2.ocx", "http://www.updates.example/download/InternetUpdater/SMDNETOCX_V2.ocx"));
            Downloads.Add(new Download("stdole.dll", "http://www.updates.example/download/InternetUpdater/stdole.dll"));
            Downloads.Add(new Download("TCPOCX.oca", "http://www.updates.example/download/InternetUpdater/TCPOCX.oca"));
            Downloads.Add(new Download("TCPOCX.ocx", "http://www.updates.example/download/InternetUpdater/TCPOCX.ocx"));
            Downloads.Add(new Download("TCP-Serial-OCX.ocx", "http://www.updates.example/download/InternetUpdater/TCP-Serial-OCX.ocx"));



           
            // These URLs use the host without www, unlike most entries above.
            Downloads.Add(new Download("barcode.dll", "http://updates.example/download/InternetUpdater/barcode.dll"));
            Downloads.Add(new Download("Exportable.dll", "http://updates.example/download/InternetUpdater/Exportable.dll"));
            Downloads.Add(new Download("Exportable.Resources.dll", "http://updates.example/download/InternetUpdater/Exportable.Resources.dll"));
            Downloads.Add(new Download("ICSharpCode.SharpZipLib.dll", "http://updates.example/download/InternetUpdater/ICSharpCode.SharpZipLib.dll"));
            Downloads.Add(new Download("NPOI.dll", "http://updates.example/download/InternetUpdater/NPOI.dll"));
            Downloads.Add(new Download("NPOI.OOXML.dll", "http://updates.example/download/InternetUpdater/NPOI.OOXML.dll"));
            Downloads.Add(new Download("NPOI.OpenXml4Net.dll", "http://updates.example/download/InternetUpdater/NPOI.OpenXml4Net.dll"));
            Downloads.Add(new Download("NPOI.OpenXmlFormats.dll", "http://updates.example/download/InternetUpdater/NPOI.OpenXmlFormats.dll"));

            // Added after the block above; only the order of the list changes.
            Downloads.Add(new Download("Riss.Devices_ZDC2911.dll", "http://www.updates.example/download/InternetUpdater/Riss.Devices_ZDC2911.dll"));
            Downloads.Add(new Download("SevenZipSharp.dll", "http://www.updates.example/download/InternetUpdater/SevenZipSharp.dll"));

            // These come from a different server folder, but the local names have no folder part.
            // They are saved directly under the application folder like every other entry.
            Downloads.Add(new Download("9501.png", "http://www.updates.example/download/Calendar/9501.png"));
            Downloads.Add(new Download("9502.png", "http://www.updates.example/download/Calendar/9502.png"));
            Downloads.Add(new Download("9503.png", "http://www.updates.example/download/Calendar/9503.png"));
            Downloads.Add(new Download("9504.png", "http://www.updates.example/download/Calendar/9504.png"));
            Downloads.Add(new Download("9505.png", "http://www.updates.example/download/Calendar/9505.png"));
            Downloads.Add(new Download("9506.png", "http://www.updates.example/download/Calendar/9506.png"));
            Downloads.Add(new Download("9507.png", "http://www.updates.example/download/Calendar/9507.png"));
            Downloads.Add(new Download("9508.png", "http://www.updates.example/download/Calendar/9508.png"));
            Downloads.Add(new Download("9509.png", "http://www.updates.example/download/Calendar/9509.png"));
            Downloads.Add(new Download("9510.png", "http://www.updates.example/download/Calendar/9510.png"));
            Downloads.Add(new Download("9511.png", "http://www.updates.example/download/Calendar/9511.png"));
            Downloads.Add(new Download("9512.png", "http://www.updates.example/download/Calendar/9512.png"));

            // Same pattern as the block above with a different leading number.
            Downloads.Add(new Download("9601.png", "http://www.updates.example/download/Calendar/9601.png"));
            Downloads.Add(new Download("9602.png", "http://www.updates.example/download/Calendar/9602.png"));
            Downloads.Add(new Download("9603.png", "http://www.updates.example/download/Calendar/9603.png"));
            Downloads.Add(new Download("9604.png", "http://www.updates.example/download/Calendar/9604.png"));
            Downloads.Add(new Download("9605.png", "http://www.updates.example/download/Calendar/9605.png"));
            Downloads.Add(new Download("9606.png", "http://www.updates.example/download/Calendar/9606.png"));
            Downloads.Add(new Download("9607.png", "http://www.updates.example/download/Calendar/9607.png"));
            Downloads.Add(new Download("9608.png", "http://www.updates.example/download/Calendar/9608.png"));
            Downloads.Add(new Download("9609.png", "http://www.updates.example/download/Calendar/9609.png"));
            Downloads.Add(new Download("9610.png", "http://www.updates.example/download/Calendar/9610.png"));
            Downloads.Add(new Download("9611.png", "http://www.updates.example/download/Calendar/9611.png"));
            Downloads.Add(new Download("9612.png", "http://www.updates.example/download/Calendar/9612.png"));

            // Same pattern again; each block adds twelve entries.
            Downloads.Add(new Download("9701.png", "http://www.updates.example/download/Calendar/9701.png"));
            Downloads.Add(new Download("9702.png", "http://www.updates.example/download/Calendar/9702.png"));
            Downloads.Add(new Download("9703.png", "http://www.updates.example/download/Calendar/9703.png"));
            Downloads.Add(new Download("9704.png", "http://www.updates.example/download/Calendar/9704.png"));
            Downloads.Add(new Download("9705.png", "http://www.updates.example/download/Calendar/9705.png"));
            Downloads.Add(new Download("9706.png", "http://www.updates.example/download/Calendar/9706.png"));
            Downloads.Add(new Download("9707.png", "http://www.updates.example/download/Calendar/9707.png"));
            Downloads.Add(new Download("9708.png", "http://www.updates.example/download/Calendar/9708.png"));
            Downloads.Add(new Download("9709.png", "http://www.updates.example/download/Calendar/9709.png"));
            Downloads.Add(new Download("9710.png", "http://www.updates.example/download/Calendar/9710.png"));
            Downloads.Add(new Download("9711.png", "http://www.updates.example/download/Calendar/9711.png"));
            Downloads.Add(new Download("9712.png", "http://www.updates.example/download/Calendar/9712.png"));


            // A file under the same server folder as the libraries.
            Downloads.Add(new Download("HelpHozor.chm", "http://www.updates.example/download/InternetUpdater/HelpHozor.chm"));
            // This entry points at a different public host over HTTPS. Its size is checked the
            // same way as every other entry.
            Downloads.Add(new Download("AnyDesk.exe", "https://download.anydesk.com/AnyDesk.exe"));

            // A fresh list is returned on every call, so the cached sizes start empty each time.
            return Downloads;
        }

        /// <summary>
        /// شروع به روز رسانی
        /// </summary>
        public static void Start()
        {
            // Every exception is logged and swallowed, so Start never throws to its caller.
            try
            {
                List<Download> Downloads = GetDownloads();
                {
                    //لیست نخ هایی که عمل تشخیص حجم فایل را در سرور و سیستم کاربر را به عهده گرفته است
                    List<Thread> ListOfTasks = new List<Thread>();

                    //بازکردن نخی برای هر فایل که عمل دریافت حجم فایل در سرور را به عهده دارد
                    Downloads.ForEach(d =>
                    {
                        //get info of all list files
                        Thread th = new Thread(() =>
                        {
                            // RemoteSize(false) never throws and always leaves a value in
                            // _RemoteSize. After the joins, the RemoteSize calls below are cache
                            // reads with no network traffic.
                            d.RemoteSize(false);
                        });
                        ListOfTasks.Add(th);
                        // Background threads do not keep the process alive on exit. They are
                        // joined below anyway, so the comparison waits for every one of them.
                        th.IsBackground = true;
                        th.Start();
                    });

                    //گرفتن مهلت تا تمامی نخ هایی که مربوط به گرفتن حجم فایل ها در سرور بوده اند کار خود را پایان دهند
                    foreach (var th in ListOfTasks)
                    {
                        // The joins end only when every size request has finished or failed.
                        // Without them, the comparison could call RemoteSize(false) on the main
                        // thread for an entry still in flight, sending a second request for it.
                        th.Join();
                    }

                    //نشان دار کردن هر فایل که نیاز به به روز رسانی دارد
                    bool hasPending = false;
                    foreach (Download d in Downloads)
                    {
                        try
                        {
                            // An entry is pending when the local file is missing or empty, or when
                            // the server gave a nonzero size different from the local one. For
                            // example, local 0 with remote 0 is pending, local 5000 with remote
                            // 5200 is pending, and local 5000 with remote 0 (a failed lookup) is
                            // not.
                            if (d.LocalSize(false) <= 0 ||
                                (d.RemoteSize(false) != d.LocalSize(false) && d.RemoteSize(false) > 0))
                            {
                                // Message is set only for pending entries. It is the marker used
                                // below to choose what the dialog receives.
                                d.Message = "در انتظار برای دانلود";
                                // The pending resource is converted to a bitmap for StatusImage.
                                d.StatusImage = Properties.Resources.pending.ToBitmap();
                                hasPending = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error on one entry is logged and the loop moves on, so the other
                            // entries are still checked.
                            ErrorLoger.ErrorLog(ex);
                        }
                    }

                    //در صورتی که فایلی نیاز به به روز رسانی داشته باشد صفحه نمایش دهنده آن باز می گردد
                    if (hasPending)
                    {

                        // Only entries with a Message, the pending ones, are passed to the form.
                        DownloadList dListForm = new DownloadList() { Downloads = Downloads.Where(d => d.Message != null).ToList(), TopMost = false };

                        // ShowDialog blocks until the form is closed, so Start returns only after
                        // the user leaves the dialog.
                        dListForm.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {

                // Failures in building the list, starting threads or showing the form end up here
                // and are only logged.
                ErrorLoger.ErrorLog(ex);
            }
        }

    }
}
