/*
 * A progress percentage, which Program prints rounded and download tests expect to finish at 100.
 */
using System;
namespace PaintDotNet.SetupDownloader
{
    internal class ProgressEventArgs
        : EventArgs
    {
        public double Percent { get; }
        public ProgressEventArgs(double percent)
        {
            this.Percent = percent;
        }
    }
}
