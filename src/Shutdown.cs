/*
 * Enables the shutdown privilege on the current process token, then asks Windows to end the
 * session through ExitWindowsEx with the given type and a combined reason code. Initiate checks
 * the type and the major reason, opens the token, looks up the privilege's LUID and enables it.
 * Only after that does it call ExitWindowsEx, because that request depends on the privilege being
 * enabled. Each Win32 call that returns FALSE becomes a Win32Exception carrying the last error,
 * and the token handle is closed in a finally block whether or not anything threw.
 */
#nullable enable
using PaintDotNet.CoreFramework;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static PaintDotNet.SetupDownloader.NativeMethods;
using static PaintDotNet.SetupDownloader.NativeStructs;
namespace PaintDotNet.SetupDownloader
{
    internal static class Shutdown
    {
        public static unsafe void Initiate(ShutdownType shutdownType, ShutdownReasonMajor reasonMajor, ShutdownReasonMinor reasonMinor)
        {
            // Enum.IsDefined accepts only declared member values, so combined or out-of-range
            // numbers are rejected before any native call is made.
            if (!Enum.IsDefined(typeof(ShutdownType), shutdownType))
            {
                throw ExceptionUtil.InvalidEnumArgumentException(nameof(shutdownType), shutdownType);
            }
            if (!Enum.IsDefined(typeof(ShutdownReasonMajor), reasonMajor))
            {
                throw ExceptionUtil.InvalidEnumArgumentException(nameof(reasonMajor), reasonMajor);
            }
            int err = 0;
            // https://msdn.microsoft.com/en-us/library/windows/desktop/ms684242.aspx
            IntPtr hCurrentProcess = GetCurrentProcess();
            // The handle starts as zero so the finally block can tell whether OpenProcessToken
            // produced one. GetCurrentProcess gives a pseudo-handle that needs no closing, so only
            // the token is released.
            IntPtr hCurrentToken = IntPtr.Zero;
            try
            {
                bool cptRes = OpenProcessToken(hCurrentProcess, TOKEN_QUERY | TOKEN_ADJUST_PRIVILEGES, out hCurrentToken);
                // The last error is read right after each call, before another P/Invoke can
                // overwrite it.
                err = Marshal.GetLastWin32Error();
                if (!cptRes)
                {
                    throw new Win32Exception(err, string.Format("OpenProcessToken returned FALSE ({0})", err));
                }
                // https://msdn.microsoft.com/en-us/library/windows/desktop/aa375202.aspx
                bool lptvRes = LookupPrivilegeValueW(null, SE_SHUTDOWN_NAME, out LUID seShutdownLuid);
                err = Marshal.GetLastWin32Error();
                if (!lptvRes)
                {
                    throw new Win32Exception(err, string.Format("LookupPrivilegeValueW returned FALSE ({0})", err));
                }
                // https://msdn.microsoft.com/en-us/library/windows/desktop/aa375202.aspx#privileges_and_shutdown
                // https://msdn.microsoft.com/en-us/library/windows/desktop/aa375202.aspx#privilege_assignment
                // https://msdn.microsoft.com/en-us/library/windows/desktop/aa375202.aspx#privileges_available
                // https://msdn.microsoft.com/en-us/library/windows/desktop/aa375202.aspx#privileges
                TOKEN_PRIVILEGES newState = new();
                // Exactly one privilege entry is filled in, which matches the single-entry struct
                // size passed to AdjustTokenPrivileges.
                newState.PrivilegeCount = 1;
                newState.Privilege.Luid = seShutdownLuid;
                newState.Privilege.Attributes = SE_PRIVILEGE_ENABLED;
                bool atpRes = AdjustTokenPrivileges(hCurrentToken, false, ref newState, (uint)sizeof(TOKEN_PRIVILEGES), out TOKEN_PRIVILEGES oldState, out uint oldStateSize);
                err = Marshal.GetLastWin32Error();
                if (!atpRes)
                {
                    throw new Win32Exception(string.Format("AdjustTokenPrivileges returned FALSE ({0})", err));
                }
                // https://msdn.microsoft.com/en-us/library/windows/desktop/aa376868.aspx
                // https://msdn.microsoft.com/en-us/library/windows/desktop/aa376422.aspx
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms648319.aspx
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms648315.aspx
                // The major and minor reason codes occupy separate bits, so OR-ing them builds the
                // single reason value.
                bool ewRes = ExitWindowsEx((uint)shutdownType, (uint)reasonMajor | (uint)reasonMinor);
                err = Marshal.GetLastWin32Error();
                if (!ewRes)
                {
                    throw new Win32Exception(string.Format("ExitWindowsEx returned FALSE ({0})", err));
                }
            }
            finally
            {
                if (hCurrentToken != IntPtr.Zero)
                {
                    // Running in finally releases the token even when a later call throws.
                    // Resetting the variable to zero keeps the handle from being closed twice.
                    CloseHandle(hCurrentToken);
                    hCurrentToken = IntPtr.Zero;
                }
            }
        }
    }
}
