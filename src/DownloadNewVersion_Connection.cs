namespace Internet_Update
{
    public partial class DownloadNewVersion
    {
        public class DownloadLimits
        {
            public int MaxFileSizeMByte { get; set; }
            public int MaxTotalSizeMByte { get; set; }
        }

        public static DownloadLimits Limits()
        {
            return new DownloadLimits { MaxFileSizeMByte = 100, MaxTotalSizeMByte = 400 };
        }
    }

}
