#nullable enable
using System.Collections.Generic;
using System.Net;
namespace PaintDotNet.SetupDownloader
{
    internal static class Network
    {
        /// <summary>
        /// First null, which keeps the system's default proxy, then an empty proxy, which connects
        /// directly.
        /// </summary>
        public static IEnumerable<WebProxy?> GetProxyList()
        {
            yield return null;
            yield return new WebProxy();
        }
    }
}
