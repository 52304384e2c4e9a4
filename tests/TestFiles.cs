using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Internet_Update.Tests
{
    /// <summary>
    /// Files a test places beside the program (Application.StartupPath, where the library reads and writes) or in the update service's release folder, removed afterwards with what the library left there.
    /// </summary>
    sealed class TestFiles : IDisposable
    {
        public const string ReleaseFolder = "release";
        /// <summary>A release build: FileVersion 1.2.0.5.</summary>
        public static readonly byte[] Newer = File.ReadAllBytes("Crc32.NET.dll");
        /// <summary>An older build: FileVersion 1.0.0.0.</summary>
        public static readonly byte[] Older = File.ReadAllBytes("Internet_Update.Tests.dll");

        private readonly List<string> paths = new List<string>
        {
            Path.Combine(Application.StartupPath, "ErrorLog.txt"),
            Path.Combine(Application.StartupPath, "log.txt")
        };

        public TestFiles()
        {
            TestServer.Instance.Reset();
        }

        public static string Local(string name)
        {
            return Path.Combine(Application.StartupPath, name);
        }

        /// <summary>Writes a file beside the program.</summary>
        public void Put(string name, byte[] content)
        {
            Track(name);
            File.WriteAllBytes(Local(name), content);
        }

        /// <summary>Puts a product's last version in the release folder and on the server.</summary>
        public void Release(string name, byte[] content)
        {
            Directory.CreateDirectory(ReleaseFolder);
            paths.Add(Path.Combine(ReleaseFolder, name));
            File.WriteAllBytes(Path.Combine(ReleaseFolder, name), content);
            TestServer.Instance.Files["/release/" + name] = content;
        }

        /// <summary>Removes this file beside the program afterwards.</summary>
        public void Track(string name)
        {
            paths.Add(Local(name));
        }

        public void Dispose()
        {
            paths.ForEach(File.Delete);
            if (Directory.Exists(Local("TempDownload"))) Directory.Delete(Local("TempDownload"), true);
        }
    }
}
