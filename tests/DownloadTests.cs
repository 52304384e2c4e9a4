using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Internet_Update.Tests
{
    public class DownloadTests
    {
        private readonly TestServer server = TestServer.Instance;

        [Fact]
        public void Update_DownloadsAFileOfAnotherSizeAndLeavesOneOfTheSameSize()
        {
            using (var files = new TestFiles())
            {
                server.Files["/c/changed.dll"] = Encoding.ASCII.GetBytes("served, longer");
                server.Files["/c/same.dll"] = Encoding.ASCII.GetBytes("served");
                files.Put("changed.dll", Encoding.ASCII.GetBytes("local"));
                files.Put("same.dll", Encoding.ASCII.GetBytes("local!"));

                new Download("changed.dll", server.Url + "/c/changed.dll").Update();
                new Download("same.dll", server.Url + "/c/same.dll").Update();

                Assert.Equal("served, longer", File.ReadAllText(TestFiles.Local("changed.dll")));
                Assert.Equal("local!", File.ReadAllText(TestFiles.Local("same.dll")));
                Assert.DoesNotContain("GET /c/same.dll", server.Requests);
            }
        }

        [Fact]
        public void DownloadList_MarksAServedFileDoneAndAMissingOneAsAnError()
        {
            using (var files = new TestFiles())
            {
                server.Files["/c/served.dll"] = Encoding.ASCII.GetBytes("component");
                files.Track("served.dll");
                var downloads = new List<Download>
                {
                    // With no Message, the dialog lists this one but does not download it.
                    new Download("skipped.dll", server.Url + "/c/skipped.dll"),
                    new Download("served.dll", server.Url + "/c/served.dll") { Message = "در انتظار برای دانلود" },
                    new Download("missing.dll", server.Url + "/c/missing.dll") { Message = "در انتظار برای دانلود" }
                };
                var dialog = new DownloadList { Downloads = downloads, TopMost = false };
                string[] messages = null;
                string success = null, error = null;

                Ui.Drive(() => dialog.ShowDialog(), () =>
                {
                    // The missing file's error asks Abort, Retry or Ignore: Ignore goes on to the next file.
                    var question = Ui.WaitForm<Form>(f => f.GetType().Name == "MessageBoxForm");
                    Ui.On(question, () => question.DialogResult = DialogResult.Ignore);
                    messages = Ui.Rows(dialog);
                    success = Ui.On(dialog, () => dialog.Controls["lblSuccess"].Text);
                    error = Ui.On(dialog, () => dialog.Controls["lblError"].Text);
                    Ui.Click(dialog, "Exit");
                });

                Assert.Equal("component", File.ReadAllText(TestFiles.Local("served.dll")));
                Assert.Equal("در انتظار برای دانلود", messages[0]);
                Assert.Equal("دانلود کامل شد", messages[1]);
                Assert.Contains("مشکلی در دریافت حجم فایل از سرور رخ داده", messages[2]);
                Assert.Null(downloads[0].Message);
                Assert.Equal(messages[2], downloads[2].Message);
                Assert.Equal("موفق: ١", success);
                Assert.Equal("خطا: ١", error);
            }
        }
    }
}
