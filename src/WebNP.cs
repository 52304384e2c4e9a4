using System;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Internet_Update
{
    public sealed class WebNP
    {
        [NonSerialized]
        static string _ServerPath = "";
        static int _ServerVer = 0;
        static int _LocalVer = 0;
        static string WebNPLocalPath = Path.Combine(Application.StartupPath, "webnp.exe");
        public static int ServerDepID = 31001;

        static Thread t = null;
        /// <summary>
        ///Gets the server path.
        /// </summary>
        /// <value>The server path.</value>
        public static string ServerPath
        {
            get
            {
                return _ServerPath;
            }
        }

        /// <summary>
        /// Gets the server version.
        /// </summary>
        /// <value>The server version.</value>
        public static int ServerVer
        {
            get
            {
                return _ServerVer;
            }
        }

        /// <summary>
        /// Gets the local version.
        /// </summary>
        /// <value>The local version.</value>
        public static int LocalVer
        {
            get
            {
                return _LocalVer;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                // The local version is read before the server parameters. An exception from either
                // call reaches the caller unchanged.
                Get_Local_FileVersion();
                Get_Server_Parameters();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Starts a thread that closes the WebNP processes.
        /// </summary>
        public static void Close_WebNP()
        {
            try
            {
                // Each call first stops the thread of the call before, so Finilize has only one
                // thread to abort.
                Finilize();
                t = new Thread(new ThreadStart(T_Tick));
                t.Start();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Repeatedly kills the processes whose name contains the server path.
        /// </summary>
        static void T_Tick()
        {
            try
            {
                // This loop has no exit condition. It ends only when Finilize aborts the thread or
                // when an exception escapes the loop.
                while (true)
                {
                    foreach (Process theProc in System.Diagnostics.Process.GetProcesses())
                    {
                        // The process name is lowercased before the match, so only a lowercase
                        // ServerPath can match. While ServerPath is empty, no process is ever
                        // killed. A process that exits first, or may not be killed, is passed over.
                        try
                        {
                            if (!string.IsNullOrEmpty(ServerPath) && theProc.ProcessName.ToLower().Contains(ServerPath))
                                theProc.Kill();
                        }
                        catch (InvalidOperationException) { }
                        catch (Win32Exception) { }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stops the closing thread.
        /// </summary>
        public static void Finilize()
        {
            try
            {
                if (t != null)
                {
                    // Abort raises ThreadAbortException inside T_Tick. The thread may still be
                    // running briefly after this call returns.
                    t.Abort();
                    t = null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the server parameters.
        /// </summary>
        static void Get_Server_Parameters()
        {
            // The update service names the product's last release; its file name, without the
            // extension and in lower case, is the process name that the kill loop looks for.
            var lastVersion = new galtemex.MellaToserial.MellaToSerial().File_LastVersions((galtemex.MellaToserial.ENSource)ServerDepID);
            _ServerPath = Path.GetFileNameWithoutExtension(lastVersion.FileName).ToLower();
            _ServerVer = lastVersion.Version;
        }

        /// <summary>
        /// Gets the local file version.
        /// </summary>
        static void Get_Local_FileVersion()
        {
            try
            {
                // The version is reset first, so a missing file leaves it at 0.
                _LocalVer = 0;
                if (File.Exists(WebNPLocalPath))
                {
                    int.TryParse(FileVersionInfo.GetVersionInfo(WebNPLocalPath).FileVersion.Replace(".", ""), out _LocalVer);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
