namespace PaintDotNet.SetupDownloader
{
    /// <summary>
    /// SHTDN_REASON_MAJOR_ values.
    /// </summary>
    internal enum ShutdownReasonMajor
        : uint
    {
        Application = 0x00040000
    }
}
