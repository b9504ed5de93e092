/*
 * Tests small helpers: TaskUtil's faulted and completed tasks, ProgramOptionsExtensions.HasFlag, a
 * Join extension on string arrays, a BeginInvoke extension on ISynchronizeInvoke checked with a
 * recording fake, and WindowsVersion's text form.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xunit;

namespace PaintDotNet.SetupDownloader.Tests
{
    public class HelperTests
    {
        [Fact]
        public void TaskUtil_GivesFaultedAndCompletedTasks()
        {
            InvalidOperationException ex = new InvalidOperationException();
            Task task = TaskUtil.FromException(ex);
            Assert.Equal(TaskStatus.Faulted, task.Status);
            Assert.Same(ex, task.Exception!.InnerException);
            Assert.Equal(TaskStatus.RanToCompletion, TaskUtil.Completed.Status);
        }

        [Fact]
        public void HasFlag_NeedsEveryBitOfTheMask()
        {
            Assert.True(ProgramOptionsExtensions.HasFlag(ProgramOptions.None, ProgramOptions.None));
            // Mask 3 needs bits 1 and 2, and 1 lacks bit 2, so a partial match is false; None
            // needs no bits, so it is true.
            Assert.False(ProgramOptionsExtensions.HasFlag((ProgramOptions)1, (ProgramOptions)3));
        }

        [Fact]
        public void Join_PutsTheSeparatorBetween()
        {
            Assert.Equal("a, b", new[] { "a", "b" }.Join(", "));
        }

        [Fact]
        public void BeginInvoke_HandsTheDelegateOn()
        {
            SynchronizeInvoke syncInvoke = new SynchronizeInvoke();
            Action method = () => { };
            // The one-argument call reaches the interface's two-argument BeginInvoke, where the
            // fake records the delegate.
            syncInvoke.BeginInvoke(method);
            Assert.Same(method, syncInvoke.Method);
        }

        [Fact]
        public void WindowsVersion_ToString()
        {
            // Arguments 6, 1 and 7601 form the version; the last two show as the service pack, SP
            // 1.0.
            Assert.Equal("6.1.7601 (SP 1.0)", new WindowsVersion(6, 1, 7601, 1, 0).ToString());
        }

        /// <summary>
        /// Records the delegate given to BeginInvoke; EndInvoke and Invoke throw
        /// NotSupportedException.
        /// </summary>
        private sealed class SynchronizeInvoke : ISynchronizeInvoke
        {
            public Delegate? Method { get; private set; }
            public bool InvokeRequired => true;
            public IAsyncResult BeginInvoke(Delegate method, object[] args)
            {
                this.Method = method;
                return Task.CompletedTask;
            }
            public object EndInvoke(IAsyncResult result) => throw new NotSupportedException();
            public object Invoke(Delegate method, object[] args) => throw new NotSupportedException();
        }
    }
}
