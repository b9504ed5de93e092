/*
 * Command-line tool that takes a runtime name, a version and a runtime identifier, downloads that
 * runtime's installer into the current folder, then downloads and installs each update given as a
 * KB name and address pair. Every download goes through Download, which writes the file and prints
 * percentages to standard error via OnProgress. Results go to standard output, and if any update
 * needs a restart the user is asked before Shutdown.Initiate runs. A missing installer, a
 * MessageOnlyException or a Win32Exception ends with exit code 1.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
namespace PaintDotNet.SetupDownloader
{
    internal static class Program
    {
        private const string Usage = "usage: SetupDownloader <runtime> <version> <runtime-identifier> [<KB> <msu-address>]...";

        /// <summary>
        /// Downloads the latest installer of the runtime, then downloads and installs each Windows
        /// update, and offers a restart when one asks for it.
        /// </summary>
        public static int Main(string[] args)
        {
            // The three fixed arguments plus whole pairs make an odd count of at least 3, so 5
            // passes and 4 fails; the matched name keeps the enum's own spelling for Enum.Parse.
            string? runtimeName = (args.Length >= 3 && args.Length % 2 == 1)
                ? Enum.GetNames(typeof(NetCoreRuntime)).FirstOrDefault(name => name.Equals(args[0], StringComparison.OrdinalIgnoreCase))
                : null;
            if (runtimeName is null)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }
            NetCoreRuntime runtime = (NetCoreRuntime)Enum.Parse(typeof(NetCoreRuntime), runtimeName);
            try
            {
                NetCoreDownloadInfo installer;
                try
                {
                    installer = NetCore.FindInstallerDownload(runtime, args[1], args[2], OnProgress, CancellationToken.None);
                }
                catch (KeyNotFoundException)
                {
                    Console.Error.WriteLine($"{runtime} {args[1]} has no installer for {args[2]}");
                    return 1;
                }
                // The installer keeps the last segment of its address as its file name, e.g.
                // 8.0.11-win-x64.exe.
                string installerPath = Download(installer.Uri, Path.GetFileName(installer.Uri.LocalPath));
                Console.WriteLine($"{installer.Runtime} {installer.Version}: {installerPath}");
                bool rebootRequired = false;
                // With 5 arguments, i = 3 reads args[3] and args[4]; the odd-count check keeps i +
                // 1 in range.
                for (int i = 3; i < args.Length; i += 2)
                {
                    WindowsUpdatePackage package = new WindowsUpdateKBPackage(args[i], new Uri(args[i + 1]));
                    DownloadInfo downloadInfo = package.GetDownloadInfo(OnProgress, CancellationToken.None);
                    InstallResult result = package.Install(Download(downloadInfo.Uri, package.FileName));
                    Console.WriteLine($"{downloadInfo.DisplayName}: {result}");
                    rebootRequired |= (result == InstallResult.SuccessRebootRequired);
                }
                if (rebootRequired)
                {
                    Console.Write("Restart now? (y/n) ");
                    // Only "y" after trimming restarts; end of input gives null, which counts as
                    // no.
                    if (Console.ReadLine()?.Trim() == "y")
                    {
                        Shutdown.Initiate(ShutdownType.Restart, ShutdownReasonMajor.Application, ShutdownReasonMinor.Installation);
                    }
                }
                return 0;
            }
            catch (Exception ex) when (ex is MessageOnlyException || ex is Win32Exception)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Downloads into the current folder and returns the file's full path.
        /// </summary>
        private static string Download(Uri uri, string fileName)
        {
            string path = Path.GetFullPath(fileName);
            using (FileStream output = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                WebHelpers.DownloadFile(uri, output, OnProgress, CancellationToken.None);
            }
            Console.Error.WriteLine();
            return path;
        }

        private static void OnProgress(object? sender, ProgressEventArgs e)
        {
            // The leading \r returns to the line start so each percentage overwrites the last, and
            // Download ends that line.
            Console.Error.Write(FormattableString.Invariant($"\r{e.Percent:0}%"));
        }
    }
}
