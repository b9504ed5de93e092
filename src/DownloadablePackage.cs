/*
 * Base for an installable package: GetDownloadInfo yields the address and display name, with
 * progress reports and cancellation, and Install takes the path of the already downloaded file.
 * Program calls these in that order and reads from InstallResult whether a restart is needed.
 */
using System;
using System.Threading;
namespace PaintDotNet.SetupDownloader
{
    internal abstract class DownloadablePackage
    {
        public string FileName { get; }
        public string DisplayName { get; }
        public PackageOptions Options { get; }
        protected DownloadablePackage(string fileName, string displayName, PackageOptions options)
        {
            this.FileName = fileName;
            this.DisplayName = displayName;
            this.Options = options;
        }
        public abstract DownloadInfo GetDownloadInfo(EventHandler<ProgressEventArgs> progressCallback, CancellationToken cancelToken);
        public abstract InstallResult Install(string downloadPath);
    }
}
