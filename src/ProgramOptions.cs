/*
 * Flag set with only None defined; HelperTests checks its HasFlag extension.
 */
using System;
namespace PaintDotNet.SetupDownloader
{
    [Flags]
    internal enum ProgramOptions
    {
        None = 0
    }
}
