/*
 * A progress percentage plus the download attempt number; in WebHelpersTests a download that
 * failed once ends on Attempt 1.
 */
namespace PaintDotNet.SetupDownloader
{
    internal sealed class DownloadProgressEventArgs
        : ProgressEventArgs
    {
        public int Attempt { get; }
        public DownloadProgressEventArgs(double percent, int attempt)
            : base(percent)
        {
            this.Attempt = attempt;
        }
    }
}
