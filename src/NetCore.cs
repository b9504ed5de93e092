/*
 * Downloads the .NET release metadata JSON for one channel, finds the release whose version equals
 * its "latest-runtime" value, and returns the installer URL for the requested runtime identifier.
 * The metadata base address comes from the RELEASE_METADATA_URI environment variable when it is
 * set, else from the built-in address. Download progress goes to the caller's callback after a
 * cancellation check, and the result is packed into a NetCoreDownloadInfo.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace PaintDotNet.SetupDownloader
{
    internal static class NetCore
    {
        public static NetCoreDownloadInfo FindInstallerDownload(
            NetCoreRuntime runtime,
            string channelVersion,
            string runtimeIdentifier,
            EventHandler<ProgressEventArgs> progressCallback,
            CancellationToken cancelToken)
        {
            // example url: https://dotnetcli.blob.core.windows.net/dotnet/release-metadata/2.2/releases.json
            string releasesMetadataUri = $"{Environment.GetEnvironmentVariable("RELEASE_METADATA_URI") ?? "https://dotnetcli.blob.core.windows.net/dotnet/release-metadata"}/{channelVersion}/releases.json";
            JObject releasesMetadata;
            using (MemoryStream ms = new MemoryStream())
            {
                // Wrapping the callback checks the token on every progress event, so cancellation
                // can stop the download between reports.
                EventHandler<DownloadProgressEventArgs> downloadCallback = (sender, e) =>
                {
                    cancelToken.ThrowIfCancellationRequested();
                    progressCallback(sender, e);
                };
                WebHelpers.DownloadFile(new Uri(releasesMetadataUri), ms, downloadCallback, cancelToken);
                // Rewinds the buffer so parsing starts at the first downloaded byte instead of at
                // the end.
                ms.Position = 0;
                releasesMetadata = JsonUtil.LoadJsonFromStream(ms);
            }

            string latestRuntime = releasesMetadata.Property("latest-runtime", StringComparison.OrdinalIgnoreCase).Value.ToString();

            // find the release that matches the latest runtime
            JArray releases = (JArray)releasesMetadata["releases"];
            JObject? latestRelease = null;
            // The first release whose "release-version" matches, ignoring case, is used; later
            // duplicates are skipped.
            for (int ir = 0; ir < releases.Count; ++ir)
            {
                JObject candidateRelease = (JObject)releases[ir];

                if (candidateRelease["release-version"].ToString().Equals(latestRuntime, StringComparison.OrdinalIgnoreCase))
                {
                    latestRelease = candidateRelease;
                    break;
                }
            }

            string runtimeMetadataName = runtime.GetMetadataRuntimeName();
            // The section named by the runtime holds a "files" array whose entries carry "rid" and
            // "url".
            JArray files = (JArray)((JObject)latestRelease![runtimeMetadataName])["files"];
            for (int i = 0; i < files.Count; ++i)
            {
                JObject file = (JObject)files[i];
                if (file["rid"].ToString().Equals(runtimeIdentifier, StringComparison.OrdinalIgnoreCase))
                {
                    // The version returned is the "latest-runtime" string, not a value read from
                    // the file entry.
                    return new NetCoreDownloadInfo(new Uri(file["url"].ToString()), runtime, latestRuntime);
                }
            }

            // Reached when no file's "rid" matches the requested identifier, ignoring case.
            throw new KeyNotFoundException();
        }
    }

    /// <summary>
    /// Immutable result, set only through the constructor.
    /// </summary>
    internal readonly struct NetCoreDownloadInfo
    {
        public Uri Uri { get; }
        public NetCoreRuntime Runtime { get; }
        public string Version { get; }

        public NetCoreDownloadInfo(Uri uri, NetCoreRuntime runtime, string version)
        {
            this.Uri = uri;
            this.Runtime = runtime;
            this.Version = version;
        }
    }
}
