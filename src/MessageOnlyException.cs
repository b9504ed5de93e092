using System;
namespace PaintDotNet.SetupDownloader
{
    /// <summary>
    /// An error whose message alone is shown to the user.
    /// </summary>
    internal sealed class MessageOnlyException
        : Exception
    {
        public MessageOnlyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
