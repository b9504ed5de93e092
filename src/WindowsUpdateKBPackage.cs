using System;
using System.Threading;
namespace PaintDotNet.SetupDownloader
{
    /// <summary>
    /// A Windows update named by its KB number, downloaded from a given address.
    /// </summary>
    internal sealed class WindowsUpdateKBPackage
        : WindowsUpdatePackage
    {
        private readonly Uri downloadUri;
        public WindowsUpdateKBPackage(string kb, Uri downloadUri)
            : base(kb)
        {
            this.downloadUri = downloadUri;
        }
        protected override Uri GetDownloadUri(EventHandler<ProgressEventArgs> progressCallback, CancellationToken cancelToken)
        {
            return this.downloadUri;
        }
    }
}
