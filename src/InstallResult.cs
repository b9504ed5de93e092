/*
 * Outcome of an install: success, or success needing a restart, which Program collects to offer
 * one.
 */
namespace PaintDotNet.SetupDownloader
{
    internal enum InstallResult
    {
        Success,
        SuccessRebootRequired
    }
}
