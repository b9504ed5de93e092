/*
 * Flag set for package options, with only None defined.
 */
using System;
namespace PaintDotNet.SetupDownloader
{
    [Flags]
    internal enum PackageOptions
    {
        None = 0
    }
}
