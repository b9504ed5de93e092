/*
 * Windows Update exit code for an install that succeeded but needs a restart.
 */
namespace PaintDotNet.SetupDownloader
{
    internal enum WindowsUpdateExitCode
    {
        WU_S_REBOOT_REQUIRED = 0x00240005
    }
}
