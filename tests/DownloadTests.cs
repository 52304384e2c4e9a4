using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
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
        public void Update_TakesTheSizeFromAGetWhenTheHeadAnswerHasNone()
        {
            using (var files = new TestFiles())
            {
                // Each size check that falls back to a GET must give its connection back, or the third download finds none free.
                foreach (var name in new[] { "a.dll", "b.dll", "c.dll" })
                {
                    server.Files["/c/" + name] = Encoding.ASCII.GetBytes("served " + name);
                    server.HeadLengths["/c/" + name] = -1;
                    files.Track(name);
                    new Download(name, server.Url + "/c/" + name).Update();

                    Assert.Equal("served " + name, File.ReadAllText(TestFiles.Local(name)));
                }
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

        [Fact]
        public void DownloadList_StopsWhenTheUserClosesItDuringTheDownloads()
        {
            using (var files = new TestFiles())
            {
                var first = new ManualResetEventSlim();
                server.Files["/c/first.dll"] = Encoding.ASCII.GetBytes("component");
                server.Files["/c/later.dll"] = Encoding.ASCII.GetBytes("component");
                server.Held["/c/first.dll"] = first;
                files.Track("first.dll");
                files.Track("later.dll");
                var dialog = new DownloadList
                {
                    Downloads = new List<Download>
                    {
                        new Download("first.dll", server.Url + "/c/first.dll") { Message = "در انتظار برای دانلود" },
                        new Download("later.dll", server.Url + "/c/later.dll") { Message = "در انتظار برای دانلود" }
                    },
                    TopMost = false
                };
                // While the first file downloads, the user closes the dialog and confirms it.
                Ui.Drive(() => dialog.ShowDialog(), () =>
                {
                    Ui.Until(() => server.Requests.Contains("GET /c/first.dll"));
                    // Exit asks in a modal box, so the click is posted rather than waited for.
                    dialog.BeginInvoke((Action)((Button)dialog.Controls["Exit"]).PerformClick);
                    var warning = Ui.WaitForm<Form>(f => f.Text == "هشدار");
                    // Mono drops an answer given before the box's modal loop has begun.
                    Thread.Sleep(500);
                    Ui.On(warning, () => warning.DialogResult = DialogResult.Yes);
                });
                first.Set();
                Thread.Sleep(2000);
                // Nothing may open after the close; what did is closed here so that later tests don't find it.
                var shown = Ui.CloseAll();

                Assert.True(dialog.IsDisposed);
                Assert.Empty(shown);
                Assert.DoesNotContain(server.Requests, r => r.EndsWith("/c/later.dll"));
            }
        }
    }
}
