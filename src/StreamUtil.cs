/*
 * Copies one stream into another in chunks of at most bufferSize bytes and reports the running
 * total after each chunk. It stops when Read returns zero and returns the number of bytes copied.
 */
using System;
using System.IO;
namespace PaintDotNet.SetupDownloader
{
    internal static class StreamUtil
    {
        public static long CopyStreamWithProgress(Stream input, Stream output, EventHandler<CopyStreamEventArgs>? progressCallback, int bufferSize = 4096)
        {
            if (bufferSize < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(bufferSize));
            }
            byte[] buffer = new byte[bufferSize];
            long totalBytesRead = 0;
            while (true)
            {
                // Read may return fewer bytes than the buffer holds, so only bytesRead bytes are
                // written.
                int bytesRead = input.Read(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                {
                    break;
                }
                output.Write(buffer, 0, bytesRead);
                // A checked add makes an overflowing total throw instead of wrapping.
                totalBytesRead = checked(totalBytesRead + bytesRead);
                // An exception thrown by the callback ends the copy mid-stream; WebHelpers relies
                // on this to cancel.
                progressCallback?.Invoke(null, new CopyStreamEventArgs(input, output, totalBytesRead));
            }
            return totalBytesRead;
        }
    }
}
