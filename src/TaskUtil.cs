using System;
using System.Threading.Tasks;
namespace PaintDotNet.SetupDownloader
{
    internal static class TaskUtil
    {
        /// <summary>
        /// Returns a <see cref="Task"/> that has already completed with <see cref="TaskStatus.Faulted"/>.
        /// </summary>
        /// <param name="ex">The exception which should be thrown after this task has been awaited on.</param>
        public static Task FromException(Exception ex)
        {
            // The non-generic task is the faulted Task<Unit>, seen through its base type.
            return FromException<Unit>(ex);
        }
        public static Task<T> FromException<T>(Exception ex)
        {
            TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
            tcs.SetException(ex);
            return tcs.Task;
        }
        public static Task<T> FromResult<T>(T result)
        {
            TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
            tcs.SetResult(result);
            return tcs.Task;
        }
        /// <summary>
        /// One shared, already-completed task created once.
        /// </summary>
        public static Task Completed { get; } = FromResult(default(Unit));
    }
}
