using System.Collections.Generic;
using System.Linq;
namespace PaintDotNet.SetupDownloader
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Does exactly the same thing as <see cref="string.Join(string, IEnumerable{string})"/>.
        /// </summary>
        public static string Join(this IEnumerable<string?> strings, string? separator)
        {
            return string.Join(separator, strings.ToArray());
        }
    }
}
