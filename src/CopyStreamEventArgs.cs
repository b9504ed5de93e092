/*
 * Event data for a stream copy: the input and output streams and a byte total, all set once in the
 * constructor and read-only afterwards.
 */
using System;
using System.IO;
namespace PaintDotNet.SetupDownloader
{
    internal sealed class CopyStreamEventArgs
        : EventArgs
    {
        public Stream Input { get; }
        public Stream Output { get; }
        public long TotalBytes { get; }
        public CopyStreamEventArgs(Stream input, Stream output, long totalBytes)
        {
            this.Input = input;
            this.Output = output;
            this.TotalBytes = totalBytes;
        }
    }
}
