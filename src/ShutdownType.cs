namespace PaintDotNet.SetupDownloader
{
    /// <summary>
    /// The EWX_ values that ExitWindowsEx takes.
    /// </summary>
    internal enum ShutdownType
        : uint
    {
        LogOff = 0,
        Shutdown = 1,
        Restart = 2
    }
}
