/*
 * Sequential layouts mirroring the Win32 LUID, LUID_AND_ATTRIBUTES and TOKEN_PRIVILEGES, so they
 * marshal by value into AdjustTokenPrivileges. Field order and sizes must match the native ones,
 * and TOKEN_PRIVILEGES stands in for the native variable-length array with a single inline entry.
 */
using System.Runtime.InteropServices;
namespace PaintDotNet.SetupDownloader
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Matches natively-defined code")]
    internal static class NativeStructs
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct LUID
        {
            /// <summary>
            /// The 64-bit identifier split into an unsigned low half and a signed high half, as
            /// natively.
            /// </summary>
            public uint LowPart;
            public int HighPart;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct LUID_AND_ATTRIBUTES
        {
            public LUID Luid;
            public uint Attributes;
        }

        /// <summary>
        /// Holds exactly one privilege entry, so sizeof gives 16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TOKEN_PRIVILEGES
        {
            public uint PrivilegeCount;
            public LUID_AND_ATTRIBUTES Privilege;
        }
    }
}
