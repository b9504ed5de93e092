/*
 * Pairs the address to download with the name shown for it; Program prints DisplayName beside each
 * install result.
 */
using System;
namespace PaintDotNet.SetupDownloader
{
    internal readonly struct DownloadInfo
    {
        public Uri Uri { get; }
        public string DisplayName { get; }

        public DownloadInfo(Uri uri, string displayName)
        {
            this.Uri = uri;
            this.DisplayName = displayName;
        }
    }
}
