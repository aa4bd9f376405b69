// Short example of the Obviren binding: launches the SDK, attaches its exception handlers and
// reports errors. There is no Java side here; the Android stand-in prints each call as it reaches
// it (`java: class.method(arguments)`).
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Com.Obviren.Library;

namespace ObvirenExample
{
    static class Program
    {
        static void Main()
        {
            Obviren.Launch(new Application(), "example-app-token");

            Console.WriteLine("-- attaching the exception handlers twice (the second call adds nothing)");
            Obviren.AttachExceptionHandlers();
            Obviren.AttachExceptionHandlers();
            Obviren.HandleTaskExceptions = true;

            Obviren.Event("example_started");
            Obviren.Log("Hello from the example");

            Console.WriteLine("-- an unhandled exception reaches the Java boundary: reported once");
            RaiseUnhandled("Unhandled in the example");

            Console.WriteLine("-- a faulted task is never observed: reported when it is finalised");
            LeaveFaultedTask("Task failed in the example");
            CollectGarbage();

            Obviren.DetachExceptionHandlers();
            Console.WriteLine("-- after DetachExceptionHandlers nothing is reported");
            RaiseUnhandled("Unhandled after detach");
            LeaveFaultedTask("Task failed after detach");
            CollectGarbage();
            Console.WriteLine("-- done");
        }

        /// <summary>What the runtime does with an exception that a callback from Java lets escape.</summary>
        static void RaiseUnhandled(string message)
        {
            try
            {
                throw new InvalidOperationException(message);
            }
            catch (Exception e)
            {
                AndroidEnvironment.RaiseUnhandledException(e);
            }
        }

        /// <summary>Starts a task that throws and waits for it without looking at its exception.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void LeaveFaultedTask(string message)
        {
            var task = Task.Run(() => throw new InvalidOperationException(message));
            ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
        }

        /// <summary>The pool thread that ran the task may hold it a moment longer, so this collects a few times.</summary>
        static void CollectGarbage()
        {
            for (int i = 0; i < 5; i++)
            {
                Thread.Sleep(50);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
