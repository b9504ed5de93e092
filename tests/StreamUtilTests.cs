/*
 * Checks CopyStreamWithProgress's returned count, its output and its progress totals, and that a
 * buffer size of 0 throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace PaintDotNet.SetupDownloader.Tests
{
    public class StreamUtilTests
    {
        [Fact]
        public void CopyStreamWithProgress_ReturnsTheCountAndReportsRunningTotals()
        {
            MemoryStream output = new MemoryStream();
            List<long> totals = new List<long>();
            long count = StreamUtil.CopyStreamWithProgress(new MemoryStream(new byte[10]), output, (sender, e) => totals.Add(e.TotalBytes), 4);
            Assert.Equal(10, count);
            Assert.Equal(10, output.Length);
            // Ten bytes copied 4 at a time report after each chunk: 4, 8, then 10 for the last 2
            // bytes.
            Assert.Equal(new long[] { 4, 8, 10 }, totals);
            Assert.Throws<ArgumentOutOfRangeException>(() => StreamUtil.CopyStreamWithProgress(new MemoryStream(new byte[10]), output, null, 0));
        }
    }
}
