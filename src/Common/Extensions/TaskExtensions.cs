/*
 * Lets an await give up on a task when a CancellationToken fires, by racing the task against a
 * task that completes on cancellation.
 */
using System.Threading.Tasks;
using System.Threading;

namespace ShrimpleSearch.Common.Extensions
{
    public static class TaskExtensions
    {
        public static async Task<T> WaitOrCancel<T>(this Task<T> task, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            // WhenAny does not throw, so the check that follows tells cancellation apart from
            // completion; the awaited task keeps running after a cancel.
            await Task.WhenAny(task, WhenCanceled(token));
            token.ThrowIfCancellationRequested();

            // Returns the result, or rethrows the task's own exception if it failed.
            var result = await task;
            return result;
        }

        public static Task WhenCanceled(this CancellationToken cancellationToken)
        {
            var tsc = new TaskCompletionSource<bool>();
            // Passing the source as state avoids a closure; a token that is already canceled runs
            // the callback at once, and one that can never be canceled gives a task that never
            // completes.
            cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).SetResult(true), tsc);
            return tsc.Task;
        }
    }
}
