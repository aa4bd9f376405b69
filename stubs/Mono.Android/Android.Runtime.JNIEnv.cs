// Stand-in for Mono.Android's JNIEnv and JValue: there is no Java VM, so every handle is a number
// from a table that maps it to what it stands for (a managed peer, a string, an array, a list or
// map copied "to Java", a class, a method or field id). Lookups never throw; Java methods return
// zero handles and default values, so bound getters give null. Each Java method that a bound class
// calls is printed as one line, `java: com/obviren/library/Obviren.logException(...)`, and raised
// through JavaMethodCalled with its arguments as managed values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
    /// <summary>One JNI argument; a plain value, so argument blocks can be stackalloc'ed.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] internal long j;
        [FieldOffset(0)] internal float f;
        [FieldOffset(0)] internal double d;
        [FieldOffset(0)] internal IntPtr l;
        public JValue(int value) : this() { j = value; }
        public JValue(long value) : this() { j = value; }
        public JValue(IntPtr value) : this() { l = value; }
        public JValue(IJavaObject value) : this() { l = value == null ? IntPtr.Zero : value.Handle; }
    }

    public static unsafe partial class JNIEnv
    {
        sealed class JavaClass
        {
            public string Name;
        }

        sealed class JavaMember
        {
            public string ClassName, Name, Signature;
        }

        static readonly object sync = new object();
        static readonly Dictionary<IntPtr, object> targets = new Dictionary<IntPtr, object>();
        static readonly Dictionary<string, IntPtr> classes = new Dictionary<string, IntPtr>();
        static readonly Dictionary<(IntPtr, string, string), IntPtr> members = new Dictionary<(IntPtr, string, string), IntPtr>();
        static long lastHandle = 0x1000;
        static int sweepAt = 4096;

        /// <summary>Raised for each Java method a bound class calls: class, method, arguments.</summary>
        public static event Action<string, string, object[]> JavaMethodCalled;

        static IntPtr Add(object target)
        {
            lock (sync)
            {
                var handle = new IntPtr(++lastHandle);
                targets[handle] = target;
                if (targets.Count > sweepAt)
                {
                    foreach (var dead in targets.Where(t => t.Value is WeakReference<IJavaObject> w && !w.TryGetTarget(out _)).Select(t => t.Key).ToList())
                    {
                        targets.Remove(dead);
                    }
                    sweepAt = Math.Max(4096, targets.Count * 2);
                }
                return handle;
            }
        }

        static object Target(IntPtr handle)
        {
            lock (sync)
            {
                if (!targets.TryGetValue(handle, out var target))
                {
                    return null;
                }
                return target is WeakReference<IJavaObject> weak ? (weak.TryGetTarget(out var peer) ? peer : null) : target;
            }
        }

        /// <summary>A fresh handle for a peer created on the managed side.</summary>
        internal static IntPtr NewPeerHandle(IJavaObject peer) => Add(new WeakReference<IJavaObject>(peer));

        /// <summary>Makes the handle stand for the peer (the peer's own handle).</summary>
        internal static void RegisterPeer(IntPtr handle, IJavaObject peer)
        {
            if (handle != IntPtr.Zero)
            {
                lock (sync)
                {
                    targets[handle] = new WeakReference<IJavaObject>(peer);
                }
            }
        }

        internal static void ReleasePeer(IntPtr handle)
        {
            lock (sync)
            {
                targets.Remove(handle);
            }
        }

        /// <summary>The live peer that the handle stands for, if any.</summary>
        internal static IJavaObject PeerOf(IntPtr handle) => Target(handle) as IJavaObject;

        static string ClassNameOf(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                var register = type.GetCustomAttribute<RegisterAttribute>(false);
                if (register != null)
                {
                    return register.Name;
                }
            }
            return "java/lang/Object";
        }

        public static IntPtr FindClass(string classname)
        {
            lock (sync)
            {
                if (!classes.TryGetValue(classname, out var handle))
                {
                    handle = Add(new JavaClass { Name = classname });
                    classes[classname] = handle;
                }
                return handle;
            }
        }

        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle == IntPtr.Zero)
            {
                cachedJniClassHandle = FindClass(classname);
            }
            return cachedJniClassHandle;
        }

        static IntPtr MemberId(IntPtr jclass, string name, string signature)
        {
            lock (sync)
            {
                if (!members.TryGetValue((jclass, name, signature), out var id))
                {
                    var className = (Target(jclass) as JavaClass)?.Name ?? "java/lang/Object";
                    id = Add(new JavaMember { ClassName = className, Name = name, Signature = signature });
                    members[(jclass, name, signature)] = id;
                }
                return id;
            }
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => MemberId(kls, name, signature);
        public static IntPtr GetStaticMethodID(IntPtr jclass, string name, string signature) => MemberId(jclass, name, signature);
        public static IntPtr GetFieldID(IntPtr jclass, string name, string signature) => MemberId(jclass, name, signature);
        public static IntPtr GetStaticFieldID(IntPtr jclass, string name, string signature) => MemberId(jclass, name, signature);

        /// <summary>
        /// The class comes from the nearest Register attribute on the peer's type, or is
        /// java/lang/String for strings and java/lang/Object otherwise, not from a Java runtime
        /// class.
        /// </summary>
        public static IntPtr GetObjectClass(IntPtr jobject) => FindClass(GetClassNameFromInstance(jobject));

        public static string GetClassNameFromInstance(IntPtr jobject)
        {
            var target = Target(jobject);
            return target is IJavaObject peer ? ClassNameOf(peer.GetType()) : target is string ? "java/lang/String" : "java/lang/Object";
        }

        /// <summary>
        /// Always true, whatever the object and class, where JNI's IsInstanceOf checks the object's
        /// class.
        /// </summary>
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => true;

        /// <summary>
        /// Returns the same handle rather than a distinct global reference, and DeleteGlobalRef
        /// does nothing, so a handle lives only as long as its table entry.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;

        public static void DeleteGlobalRef(IntPtr jobject)
        {
        }

        /// <summary>Frees a local reference; a peer's own handle and class/member ids stay.</summary>
        public static void DeleteLocalRef(IntPtr jobject)
        {
            lock (sync)
            {
                if (targets.TryGetValue(jobject, out var target) && !(target is JavaClass) && !(target is JavaMember)
                    && !(target is WeakReference<IJavaObject> weak && weak.TryGetTarget(out var peer) && peer.Handle == jobject))
                {
                    targets.Remove(jobject);
                }
            }
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value) =>
            value == null || value.Handle == IntPtr.Zero ? IntPtr.Zero : Add(new WeakReference<IJavaObject>(value));

        /// <summary>A local reference to a copy of a managed list or map, as Java gets it.</summary>
        internal static IntPtr ToLocalJniHandle(object copy) => copy == null ? IntPtr.Zero : Add(copy);

        internal static object TakeTarget(IntPtr handle, JniHandleOwnership transfer)
        {
            var target = Target(handle);
            if (transfer == JniHandleOwnership.TransferLocalRef)
            {
                DeleteLocalRef(handle);
            }
            return target;
        }

        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : Add(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer) => TakeTarget(value, transfer) as string;

        public static IntPtr NewArray(byte[] array) => array == null ? IntPtr.Zero : Add(array.Clone());

        public static void CopyArray(IntPtr src, byte[] dest)
        {
            if (Target(src) is byte[] array)
            {
                Array.Copy(array, dest, Math.Min(array.Length, dest.Length));
            }
        }

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (!(TakeTarget(array_ptr, transfer) is Array source))
            {
                return null;
            }
            var result = Array.CreateInstance(element_type, source.Length);
            Array.Copy(source, result, source.Length);
            return result;
        }

        /// <summary>
        /// Field reads give a zero handle and SetField does nothing: unlike JNI, no field holds a
        /// value.
        /// </summary>
        public static IntPtr GetObjectField(IntPtr jobject, IntPtr jfieldID) => IntPtr.Zero;

        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) => IntPtr.Zero;

        public static void SetField(IntPtr jobject, IntPtr jfieldID, IntPtr val)
        {
        }

        // A new Java instance: a fresh handle that the peer takes in its constructor or SetHandle.
        public static IntPtr StartCreateInstance(string jniClassName, string signature) => StartCreateInstance(jniClassName, signature, null);

        public static IntPtr StartCreateInstance(string jniClassName, string signature, JValue* constructorParameters)
        {
            Called(jniClassName, "<init>", signature, constructorParameters);
            // Unlike JNI, no Java object is allocated: the constructor is only reported, and the
            // handle stands for null until RegisterPeer puts a peer under it.
            return Add(null);
        }

        public static IntPtr StartCreateInstance(Type type, string signature) => StartCreateInstance(ClassNameOf(type), signature, null);

        public static IntPtr StartCreateInstance(Type type, string signature, JValue* constructorParameters) =>
            StartCreateInstance(ClassNameOf(type), signature, constructorParameters);

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId) => StartCreateInstance(jclass, constructorId, null);

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
        {
            Called(constructorId, constructorParameters);
            return Add(null);
        }

        /// <summary>
        /// Does nothing, because StartCreateInstance already reported the constructor, whereas JNI
        /// runs the constructor in this step.
        /// </summary>
        public static void FinishCreateInstance(IntPtr instance, string signature)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, string signature, JValue* constructorParameters)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
        {
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => Called(jmethod, null);
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Called(jmethod, parms);

        public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod) => Called(jmethod, null);
        public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => Called(jmethod, parms);
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Called(jmethod, parms);

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => CallObjectMethod(jobject, jmethod, null);

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            Called(jmethod, parms);
            return IntPtr.Zero;
        }

        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod) => CallObjectMethod(jclass, jmethod, null);
        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => CallObjectMethod(jclass, jmethod, parms);

        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => CallObjectMethod(jobject, jmethod, null);
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => CallObjectMethod(jobject, jmethod, parms);

        public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod) => CallStaticBooleanMethod(jclass, jmethod, null);

        public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            Called(jmethod, parms);
            return false;
        }

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod)
        {
            Called(jmethod, null);
            return 0;
        }

        static void Called(IntPtr jmethod, JValue* parms)
        {
            var member = Target(jmethod) as JavaMember;
            Called(member?.ClassName ?? "?", member?.Name ?? "?", member?.Signature ?? "()V", parms);
        }

        static void Called(string className, string method, string signature, JValue* parms)
        {
            var types = ParameterTypes(signature);
            var args = new object[parms == null ? 0 : types.Count];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = types[i] switch
                {
                    'Z' => parms[i].j != 0,
                    'B' => (sbyte)parms[i].j,
                    'C' => (char)parms[i].j,
                    'S' => (short)parms[i].j,
                    'I' => (int)parms[i].j,
                    'J' => parms[i].j,
                    'F' => parms[i].f,
                    'D' => parms[i].d,
                    _ => Target(parms[i].l),
                };
            }
            Console.WriteLine($"java: {className}.{method}({string.Join(", ", args.Select(Show))})");
            JavaMethodCalled?.Invoke(className, method, args);
        }

        /// <summary>One letter per parameter of a JNI signature; 'L' for objects and arrays.</summary>
        static List<char> ParameterTypes(string signature)
        {
            var types = new List<char>();
            for (int i = signature.IndexOf('(') + 1; i > 0 && i < signature.Length && signature[i] != ')'; i++)
            {
                bool array = false;
                for (; signature[i] == '['; i++)
                {
                    array = true;
                }
                if (signature[i] == 'L')
                {
                    i = signature.IndexOf(';', i);
                }
                types.Add(array ? 'L' : signature[i]);
            }
            return types;
        }

        static string Show(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case string text:
                    text = text.Replace("\r", "\\r").Replace("\n", "\\n");
                    return "\"" + (text.Length > 100 ? text.Substring(0, 100) + "..." : text) + "\"";
                case global::Java.Lang.String or global::Java.Lang.Integer:
                    return value.ToString();
                case IDictionary map:
                    return "{" + string.Join(", ", map.Keys.Cast<object>().Select(k => k + "=" + Show(map[k]))) + "}";
                case Array array:
                    return value.GetType().GetElementType().Name + "[" + array.Length + "]";
                case IEnumerable list:
                    return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
                case IJavaObject:
                    return value.GetType().Name;
                default:
                    return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
