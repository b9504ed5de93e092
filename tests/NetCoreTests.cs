/*
 * Tests NetCore.FindInstallerDownload and Program.Main against TestServer.WithReleases, which
 * points RELEASE_METADATA_URI at the server. They check that the latest release is searched and
 * identifiers match ignoring case, that Main downloads the installer and each update into the
 * current folder, and that bad arguments or an unlisted identifier make Main return 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace PaintDotNet.SetupDownloader.Tests
{
    public class NetCoreTests
    {
        [Fact]
        public void FindInstallerDownload_SearchesTheLatestReleaseForTheRuntimeIdentifier()
        {
            using TestServer server = TestServer.WithReleases();
            // WIN-X64 still finds win-x64, and since 8.0.10 lists no files the result comes from
            // 8.0.11.
            NetCoreDownloadInfo info = NetCore.FindInstallerDownload(NetCoreRuntime.WindowsDesktop, "8.0", "WIN-X64", delegate { }, CancellationToken.None);
            Assert.Equal(new Uri(server.Address, "8.0.11-win-x64.exe"), info.Uri);
            Assert.Equal("8.0.11", info.Version);
            // Only win-x86 and win-x64 are listed, so win-arm64 throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => NetCore.FindInstallerDownload(NetCoreRuntime.WindowsDesktop, "8.0", "win-arm64", delegate { }, CancellationToken.None));
        }

        [Fact]
        public void Main_DownloadsTheInstallerAndInstallsEachUpdate()
        {
            using TestServer server = TestServer.WithReleases();
            // The update's address names this path, so Main saves these three bytes as
            // KB5000001.msu.
            server.Files["/KB5000001.msu"] = new byte[] { 1, 2, 3 };
            // Download writes into the current directory, so a fresh folder is made current and
            // Console.Out captured to read Main's results.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string oldFolder = Environment.CurrentDirectory;
            TextWriter oldOut = Console.Out;
            StringWriter output = new StringWriter();
            Directory.CreateDirectory(folder);
            try
            {
                Environment.CurrentDirectory = folder;
                Console.SetOut(output);
                Assert.Equal(0, Program.Main(new[] { "windowsdesktop", "8.0", "win-x64", "KB5000001", $"{server.Address}KB5000001.msu" }));
            }
            finally
            {
                // Both are process-wide, so they are restored even when Main throws.
                Console.SetOut(oldOut);
                Environment.CurrentDirectory = oldFolder;
            }
            Assert.Equal("x64 installer", File.ReadAllText(Path.Combine(folder, "8.0.11-win-x64.exe")));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(folder, "KB5000001.msu")));
            Assert.Contains("WindowsDesktop 8.0.11: ", output.ToString());
            // The installer line ends with a full path, so only its start is checked above; this
            // line comes from the update's DisplayName.
            Assert.Contains("Windows Update KB5000001: Success", output.ToString());
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Main_WithARuntimeIdentifierTheLatestReleaseLacks_ReturnsOne()
        {
            using TestServer server = TestServer.WithReleases();
            // Main catches the KeyNotFoundException and returns 1 rather than throwing.
            Assert.Equal(1, Program.Main(new[] { "windowsdesktop", "8.0", "win-arm64" }));
        }

        [Fact]
        public void Main_WithoutARuntimeVersionAndIdentifier_ReturnsOne()
        {
            // No arguments, an unknown runtime name, and an even count with a KB but no address
            // all fail the argument check.
            Assert.Equal(1, Program.Main(new string[0]));
            Assert.Equal(1, Program.Main(new[] { "NoSuchRuntime", "8.0", "win-x64" }));
            Assert.Equal(1, Program.Main(new[] { "Runtime", "8.0", "win-x64", "KB5000001" }));
        }
    }
}
