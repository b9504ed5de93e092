/*
 * The three runtimes Program accepts as its first argument, matched by name ignoring case.
 */
namespace PaintDotNet.SetupDownloader
{
    internal enum NetCoreRuntime
    {
        Runtime,
        AspNetCore,
        WindowsDesktop
    }
}
