// Stand-in for Android's main looper: one UI thread, a queue of work that the host pumps.
// RunOnUiThread, Handler(Looper.MainLooper).Post and View.Post all put work on this queue;
// await on the UI thread comes back to it through UiSynchronizationContext.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public partial class Looper : Java.Lang.Object
    {
        readonly object sync = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(DateTime due, Action work)> delayed = new List<(DateTime, Action)>();

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>The thread that pumps the queue (the host's main thread).</summary>
        public Thread Thread { get; private set; }

        public bool IsCurrentThread => Thread.CurrentThread == Thread;

        /// <summary>Makes the calling thread the UI thread: it pumps the queue and awaits return to it.</summary>
        public void AttachCurrentThread()
        {
            Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
        }

        public void Enqueue(Action work, long delayMillis = 0)
        {
            lock (sync)
            {
                if (delayMillis > 0)
                {
                    delayed.Add((DateTime.UtcNow.AddMilliseconds(delayMillis), work));
                }
                else
                {
                    queue.Enqueue(work);
                }
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>Runs the work that is due now, including work that it queues; returns how many ran.</summary>
        public int RunPending()
        {
            int ran = 0;
            while (true)
            {
                Action next = null;
                lock (sync)
                {
                    var now = DateTime.UtcNow;
                    for (int i = 0; i < delayed.Count; i++)
                    {
                        if (delayed[i].due <= now)
                        {
                            queue.Enqueue(delayed[i].work);
                            delayed.RemoveAt(i--);
                        }
                    }
                    if (queue.Count == 0)
                    {
                        return ran;
                    }
                    next = queue.Dequeue();
                }
                next();
                ran++;
            }
        }

        /// <summary>Pumps the queue for the given time, sleeping while there is nothing to do.</summary>
        public void RunFor(int millis)
        {
            var end = DateTime.UtcNow.AddMilliseconds(millis);
            do
            {
                RunPending();
                lock (sync)
                {
                    var left = end - DateTime.UtcNow;
                    if (queue.Count == 0 && left > TimeSpan.Zero)
                    {
                        Monitor.Wait(sync, left < TimeSpan.FromMilliseconds(20) ? left : TimeSpan.FromMilliseconds(20));
                    }
                }
            }
            while (DateTime.UtcNow < end);
            RunPending();
        }
    }

    public class UiSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;

        public UiSynchronizationContext(Looper looper)
        {
            this.looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state) => looper.Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                looper.Enqueue(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    public partial class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper ?? Looper.MainLooper;
        }

        public bool Post(Action action)
        {
            looper.Enqueue(action);
            return true;
        }
    }
}
