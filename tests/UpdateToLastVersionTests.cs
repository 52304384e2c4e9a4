using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Force.Crc32;
using galtemex.MellaToserial;
using Xunit;

namespace Internet_Update.Tests
{
    public class UpdateToLastVersionTests
    {
        private const string Done = "بروز رسانی انجام شد";
        private const long MByte = 1024 * 1024;
        private readonly TestServer server = TestServer.Instance;

        private static TestFiles Installed(params string[] names)
        {
            var files = new TestFiles();
            files.Put("Crc32.Net.dll", TestFiles.Newer);
            foreach (var name in names)
            {
                files.Put(name, TestFiles.Older);
                files.Release(name, TestFiles.Newer);
            }
            return files;
        }

        [Fact]
        public void Start_InstallsTheNewerReleaseWhenTheUserSaysYes()
        {
            using (Installed("webnp.exe"))
            {
                string[] messages = null;
                Ui.Drive(() => UpdateToLastVersion.start(new List<ENSource> { ENSource.WebNP }), () =>
                {
                    Ui.Click(Ui.WaitForm<MessageBoxWithCheck>(), "btnYes");
                    messages = FinishInstalling();
                });

                Assert.Equal(new[] { Done }, messages);
                Assert.Equal(TestFiles.Newer, File.ReadAllBytes(TestFiles.Local("webnp.exe")));
            }
        }

        [Fact]
        public void Start_WithCustomRunInstallsOnlyTheUpdatesTheUserTicks()
        {
            using (Installed("webnp.exe", "hozor.exe"))
            {
                string[] messages = null;
                Ui.Drive(() => UpdateToLastVersion.start(new List<ENSource> { ENSource.WebNP, ENSource.Hozor }, true), () =>
                {
                    Ui.Click(Ui.WaitForm<MessageBoxWithCheck>(), "btnYes");
                    var choice = Ui.WaitForm<FRM_Recommand>();
                    var grid = (DataGridView)choice.Controls["FileList"];
                    Ui.On(grid, () => grid.Rows[1].Cells["colDownload"].Value = true);
                    Ui.Click(choice, "btnOk");
                    messages = FinishInstalling();
                });

                Assert.Equal(new[] { Done }, messages);
                Assert.Equal(TestFiles.Older, File.ReadAllBytes(TestFiles.Local("webnp.exe")));
                Assert.Equal(TestFiles.Newer, File.ReadAllBytes(TestFiles.Local("hozor.exe")));
            }
        }

        [Fact]
        public void Start_DownloadsNothingWhenTheUserSaysNo()
        {
            using (Installed("hozor.exe"))
            {
                Ui.Drive(() => UpdateToLastVersion.start(new List<ENSource> { ENSource.Hozor }),
                    () => Ui.Click(Ui.WaitForm<MessageBoxWithCheck>(), "btnNo"));

                Assert.Equal(TestFiles.Older, File.ReadAllBytes(TestFiles.Local("hozor.exe")));
                Assert.DoesNotContain(server.Requests, r => r.StartsWith("GET"));
            }
        }

        /// <summary>Waits until the open DownloadNewVersion dialog has handled every update, closes it and returns its rows' messages.</summary>
        private static string[] FinishInstalling()
        {
            var dialog = Ui.WaitForm<DownloadNewVersion>();
            var messages = Ui.Rows(dialog);
            Ui.Click(dialog, "Exit");
            return messages;
        }

        private string[] RunDialog(List<UpdateToLastVersion> updates)
        {
            var dialog = new DownloadNewVersion { lst = updates, TopMost = false };
            string[] messages = null;
            Ui.Drive(() => dialog.ShowDialog(), () => messages = FinishInstalling());
            return messages;
        }

        private UpdateToLastVersion Update(string name, long crc, long headLength = 0)
        {
            server.Files["/u/" + name] = TestFiles.Newer;
            if (headLength > 0) server.HeadLengths["/u/" + name] = headLength;
            return new UpdateToLastVersion(name, server.Url + "/u/" + name, crc, "1.2.0.5", 1205, true);
        }

        [Fact]
        public void DownloadNewVersion_ReplacesOnlyAVerifiedFileWithinTheFileLimit()
        {
            using (var files = new TestFiles())
            {
                long crc = Crc32CAlgorithm.Compute(TestFiles.Newer);
                foreach (var name in new[] { "good.exe", "badcrc.exe", "big.exe" }) files.Put(name, TestFiles.Older);

                var messages = RunDialog(new List<UpdateToLastVersion>
                {
                    Update("good.exe", crc),
                    Update("badcrc.exe", crc + 1),
                    Update("big.exe", crc, 100 * MByte + 1)
                });

                Assert.Equal(Done, messages[0]);
                Assert.Equal(TestFiles.Newer, File.ReadAllBytes(TestFiles.Local("good.exe")));
                Assert.NotEqual(Done, messages[1]);
                Assert.Equal(TestFiles.Older, File.ReadAllBytes(TestFiles.Local("badcrc.exe")));
                Assert.Contains("حجم فایل بیش از ١٠٠ مگابایت", messages[2]);
                Assert.Equal(TestFiles.Older, File.ReadAllBytes(TestFiles.Local("big.exe")));
                Assert.DoesNotContain("GET /u/big.exe", server.Requests);
            }
        }

        [Fact]
        public void DownloadNewVersion_StopsDownloadingPastTheTotalLimit()
        {
            using (new TestFiles())
            {
                // Four files of 100 MB reach the 400 MB limit without passing it; one byte more passes it.
                var updates = Enumerable.Range(1, 4).Select(i => Update("part" + i + ".exe", 0, 100 * MByte)).ToList();
                updates.Add(Update("last.exe", 0, 1));

                var messages = RunDialog(updates);

                Assert.Equal(4, server.Requests.Count(r => r.StartsWith("GET /u/part")));
                Assert.Contains("حجم کل دانلودها بیش از ٤٠٠ مگابایت", messages[4]);
                Assert.DoesNotContain("GET /u/last.exe", server.Requests);
            }
        }
    }
}
