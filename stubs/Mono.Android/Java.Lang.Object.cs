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
            Handle = JNIEnv.NewPeerHandle(this);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle { get; private set; }

        /// <summary>
        /// The transfer value is ignored; Mono.Android uses it to release the reference it was
        /// handed.
        /// </summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
            JNIEnv.RegisterPeer(value, this);
        }

        public void Dispose()
        {
            Dispose(true);
            JNIEnv.ReleasePeer(Handle);
            Handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
