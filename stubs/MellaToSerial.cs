// Stand-in for the maker's update web service (galtemex.MellaToserial), which can't be had: it answers from a local release folder.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Force.Crc32;

namespace galtemex.MellaToserial
{
    /// <summary>
    /// The products the service knows, by their ServerDepID.
    /// </summary>
    public enum ENSource
    {
        WebNP = 31001,
        DaldaRo = 31002,
        Internet_Update = 31003,
        Hozor = 31004
    }

    /// <summary>
    /// The last version of a product as the service describes it.
    /// </summary>
    public class LastVersion
    {
        public string FileName { get; set; }
        public string FullURL { get; set; }
        public long CRC { get; set; }
        public string VersionTXT { get; set; }
        public int Version { get; set; }
    }

    public class MellaToSerial
    {
        /// <summary>
        /// The release folder holds one file a product, named after it; its base URL is where the update server serves that folder.
        /// Both are appSettings of the calling program's .config.
        /// </summary>
        public LastVersion File_LastVersions(ENSource source)
        {
            string folder = ConfigurationManager.AppSettings["UpdateService.ReleaseFolder"];
            string path = Directory.GetFiles(folder).First(f => string.Equals(Path.GetFileNameWithoutExtension(f), source.ToString(), StringComparison.OrdinalIgnoreCase));
            string version = FileVersionInfo.GetVersionInfo(path).FileVersion;
            return new LastVersion
            {
                FileName = Path.GetFileName(path),
                FullURL = ConfigurationManager.AppSettings["UpdateService.BaseUrl"] + Path.GetFileName(path),
                CRC = Crc32CAlgorithm.Compute(File.ReadAllBytes(path)),
                VersionTXT = version,
                Version = int.Parse(version.Replace(".", ""))
            };
        }
    }
}
