/*
 * Tests WebHelpers.DownloadFile against TestServer: resuming with a Range request after the copy
 * fails partway, taking the length from the response that follows a 503, and turning a refused
 * connection into a MessageOnlyException that names the address.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace PaintDotNet.SetupDownloader.Tests
{
    public class WebHelpersTests
    {
        [Fact]
        public void DownloadFile_ResumesWithARangeAfterAFailedCopy()
        {
            using TestServer server = new TestServer();
            // 50,000 bytes of a repeating 0 to 255 pattern, so resuming at a wrong offset changes
            // the content.
            byte[] body = Enumerable.Range(0, 50000).Select(i => (byte)i).ToArray();
            server.Files["/file"] = body;
            MemoryStream output = new MemoryStream();
            DownloadProgressEventArgs? last = null;
            bool failed = false;
            // Throwing from the first progress report breaks the first copy after some bytes were
            // written, forcing a resume.
            void OnProgress(object? sender, ProgressEventArgs e)
            {
                last = (DownloadProgressEventArgs)e;
                if (!failed)
                {
                    failed = true;
                    throw new IOException("connection lost");
                }
            }
            WebHelpers.DownloadFile(new Uri(server.Address, "file"), output, OnProgress, CancellationToken.None);
            Assert.Equal(body, output.ToArray());
            // The first request has no Range and the second resumes from a nonzero offset, the
            // pattern allowing no leading zero.
            Assert.Equal(2, server.Ranges.Count);
            Assert.Null(server.Ranges[0]);
            Assert.Matches("^bytes=[1-9][0-9]*-$", server.Ranges[1]);
            // The second try reports Attempt 1, so attempts count from 0.
            Assert.Equal(1, last!.Attempt);
            Assert.Equal(100.0, last.Percent);
        }

        [Fact]
        public void DownloadFile_AfterAnErrorStatus_ReadsTheLengthFromTheNextResponse()
        {
            using TestServer server = new TestServer();
            server.Files["/file"] = new byte[] { 1, 2, 3 };
            // The first request gets 503; ending on 100 percent shows the length came from the
            // second response.
            server.FailOnce.Add("/file");
            MemoryStream output = new MemoryStream();
            ProgressEventArgs? last = null;
            WebHelpers.DownloadFile(new Uri(server.Address, "file"), output, (sender, e) => last = e, CancellationToken.None);
            Assert.Equal(new byte[] { 1, 2, 3 }, output.ToArray());
            Assert.Equal(100.0, last!.Percent);
        }

        [Fact]
        public void DownloadFile_FromARefusingAddress_ThrowsMessageOnlyExceptionNamingIt()
        {
            // A port just released has no listener, so the connection is refused.
            Uri uri = new Uri($"http://127.0.0.1:{TestServer.FreePort()}/file");
            // A null progress callback is accepted.
            MessageOnlyException ex = Assert.Throws<MessageOnlyException>(() => WebHelpers.DownloadFile(uri, new MemoryStream(), null, CancellationToken.None));
            Assert.Contains(uri.ToString(), ex.Message);
        }
    }
}
