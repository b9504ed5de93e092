/*
 * Lets callers queue a delegate on an ISynchronizeInvoke target by passing a null argument array.
 */
using System;
using System.ComponentModel;
namespace PaintDotNet.SetupDownloader
{
    internal static class SynchronizeInvokeExtensions
    {
        public static void BeginInvoke(this ISynchronizeInvoke syncInvoke, Delegate method)
        {
            syncInvoke.BeginInvoke(method, null);
        }
    }
}
