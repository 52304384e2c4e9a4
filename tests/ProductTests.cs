using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Internet_Update.Tests
{
    public class ProductTests
    {
        [Fact]
        public void Initialize_ReadsTheLocalVersionAndTheServerParameters()
        {
            using (var files = new TestFiles())
            {
                foreach (var name in new[] { "webnp.exe", "daldaro.exe", "hozor.exe", "internet_update.exe" })
                {
                    files.Put(name, TestFiles.Older);
                    files.Release(name, TestFiles.Newer);
                }
                // DaldaRo looks for its file in the working folder.
                File.WriteAllBytes("daldaro.exe", TestFiles.Older);
                try
                {
                    WebNP.Initialize();
                    DaldaRo.Initialize();
                    Hozor.Initialize();
                    CLSInternet_Update.Initialize();
                }
                finally
                {
                    File.Delete("daldaro.exe");
                }

                Assert.Equal(Tuple.Create(1000, "webnp", 1205), Tuple.Create(WebNP.LocalVer, WebNP.ServerPath, WebNP.ServerVer));
                Assert.Equal(Tuple.Create(1000, "daldaro", 1205), Tuple.Create(DaldaRo.LocalVer, DaldaRo.ServerPath, DaldaRo.ServerVer));
                Assert.Equal(Tuple.Create(1000, "hozor", 1205), Tuple.Create(Hozor.LocalVer, Hozor.ServerPath, Hozor.ServerVer));
                Assert.Equal(Tuple.Create(1000, "internet_update", 1205), Tuple.Create(CLSInternet_Update.LocalVer, CLSInternet_Update.ServerPath, CLSInternet_Update.ServerVer));
            }
        }

        [Fact]
        public void Close_KillsTheProductsProcessesAndLeavesOthersUntilFinilize()
        {
            var products = new[]
            {
                Tuple.Create("webnp", (Action)WebNP.Initialize, (Func<string>)(() => WebNP.ServerPath), (Action)WebNP.Close_WebNP, (Action)WebNP.Finilize),
                Tuple.Create("daldaro", (Action)DaldaRo.Initialize, (Func<string>)(() => DaldaRo.ServerPath), (Action)DaldaRo.Close_DaldaRo, (Action)DaldaRo.Finilize),
                Tuple.Create("hozor", (Action)Hozor.Initialize, (Func<string>)(() => Hozor.ServerPath), (Action)Hozor.Close_Hozor, (Action)Hozor.Finilize)
            };
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            using (var files = new TestFiles())
            {
                foreach (var product in products)
                {
                    files.Release(product.Item1 + ".exe", TestFiles.Newer);
                    File.Copy("/bin/sleep", Path.Combine(folder, product.Item1));
                    product.Item2();
                    // With an empty ServerPath the loop would kill every process it can: stop here first.
                    Assert.Equal(product.Item1, product.Item3());

                    var target = Process.Start(Path.Combine(folder, product.Item1), "60");
                    var other = Process.Start("/bin/sleep", "60");
                    // Called twice, Finilize must still stop every closing thread.
                    product.Item4();
                    product.Item4();
                    bool killed = target.WaitForExit(10000);
                    product.Item5();
                    Thread.Sleep(500);
                    var later = Process.Start(Path.Combine(folder, product.Item1), "60");
                    Thread.Sleep(1000);
                    bool laterAlive = !later.HasExited, otherAlive = !other.HasExited;
                    foreach (var process in new[] { target, other, later })
                    {
                        if (!process.HasExited) process.Kill();
                        process.WaitForExit();
                    }

                    Assert.True(killed, product.Item1 + " was not killed");
                    Assert.True(otherAlive, "another process was killed");
                    Assert.True(laterAlive, product.Item1 + " was killed after Finilize");
                }
            }
            Directory.Delete(folder, true);
        }
    }
}
