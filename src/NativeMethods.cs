/*
 * Win32 imports for enabling the shutdown privilege on this process's token and then calling
 * ExitWindowsEx. The token must be opened with TOKEN_ADJUST_PRIVILEGES to change a privilege and
 * with TOKEN_QUERY to get back the previous state that AdjustTokenPrivileges returns.
 */
#nullable enable
using System;
using System.Runtime.InteropServices;
using static PaintDotNet.SetupDownloader.NativeStructs;
namespace PaintDotNet.SetupDownloader
{
    /// <summary>
    /// The libraries are named without ".dll": Windows resolves them the same, and Mono looks for
    /// lib{name}.so instead of mapping them to its own kernel32 functions.
    /// </summary>
    internal static class NativeMethods
    {
        public const uint TOKEN_QUERY = 0x0008;
        public const uint TOKEN_ADJUST_PRIVILEGES = 0x0020;
        public const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        /// <summary>
        /// Attribute bit in a LUID_AND_ATTRIBUTES entry that turns the privilege on.
        /// </summary>
        public const uint SE_PRIVILEGE_ENABLED = 0x00000002;

        /// <summary>
        /// Returns a pseudo-handle, which needs no CloseHandle.
        /// </summary>
        [DllImport("kernel32")]
        public static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// Needed for the real token handle that OpenProcessToken gives back.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32", SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LookupPrivilegeValueW(string? lpSystemName, string lpName, out LUID lpLuid);

        /// <summary>
        /// A true result doesn't prove the privilege was granted; Windows then reports
        /// ERROR_NOT_ALL_ASSIGNED through GetLastError, which SetLastError keeps readable.
        /// </summary>
        [DllImport("advapi32", SetLastError = true)]
        public static extern bool AdjustTokenPrivileges(
            IntPtr tokenHandle,
            bool disableAllPrivileges,
            ref TOKEN_PRIVILEGES newState,
            uint bufferLength,
            out TOKEN_PRIVILEGES previousState,
            out uint returnLength);

        /// <summary>
        /// uFlags takes the EWX_ values of ShutdownType, and dwReason combines a major and a minor
        /// reason.
        /// </summary>
        [DllImport("user32", SetLastError = true)]
        public static extern bool ExitWindowsEx(uint uFlags, uint dwReason);
    }
}
