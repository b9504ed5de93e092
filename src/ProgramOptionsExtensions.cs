/*
 * Reports whether every bit of a mask is set in a ProgramOptions value, so an empty mask always
 * returns true.
 */
#nullable enable
namespace PaintDotNet.SetupDownloader
{
    internal static class ProgramOptionsExtensions
    {
        public static bool HasFlag(this ProgramOptions options, ProgramOptions mask)
        {
            return (options & mask) == mask;
        }
    }
}
