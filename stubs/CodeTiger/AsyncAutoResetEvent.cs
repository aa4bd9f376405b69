// Replacement for CodeTiger.Threading.AsyncAutoResetEvent: an auto-reset event that is awaited.
// Set releases one waiter, or stays signalled until the next wait takes the signal.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CodeTiger.Threading
{
    public class AsyncAutoResetEvent
    {
        readonly object sync = new object();
        readonly LinkedList<TaskCompletionSource<bool>> waiters = new LinkedList<TaskCompletionSource<bool>>();
        bool signalled;

        public AsyncAutoResetEvent(bool initialState)
        {
            signalled = initialState;
        }

        public void Set()
        {
            TaskCompletionSource<bool> waiter = null;
            lock (sync)
            {
                if (waiters.Count == 0)
                {
                    signalled = true;
                    return;
                }
                waiter = waiters.First.Value;
                waiters.RemoveFirst();
            }
            waiter.SetResult(true);
        }

        /// <summary>Gives true when the event was set within the time, false when the time ran out.</summary>
        public async Task<bool> WaitOneAsync(int millisecondsTimeout)
        {
            LinkedListNode<TaskCompletionSource<bool>> node;
            lock (sync)
            {
                if (signalled)
                {
                    signalled = false;
                    return true;
                }
                if (millisecondsTimeout == 0)
                {
                    return false;
                }
                node = waiters.AddLast(new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously));
            }
            var waiter = node.Value.Task;
            if (await Task.WhenAny(waiter, Task.Delay(millisecondsTimeout)).ConfigureAwait(false) == waiter)
            {
                return true;
            }
            lock (sync)
            {
                if (node.List != null)
                {
                    waiters.Remove(node);
                    return false;
                }
            }
            // Set took this waiter just as the time ran out: the signal is ours.
            return true;
        }
    }
}
