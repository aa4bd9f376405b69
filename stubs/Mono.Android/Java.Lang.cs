// Stand-in for Mono.Android's Java.Lang and Java.Lang.Reflect: peers found by handle (GetObject),
// the Threshold members bindings override, Enum, Throwable (a System.Exception, as in Mono.Android),
// Thread, Integer, String/ICharSequence, and reflection over a peer's class. The managed peer is the
// whole object here, so Class.GetMethod and GetDeclaredField look at the peer's managed type: a Java
// method `name` is the peer's public method `Name`, a field is the managed field of that name.
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    public partial class Object
    {
        protected virtual IntPtr ThresholdClass => JNIEnv.FindClass("java/lang/Object");

        protected virtual System.Type ThresholdType => typeof(Object);

        public Class Class => new Class(GetType());

        public static implicit operator Object(int value) => new Integer(value);

        /// <summary>As in Mono.Android: a string is passed where a Java object is asked for (format arguments).</summary>
        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            GetObject<T>(handle, transfer);

        /// <summary>
        /// The peer that the handle stands for; null for a zero handle. A handle with no live peer
        /// gets a new one through T's (IntPtr, JniHandleOwnership) constructor, or its Invoker's
        /// for an interface or abstract T.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            var peer = JNIEnv.PeerOf(handle);
            if (peer != null)
            {
                if (peer.Handle != handle)
                {
                    JNIEnv.TakeTarget(handle, transfer);
                }
                return peer as T ?? throw new InvalidCastException($"Unable to convert instance of type '{peer.GetType()}' to type '{typeof(T)}'.");
            }
            var type = typeof(T);
            if (type.IsInterface || type.IsAbstract)
            {
                type = type.Assembly.GetType(type.FullName + "Invoker", true);
            }
            return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
        }
    }

    public abstract partial class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class Throwable : System.Exception, IJavaObject
    {
        public Throwable(string message) : base(message)
        {
            Handle = JNIEnv.NewPeerHandle(this);
        }

        protected Throwable(IntPtr javaReference, JniHandleOwnership transfer)
        {
            SetHandle(javaReference, transfer);
        }

        public IntPtr Handle { get; private set; }

        protected virtual IntPtr ThresholdClass => JNIEnv.FindClass("java/lang/Throwable");

        protected virtual System.Type ThresholdType => typeof(Throwable);

        public void PrintStackTrace() => System.Console.Error.WriteLine(ToString());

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

    public partial class Thread : Object
    {
        [ThreadStatic]
        static Thread current;

        /// <summary>The Java view of the calling thread, one per managed thread.</summary>
        public static Thread CurrentThread() => current ??= new Thread();
    }

    public sealed partial class Integer : Object
    {
        readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public partial interface ICharSequence : IJavaObject
    {
    }

    public sealed partial class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override string ToString() => value;
    }

    public sealed partial class Class : Object
    {
        readonly System.Type type;

        internal Class(System.Type type)
        {
            this.type = type;
        }

        /// <summary>The public method `Name` (Java's `name`, first letter upper-cased) with as many parameters.</summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            var managedName = char.ToUpperInvariant(name[0]) + name.Substring(1);
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == managedName && m.GetParameters().Length == (parameterTypes?.Length ?? 0));
            return method != null ? new Reflect.Method(method) : throw new Throwable("java.lang.NoSuchMethodException: " + name);
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return field != null ? new Reflect.Field(field) : throw new Throwable("java.lang.NoSuchFieldException: " + name);
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed partial class Method : Java.Lang.Object
    {
        readonly MethodInfo method;

        internal Method(MethodInfo method)
        {
            this.method = method;
        }

        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args) =>
            method.Invoke(method.IsStatic ? null : receiver, args ?? Array.Empty<object>()) as Java.Lang.Object;
    }

    public sealed partial class Field : Java.Lang.Object
    {
        readonly FieldInfo field;

        internal Field(FieldInfo field)
        {
            this.field = field;
        }

        /// <summary>Must be set before a private field can be written, as in Java.</summary>
        public bool Accessible { get; set; }

        public void SetBoolean(Java.Lang.Object obj, bool z)
        {
            if (!field.IsPublic && !Accessible)
            {
                throw new Java.Lang.Throwable("java.lang.IllegalAccessException: " + field.Name);
            }
            field.SetValue(field.IsStatic ? null : obj, z);
        }
    }
}
