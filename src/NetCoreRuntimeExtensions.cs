using PaintDotNet.CoreFramework;
namespace PaintDotNet.SetupDownloader
{
    internal static class NetCoreRuntimeExtensions
    {
        /// <summary>
        /// The key under which a release in the release metadata lists this runtime's files.
        /// </summary>
        public static string GetMetadataRuntimeName(this NetCoreRuntime runtime)
        {
            switch (runtime)
            {
                case NetCoreRuntime.Runtime:
                    return "runtime";
                case NetCoreRuntime.AspNetCore:
                    return "aspnetcore-runtime";
                case NetCoreRuntime.WindowsDesktop:
                    return "windowsdesktop";
                default:
                    throw ExceptionUtil.InvalidEnumArgumentException(nameof(runtime), runtime);
            }
        }
    }
}
