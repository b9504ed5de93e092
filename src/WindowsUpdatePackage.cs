/*
 * Base class for packages shipped as Windows Update files. Subclasses supply the download URI, and
 * the sealed GetDownloadInfo pairs it with the display name. Install runs wusa quietly with no
 * restart and maps its exit code to an install result. VerifySystemFileVersion lets subclasses
 * compare a System-folder file's version against a minimum.
 */
using System;
using PaintDotNet.Diagnostics;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
namespace PaintDotNet.SetupDownloader
{
    internal abstract class WindowsUpdatePackage
        : DownloadablePackage
    {
        protected abstract Uri GetDownloadUri(EventHandler<ProgressEventArgs> progressCallback, CancellationToken cancelToken);
        /// <summary>
        /// For example, "KB123" becomes the file "KB123.msu" with the display name "Windows Update
        /// KB123".
        /// </summary>
        protected WindowsUpdatePackage(string kb)
            : base($"{kb}.msu", $"Windows Update {kb}", PackageOptions.None)
        {
        }
        protected WindowsUpdatePackage(string fileName, string displayName)
            : base(fileName, displayName, PackageOptions.None)
        {
        }
        /// <summary>
        /// The method is sealed, so subclasses change the download only through GetDownloadUri.
        /// </summary>
        public sealed override DownloadInfo GetDownloadInfo(EventHandler<ProgressEventArgs> progressCallback, CancellationToken cancelToken)
        {
            return new DownloadInfo(GetDownloadUri(progressCallback, cancelToken), DisplayName);
        }
        public override InstallResult Install(string downloadPath)
        {
            // /quiet suppresses the wusa UI, and /norestart leaves any reboot for the caller to
            // handle.
            int exitCode = ProcessUtil.TryExec("wusa", new string[] { downloadPath, "/quiet", "/norestart" }, ProcessExecOptions.None, null);
            WindowsUpdateExitCode wuExitCode = (WindowsUpdateExitCode)exitCode;
            // The command is 'quiet' but will still exit with unsigned -1 (as signed exitCode) if there are no updates to be done.
            if (exitCode < 0)
            {
                // Negative codes throw, and the message includes the code cast to
                // WindowsUpdateExitCode.
                throw new Win32Exception(
                    exitCode,
                    $"Install failed for {DisplayName}. ({wuExitCode})");
            }
            else if (wuExitCode == WindowsUpdateExitCode.WU_S_REBOOT_REQUIRED)
            {
                // The reboot-required code is a success that the caller must follow with a
                // restart.
                return InstallResult.SuccessRebootRequired;
            }
            else
            {
                // Any other non-negative exit code counts as a plain success.
                return InstallResult.Success;
            }
        }
        protected bool VerifySystemFileVersion(string systemFileName, Version minVersion)
        {
            string systemPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
            string filePath = Path.Combine(systemPath, systemFileName);
            FileVersionInfo vi = FileVersionInfo.GetVersionInfo(filePath);
            // The version is built from the file's four numeric version fields. For example,
            // 6.1.7601.24000 meets a minimum of 6.1.7601.23000.
            Version version = new Version(vi.FileMajorPart, vi.FileMinorPart, vi.FileBuildPart, vi.FilePrivatePart);
            return version >= minVersion;
        }
    }
}
