/*
 * Exercises the patch updater. MakeCdn builds a CDN folder with an index and a zipped text table
 * in which "Start Game" becomes Patched, and UseUpdater writes a client setup into the host's data
 * folder that turns the updater on and lists the given CDN URLs. Tests serve the CDN over local
 * HTTP or as file URLs, run the host, and read the start screen's labels and the updater's
 * messages. The last test runs the downloader in this process to check a zip with an entry that
 * leads out of its folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The patch updater from the start: the client setup in the data folder turns it on and names
    /// CDNs on this machine; the patch renames the Start button through a patched text table.
    /// </summary>
    public class PatchTests
    {
        private const string Patched = "Go Patched";

        /// <summary>A CDN folder: patch_index.txt naming version 1.0.1 and its table zip.</summary>
        private static string MakeCdn()
        {
            string cdn = Path.Combine(Path.GetTempPath(), "game-cdn-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(cdn, "1.0.1"));
            // The index gives the version on its first line, then a line naming the table archive
            // relative to the CDN root.
            File.WriteAllText(Path.Combine(cdn, "patch_index.txt"), "1.0.1\ntable 1.0.1/table.zip\n");
            byte[] table = File.ReadAllBytes(Path.Combine(Repo.Tables, "data_textstring.tbl"));
            // Latin1 maps every byte to one character and back, so the rest of the table's bytes
            // survive the round trip. "Start Game" and "Go Patched" are both ten characters, so
            // the byte length stays the same.
            string text = Encoding.Latin1.GetString(table).Replace("Start Game", Patched);
            using (ZipArchive zip = ZipFile.Open(Path.Combine(cdn, "1.0.1", "table.zip"), ZipArchiveMode.Create))
            using (Stream entry = zip.CreateEntry("table/data_textstring.tbl").Open())
            {
                entry.Write(Encoding.Latin1.GetBytes(text));
            }
            return cdn;
        }

        /// <summary>Copies the shipped client setup into the data folder with the updater on and these CDNs.</summary>
        private static void UseUpdater(HostProcess host, params string[] cdnUrls)
        {
            // Sets the shipped setup's updater flag to true and replaces its single cdnUrl.
            // Several URLs become consecutive elements, so the URLs a and b give
            // "<cdnUrl>a</cdnUrl><cdnUrl>b</cdnUrl>".
            string xml = File.ReadAllText(Path.Combine(Repo.Root, "resource", "resources_0", "xml", "client_setup.xml"))
                .Replace("<useUpdater>false", "<useUpdater>true")
                .Replace("<cdnUrl>patch_cdn/</cdnUrl>", "<cdnUrl>" + string.Join("</cdnUrl><cdnUrl>", cdnUrls) + "</cdnUrl>");
            Directory.CreateDirectory(Path.Combine(host.DataDir, "patchable_resources_0", "xml"));
            File.WriteAllText(Path.Combine(host.DataDir, "patchable_resources_0", "xml", "client_setup.xml"), xml);
        }

        [Fact]
        public void PatchFromALocalServerShowsProgressThenThePatchedStartScreen()
        {
            string cdn = MakeCdn();
            // Binding port 0 lets the system pick a free port. The probe is stopped at once, and
            // only its number is kept for the HTTP server's prefix.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (HttpListener server = new HttpListener())
            using (HostProcess host = new HostProcess())
            {
                server.Prefixes.Add(url);
                server.Start();
                // Answers each request with the CDN file at the request's path, or with 404 when
                // that file does not exist.
                Task.Run(() =>
                {
                    while (server.IsListening)
                    {
                        HttpListenerContext context = server.GetContext();
                        string file = Path.Combine(cdn, context.Request.Url.AbsolutePath.TrimStart('/'));
                        context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                        if (File.Exists(file))
                        {
                            context.Response.OutputStream.Write(File.ReadAllBytes(file));
                        }
                        context.Response.Close();
                    }
                });
                UseUpdater(host, url);
                // At 3.1 s the update window must show progress 0. Three seconds later its RootGo
                // must be inactive, and the start screen must carry the patched label and version
                // 1.0.1.
                string output = host.Run("wait 3.1", "show UI Root/GameUpdateWindow", "wait 3", "show UI Root/GameUpdateWindow", "show UI Root/GameStartWindow");
                Assert.Contains("GameUpdateWindow\n  RootGo\n    ProgressSlider  0\n", output);
                Assert.Contains("GameUpdateWindow\n  RootGo (inactive)\n", output);
                Assert.Contains("Label  \"" + Patched + "\"", output);
                Assert.Contains("VersionLabel  \"Version : 1.0.1\"", output);
                Assert.Contains("Label2 (2)  \"Play in moderation; say no to pirated games.\"", output);
                Assert.DoesNotContain("Exception", output);
            }
            Directory.Delete(cdn, true);
        }

        [Fact]
        public void AFailingCdnMovesToTheNextAndAnUpToDateClientFetchesNoZip()
        {
            string cdn = MakeCdn();
            using (HostProcess host = new HostProcess())
            {
                // The first URL is a folder that does not exist and the second is the CDN as a
                // file URI. The log must name the first as failed, and the patch must come from
                // the second.
                UseUpdater(host, Path.Combine(cdn, "missing") + "/", new Uri(cdn + "/").AbsoluteUri);
                string output = host.Run("wait 7", "show UI Root/GameStartWindow/StartParent");
                Assert.Contains("missing/patch_index.txt failed", output);
                Assert.Contains("Label  \"" + Patched + "\"", output);

                // The client is at the index's version now: a second start would fail on the zip if it asked for it.
                File.Delete(Path.Combine(cdn, "1.0.1", "table.zip"));
                output = host.Run("wait 7", "show UI Root/GameStartWindow/StartParent");
                // If the second start named the zip, the deleted file would have made it fail.
                Assert.DoesNotContain("table.zip", output);
                Assert.DoesNotContain("Patch update failed", output);
                Assert.Contains("Label  \"" + Patched + "\"", output);
            }
            Directory.Delete(cdn, true);
        }

        [Fact]
        public void WhenEveryCdnFailsTheGameStartsWithItsOwnFiles()
        {
            using (HostProcess host = new HostProcess())
            {
                // The only CDN is a folder that does not exist, so the label stays the shipped
                // "Start Game" and no patch_version.txt may be written.
                UseUpdater(host, Path.Combine(host.DataDir, "nowhere") + "/");
                string output = host.Run("wait 7", "show UI Root/GameStartWindow/StartParent");
                Assert.Contains("Patch update failed", output);
                Assert.Contains("Label  \"Start Game\"", output);
                Assert.False(File.Exists(Path.Combine(host.DataDir, "patch_version.txt")));
            }
        }

        [Fact]
        public void AZipThatFailsToExtractLeavesTheVersionAndIsFetchedAgainOnTheNextStart()
        {
            string cdn = MakeCdn();
            // Plain text in place of the archive makes the extraction fail.
            File.WriteAllText(Path.Combine(cdn, "1.0.1", "table.zip"), "not a zip");
            using (HostProcess host = new HostProcess())
            {
                UseUpdater(host, cdn + "/");
                // Both starts must fetch the zip again and stay at 1.0.0, so a failed extraction
                // records no new version.
                for (int start = 0; start < 2; start++)
                {
                    string output = host.Run("wait 7", "show UI Root/GameStartWindow");
                    Assert.Contains("table.zip", output);
                    Assert.Contains("Patch update failed", output);
                    Assert.Contains("VersionLabel  \"Version : 1.0.0\"", output);
                }
            }
            Directory.Delete(cdn, true);
        }

        [Fact]
        public void AZipWithAnEntryOutsideItsFolderWritesNothing()
        {
            string root = Path.Combine(Path.GetTempPath(), "game-zip-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(root, "data");
            Directory.CreateDirectory(data);
            // The downloader runs in this process with persistentDataPath set to root/data. The
            // "../../" entry is looked for in root itself.
            UnityEngine.EngineLoop.Reset();
            UnityEngine.Application.persistentDataPath = data;
            new UnityEngine.GameObject("root").AddComponent<Logger>();
            // Initialize is called before the zip is written by hand, because it sets the SavePath
            // the archive is written to.
            GameUpdater.ClientAssetDownloader file = new GameUpdater.ClientAssetDownloader { FolderName = "table", FileName = "1.0.1/table.zip" };
            file.Initialize();
            using (ZipArchive zip = ZipFile.Open(file.SavePath, ZipArchiveMode.Create))
            {
                zip.CreateEntry("table/ok.tbl");
                zip.CreateEntry("../../evil.tbl");
            }
            file.Extract();
            // Extract still finishes and removes the zip, yet it writes not even the harmless
            // table/ok.tbl, so the whole archive is refused.
            Assert.True(file.ExtractDone);
            Assert.False(File.Exists(file.SavePath));
            Assert.False(Directory.Exists(Path.Combine(data, "patchable_resources_0", "table")));
            Assert.False(File.Exists(Path.Combine(root, "evil.tbl")));
            Directory.Delete(root, true);
        }
    }
}
