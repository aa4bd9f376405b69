using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Runtime;
using Com.Obviren.Library;
using Xunit;

namespace SelneVio.Tests
{
    /// <summary>The exception-handler rules of Obviren.cs, seen as the Java methods they call.</summary>
    public class ObvirenTests : IDisposable
    {
        readonly List<string> calls = new List<string>();

        public ObvirenTests()
        {
            JNIEnv.JavaMethodCalled += Record;
        }

        public void Dispose()
        {
            JNIEnv.JavaMethodCalled -= Record;
            Obviren.DetachExceptionHandlers();
            Obviren.HandleTaskExceptions = false;
        }

        void Record(string className, string method, object[] args)
        {
            lock (calls)
            {
                calls.Add(method);
            }
        }

        static void RaiseUnhandled() => AndroidEnvironment.RaiseUnhandledException(new InvalidOperationException("unhandled"));

        /// <summary>Leaves a faulted task unobserved and lets the finalizer report it.</summary>
        static void LeaveFaultedTask()
        {
            StartFaultedTask();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void StartFaultedTask()
        {
            var task = Task.Run(() => throw new InvalidOperationException("task"));
            ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
        }

        [Fact]
        public void AttachingTwiceReportsAnUnhandledExceptionOnceAsUncaught()
        {
            Obviren.AttachExceptionHandlers();
            Obviren.AttachExceptionHandlers();

            RaiseUnhandled();

            Assert.Equal(new[] { "<init>", "onUncaughtException" }, calls);
        }

        [Fact]
        public void UnobservedTaskExceptionsAreLoggedOnlyWhileHandleTaskExceptionsIsOn()
        {
            Obviren.AttachExceptionHandlers();

            LeaveFaultedTask();
            Assert.Empty(calls);

            Obviren.HandleTaskExceptions = true;
            LeaveFaultedTask();
            Assert.Equal(new[] { "<init>", "logException" }, calls);
        }

        [Fact]
        public void DetachStopsAllReportsUntilAttachedAgain()
        {
            Obviren.HandleTaskExceptions = true;
            Obviren.AttachExceptionHandlers();
            Obviren.DetachExceptionHandlers();

            RaiseUnhandled();
            LeaveFaultedTask();
            Assert.Empty(calls);

            Obviren.AttachExceptionHandlers();
            RaiseUnhandled();
            Assert.Equal(new[] { "<init>", "onUncaughtException" }, calls);
        }
    }
}
