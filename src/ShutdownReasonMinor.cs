namespace PaintDotNet.SetupDownloader
{
    /// <summary>
    /// SHTDN_REASON_MINOR_ values.
    /// </summary>
    internal enum ShutdownReasonMinor
        : uint
    {
        Installation = 0x00000002
    }
}
