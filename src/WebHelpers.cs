/*
 * Downloads a URI into a stream, trying each proxy from Network.GetProxyList in order. For each
 * proxy it makes up to ten request attempts. The public DownloadFile moves on to the next proxy
 * only if the failed try wrote nothing past the starting position. Otherwise, or when the last
 * proxy fails, it rethrows, wrapping web and I/O errors in a MessageOnlyException. The private
 * overload cuts the stream back to its start and retries, resuming with a Range header when the
 * last response advertised byte ranges. Cancellation is checked throughout and always propagates
 * immediately.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
namespace PaintDotNet.SetupDownloader
{
    internal static class WebHelpers
    {
        public static void DownloadFile(Uri uri, Stream output, EventHandler<DownloadProgressEventArgs>? progressCallback, CancellationToken cancelToken)
        {
            // This start position is kept so a failed proxy can be checked for partial output; any
            // written bytes stop the fallback to other proxies.
            long outputStartPos = output.Position;
            WebProxy[] proxies = Network.GetProxyList().ToArray();
            // With an empty proxy list the loop body never runs, and the method returns without
            // downloading or throwing.
            for (int i = 0; i < proxies.Length; ++i)
            {
                try
                {
                    DownloadFile(uri, output, proxies[i], progressCallback, cancelToken);
                }
                catch (OperationCanceledException)
                {
                    // user aborted
                    throw;
                }
                catch (Exception ex)
                {
                    // Example with three proxies: a failure on proxy 0 that wrote nothing moves on
                    // to proxy 1. A failure on proxy 2, or any failure after bytes were written,
                    // ends the loop.
                    if (i == proxies.Length - 1 || (output.Position != outputStartPos))
                    {
                        if (ex is WebException || ex is IOException)
                        {
                            // The blank line separates the URI from the underlying error text and
                            // exception type.
                            string sep = Environment.NewLine + Environment.NewLine;
                            string msg = $"Could not download {uri}" + sep +
                                         $"{ex.Message} ({ex.GetType().FullName})";
                            throw new MessageOnlyException(msg, ex);
                        }
                        else
                        {
                            // Exceptions other than web and I/O errors are rethrown unchanged.
                            throw;
                        }
                    }
                    else // continue loop and retry with the next proxy address
                    {
                        continue;
                    }
                }
                // Reached only when the inner download returned normally, so the remaining proxies
                // are not tried.
                break; // success
            }
        }
        private static void DownloadFile(Uri uri, Stream output, WebProxy? proxy, EventHandler<DownloadProgressEventArgs>? progressCallback, CancellationToken cancelToken)
        {
            // Get the current position in case something has already been written to the stream.
            // We'll throw away any data past this point if we have to resume a download.
            long outputStartPos = output.Position;
            // Truncate any pre-existing data
            if (outputStartPos != 0 && output.Length != outputStartPos)
            {
                // Discards bytes after the start position so that later size checks count only
                // data from this download.
                output.SetLength(outputStartPos);
            }
            // This flag is carried across attempts and set from the most recent response, which
            // decides whether the next retry resumes or restarts.
            bool acceptRangesSupported = false;
            // Zero means no response has reported a length yet.
            long totalContentLength = 0;
            const int maxAttempts = 10;
            for (int attempt = 0; attempt < maxAttempts; ++attempt)
            {
                // Cancellation is checked before each attempt, so no new request starts after an
                // abort.
                cancelToken.ThrowIfCancellationRequested();
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
                // A null proxy leaves the request's default proxy setting in place.
                if (proxy is not null)
                {
                    req.Proxy = proxy;
                }
                cancelToken.ThrowIfCancellationRequested();
                // The 30-second limit applies to each request separately, not to the whole
                // download.
                req.Timeout = 30 * 1000; // default is 100 seconds; this is in milliseconds
                // The first attempt never sends a range and starts from the current position.
                if (attempt >= 1)
                {
                    if (acceptRangesSupported) // resume
                    {
                        // This is the number of bytes saved so far. For example, a start of 100
                        // and a position of 1,100 give 1,000, so the retry asks for byte 1,000
                        // onward.
                        long byteCount = checked(output.Position - outputStartPos);
                        if (byteCount == 0)
                        {
                            // We didn't save any data. Go back to the start.
                            output.Position = outputStartPos;
                            // Nothing was saved, so a plain full request is sent with no Range
                            // header.
                            output.SetLength(outputStartPos);
                        }
                        else
                        {
                            // The AddRange overload used here takes an int, so the offset is
                            // capped at int.MaxValue.
                            int rangeStart = checked((int)Math.Min(int.MaxValue, byteCount));
                            // The output position stays at the end of the saved data, so the
                            // ranged bytes are appended after it.
                            req.AddRange(rangeStart);
                        }
                    }
                    else // start over
                    {
                        // Back to the starting point.
                        output.Position = outputStartPos;
                        // The server did not advertise ranges, so earlier partial data is dropped
                        // and the full body is written again from the start.
                        output.SetLength(outputStartPos);
                    }
                }
                try
                {
                    using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        using (Stream inputStream = resp.GetResponseStream())
                        {
                            cancelToken.ThrowIfCancellationRequested();
                            // The header is re-read on every response, so each retry follows what
                            // the latest server reply advertised.
                            acceptRangesSupported = resp.GetResponseHeader("Accept-Ranges").Equals("bytes", StringComparison.OrdinalIgnoreCase);
                            // The total length comes only from the first response that arrives; a
                            // ranged reply would report only the remainder.
                            if (totalContentLength == 0)
                            {
                                // A ranged reply reports only the remainder, so the total is taken
                                // only from the first response.
                                totalContentLength = resp.ContentLength;
                                // A zero-length body ends the download with nothing written.
                                if (totalContentLength == 0)
                                {
                                    // empty file
                                    break;
                                }
                            }
                            // This callback runs after each copied chunk; throwing from it stops
                            // the copy at once.
                            EventHandler<CopyStreamEventArgs> copyCallback = (sender, e) =>
                            {
                                cancelToken.ThrowIfCancellationRequested();
                                // Progress counts all bytes since the start position, including
                                // resumed data. For example, 500 of 2,000 bytes gives 25 percent.
                                long bytesRead = checked(output.Position - outputStartPos);
                                double percent = 100.0 * (bytesRead / (double)totalContentLength);
                                // The attempt index is passed along so the caller can tell retries
                                // apart.
                                progressCallback?.Invoke(null, new DownloadProgressEventArgs(percent, attempt));
                                cancelToken.ThrowIfCancellationRequested();
                            };
                            StreamUtil.CopyStreamWithProgress(inputStream, output, copyCallback);
                            // A completed copy ends the retry loop.
                            break; // success
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // propagate the user-initiated abort
                    throw;
                }
                catch (Exception)
                {
                    // Earlier attempts retry immediately without any delay; only the tenth failure
                    // reaches the caller.
                    if (attempt == (maxAttempts - 1))
                    {
                        throw; // out of attempts, propagate to caller
                    }
                    else
                    {
                        continue; // try, try again
                    }
                }
            }
        }
    }
}
