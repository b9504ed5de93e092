/*
 * Local HTTP server for tests, built on HttpListener: a background loop takes each request and
 * Serve answers it from Files, so tests script bodies and one-time failures, then read the
 * recorded Range headers. WithReleases also writes release metadata and sets RELEASE_METADATA_URI
 * to the server. That variable, the current directory and Console.Out are process-wide, so the
 * assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PaintDotNet.SetupDownloader.Tests
{
    /// <summary>
    /// Serves Files on a free loopback port, honouring "Range: bytes=N-", and records each
    /// request's Range header. A path in FailOnce is answered once with 503.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public Uri Address { get; }
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        /// <summary>
        /// One entry per request, null when no Range header was sent; tests read it after the
        /// download returns.
        /// </summary>
        public List<string?> Ranges { get; } = new List<string?>();
        public HashSet<string> FailOnce { get; } = new HashSet<string>();

        public TestServer()
        {
            // The address ends in / because HttpListener prefixes must.
            this.Address = new Uri($"http://127.0.0.1:{FreePort()}/");
            this.listener.Prefixes.Add(this.Address.ToString());
            this.listener.Start();
            // Requests are served one at a time on a pool thread until Dispose closes the
            // listener.
            Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        // Blocks until a request arrives and throws once the listener is closed,
                        // which ends the loop.
                        context = this.listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return; // closed
                    }
                    try
                    {
                        // Any failure in one response is swallowed so the loop goes on serving.
                        Serve(context);
                    }
                    catch (Exception)
                    {
                        // the client went away
                    }
                }
            });
        }

        /// <summary>
        /// A server whose releases.json lists an older release first, then the latest one with
        /// windowsdesktop installers for win-x86 and win-x64 that it serves too.
        /// </summary>
        public static TestServer WithReleases()
        {
            TestServer server = new TestServer();
            // One files entry per identifier; for win-x64 the url is the server address plus
            // 8.0.11-win-x64.exe, the only installer body served.
            string File(string rid) => $"{{\"rid\":\"{rid}\",\"url\":\"{server.Address}8.0.11-{rid}.exe\"}}";
            // Metadata sits under the version as /8.0/releases.json; latest-runtime names 8.0.11,
            // and the older 8.0.10 entry lists no files.
            server.Files["/8.0/releases.json"] = Encoding.UTF8.GetBytes(
                "{\"latest-runtime\":\"8.0.11\",\"releases\":[" +
                "{\"release-version\":\"8.0.10\",\"windowsdesktop\":{\"files\":[]}}," +
                $"{{\"release-version\":\"8.0.11\",\"windowsdesktop\":{{\"files\":[{File("win-x86")},{File("win-x64")}]}}}}]}}");
            server.Files["/8.0.11-win-x64.exe"] = Encoding.UTF8.GetBytes("x64 installer");
            // The variable gets the address without its final slash.
            Environment.SetEnvironmentVariable("RELEASE_METADATA_URI", server.Address.ToString().TrimEnd('/'));
            return server;
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back and released by Stop
            // for the HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve(HttpListenerContext context)
        {
            string? range = context.Request.Headers["Range"];
            this.Ranges.Add(range);
            HttpListenerResponse response = context.Response;
            // Remove is true only the first time, so a path fails once with 503 and is served on
            // the next request.
            if (this.FailOnce.Remove(context.Request.Url.AbsolutePath))
            {
                response.StatusCode = 503;
            }
            else if (this.Files.TryGetValue(context.Request.Url.AbsolutePath, out byte[] body))
            {
                // Only the open-ended form is parsed: bytes=100- gives start 100, and no header
                // gives 0.
                int start = range is null ? 0 : int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                response.AddHeader("Accept-Ranges", "bytes");
                // A nonzero start answers 206 with Content-Range, e.g. 100 of 500 bytes gives
                // bytes 100-499/500; start 0 stays a plain 200.
                if (start > 0)
                {
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", $"bytes {start}-{body.Length - 1}/{body.Length}");
                }
                // Only the bytes from start onward are sent.
                response.ContentLength64 = body.Length - start;
                response.OutputStream.Write(body, start, body.Length - start);
            }
            else
            {
                response.StatusCode = 404;
            }
            // Close sends the response the client waits on.
            response.Close();
        }

        public void Dispose()
        {
            // Makes the loop's pending GetContext throw, ending the background task.
            this.listener.Close();
        }
    }
}
