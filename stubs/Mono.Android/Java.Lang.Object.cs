// Stand-in for Mono.Android's Java.Lang.Object: a managed peer with a handle and no Java side.
using System;
using Android.Runtime;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public partial interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}

namespace Java.Lang
{
    public partial class Object : IJavaObject
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
