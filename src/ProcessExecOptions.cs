/*
 * Flag set taken by ProcessUtil.TryExec, with only None defined.
 */
using System;
namespace PaintDotNet.Diagnostics
{
    [Flags]
    internal enum ProcessExecOptions
    {
        None = 0
    }
}
