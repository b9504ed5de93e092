namespace PaintDotNet.SetupDownloader
{
    /// <summary>
    /// A type with no value, for a Task that gives no result.
    /// </summary>
    internal readonly struct Unit
    {
    }
}
