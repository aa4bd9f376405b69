// Stand-in for Mono.Android's Android.Runtime helpers that bindings and apps call: the Register and
// GeneratedEnum attributes, JNINativeWrapper, JavaList/JavaDictionary (a managed list or map handed
// to Java is copied, as Java gets its own ArrayList/HashMap), AndroidEnvironment's unhandled
// exception event, ResourceIdManager and JavaCast.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class JNINativeWrapper
    {
        /// <summary>Java never calls back here, so the delegate needs no exception wrapper.</summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public partial class JavaList<T> : Java.Lang.Object
    {
        /// <summary>The list that the handle stands for (live, not a copy), or null.</summary>
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
            JNIEnv.TakeTarget(handle, transfer) as IList<T>;

        public static IntPtr ToLocalJniHandle(IList<T> items) => JNIEnv.ToLocalJniHandle(items == null ? null : new List<T>(items));
    }

    public partial class JavaDictionary<K, V> : Java.Lang.Object
    {
        public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary) =>
            JNIEnv.ToLocalJniHandle(dictionary == null ? null : new Dictionary<K, V>(dictionary));
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public static partial class AndroidEnvironment
    {
        /// <summary>Raised for a managed exception that reaches the Java boundary unhandled.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>What the runtime does when a managed exception is about to cross into Java.</summary>
        public static void RaiseUnhandledException(Exception exception) =>
            UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(exception));
    }

    public static partial class ResourceIdManager
    {
        /// <summary>
        /// Android renumbers library resource ids into the app's at start; here the app and its
        /// resources are one assembly, so the ids are already the app's and nothing changes.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }

    public static partial class Extensions
    {
        /// <summary>The same peer seen as T; there is no Java object besides it to rewrap.</summary>
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject =>
            instance == null ? null : instance as T ?? throw new InvalidCastException($"Unable to convert instance of type '{instance.GetType()}' to type '{typeof(T)}'.");
    }
}
