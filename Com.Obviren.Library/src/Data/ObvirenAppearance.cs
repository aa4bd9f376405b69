/*
 * Exposes an existing Java object of class com/obviren/library/data/ObvirenAppearance to C# as a
 * managed proxy whose properties read and write that object's fields directly through JNI. Each
 * property resolves a JNI field ID against class_ref on first use and keeps it in its own static
 * field. After that, the getter fetches the field and wraps the returned local reference, while
 * the setter builds a local reference from the managed value, stores it and deletes it. The cached
 * IDs and class_ref are shared by all instances, but the values live only in the Java object
 * behind each wrapper's Handle.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace Com.Obviren.Library.Data
{
    /// <summary>
    /// DoNotGenerateAcw = true tells the Android build not to emit a Java callable wrapper for this
    /// type, because the Java class named here already exists in the bound library. class_ref looks
    /// up the same class path again, so the two strings must stay identical.
    /// </summary>
    [Register("com/obviren/library/data/ObvirenAppearance", DoNotGenerateAcw = true)]
    public class ObvirenAppearance : Java.Lang.Object
    {
        /// <summary>
        /// Cached JNI field ID for the Java field behind the property below. It stays IntPtr.Zero
        /// until the getter or setter first runs, and both accessors share it, so whichever runs
        /// first does the lookup. Field IDs stay valid while the class is loaded, so the cache is
        /// never cleared.
        /// </summary>
        static IntPtr FeedbackActionBarButtonBackgroundClickedColor_jfieldId;
        /// <summary>
        /// The Register name ties the property to the Java field of the same name. The string
        /// passed to GetFieldID must match the Java declaration exactly, including case, or the
        /// lookup raises a Java NoSuchFieldError when the property is first touched.
        /// </summary>
        [Register("FeedbackActionBarButtonBackgroundClickedColor")]
        public Integer FeedbackActionBarButtonBackgroundClickedColor
        {
            get
            {
                // The signature "Ljava/lang/Integer;" means the Java field is a boxed Integer
                // rather than a primitive int. It can therefore hold null and is read with
                // GetObjectField rather than an int accessor.
                if (FeedbackActionBarButtonBackgroundClickedColor_jfieldId == IntPtr.Zero)
                    FeedbackActionBarButtonBackgroundClickedColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackActionBarButtonBackgroundClickedColor", "Ljava/lang/Integer;");
                // GetObjectField returns a new local reference, and TransferLocalRef hands it to
                // GetObject, which takes ownership and releases it; that is why no DeleteLocalRef
                // follows here. When the Java field is null the handle is IntPtr.Zero and the
                // property returns null.
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackActionBarButtonBackgroundClickedColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            // The setter repeats the lazy lookup because a set may be the first access to this
            // field, on any instance.
            set
            {
                if (FeedbackActionBarButtonBackgroundClickedColor_jfieldId == IntPtr.Zero)
                    FeedbackActionBarButtonBackgroundClickedColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackActionBarButtonBackgroundClickedColor", "Ljava/lang/Integer;");
                // ToLocalJniHandle produces a fresh local reference to the Java peer of value. A
                // null value yields IntPtr.Zero, so assigning null stores a Java null in the
                // field.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    // After SetField the Java object keeps its own reference to the Integer, so
                    // the local reference is no longer needed once this returns.
                    JNIEnv.SetField(Handle, FeedbackActionBarButtonBackgroundClickedColor_jfieldId, native_value);
                }
                finally
                {
                    // Deleting in finally keeps local references from piling up in the JNI local
                    // reference table when the property is set many times within one native frame.
                    // It also runs if SetField throws.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Each property has its own ID cache because IDs differ per field, so a new property needs
        /// its own static field. Example: the first read of FeedbackActionBarColor finds this at
        /// IntPtr.Zero, calls GetFieldID once and stores the result; later reads on any instance go
        /// straight to GetObjectField.
        /// </summary>
        static IntPtr FeedbackActionBarColor_jfieldId;
        [Register("FeedbackActionBarColor")]
        public Integer FeedbackActionBarColor
        {
            get
            {
                if (FeedbackActionBarColor_jfieldId == IntPtr.Zero)
                    FeedbackActionBarColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackActionBarColor", "Ljava/lang/Integer;");
                // Nothing is cached on the managed side. Each read crosses JNI and reflects the
                // field's current value, so a change made by Java code shows on the next get.
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackActionBarColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackActionBarColor_jfieldId == IntPtr.Zero)
                    FeedbackActionBarColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackActionBarColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackActionBarColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// All accessors act on Handle, the Java object behind this wrapper, so they only make
        /// sense while the wrapper still holds that object, that is, before it is disposed.
        /// </summary>
        static IntPtr FeedbackBackgroundColor_jfieldId;
        [Register("FeedbackBackgroundColor")]
        public Integer FeedbackBackgroundColor
        {
            get
            {
                if (FeedbackBackgroundColor_jfieldId == IntPtr.Zero)
                    FeedbackBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackBackgroundColor", "Ljava/lang/Integer;");
                // The result is a Java.Lang.Integer wrapper, not a C# int. Callers that need the
                // number must check for null and then call IntValue().
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackBackgroundColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackBackgroundColor_jfieldId == IntPtr.Zero)
                    FeedbackBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackBackgroundColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackBackgroundColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Two threads touching this property for the first time may both see IntPtr.Zero and both
        /// call GetFieldID. Both get the same ID, so the second store writes an identical value.
        /// </summary>
        static IntPtr FeedbackBottomDelimiterColor_jfieldId;
        [Register("FeedbackBottomDelimiterColor")]
        public Integer FeedbackBottomDelimiterColor
        {
            get
            {
                if (FeedbackBottomDelimiterColor_jfieldId == IntPtr.Zero)
                    FeedbackBottomDelimiterColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackBottomDelimiterColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackBottomDelimiterColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackBottomDelimiterColor_jfieldId == IntPtr.Zero)
                    FeedbackBottomDelimiterColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackBottomDelimiterColor", "Ljava/lang/Integer;");
                // Example: assigning new Java.Lang.Integer(255) passes its Java peer as a local
                // reference and the Java field then refers to that Integer. Reading the property
                // back yields an Integer whose IntValue() is 255.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackBottomDelimiterColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Lookups go through class_ref, so the ID is resolved on this Java class and works on any
        /// instance of it, including instances of Java subclasses.
        /// </summary>
        static IntPtr FeedbackDateTextColor_jfieldId;
        [Register("FeedbackDateTextColor")]
        public Integer FeedbackDateTextColor
        {
            get
            {
                if (FeedbackDateTextColor_jfieldId == IntPtr.Zero)
                    FeedbackDateTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackDateTextColor", "Ljava/lang/Integer;");
                // Each get makes one JNI call and produces one wrapper, so when the value is used
                // repeatedly in a loop, keep it in a local.
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackDateTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackDateTextColor_jfieldId == IntPtr.Zero)
                    FeedbackDateTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackDateTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackDateTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Field names are passed to JNI verbatim. Renaming the C# property alone keeps working,
        /// but the Register name and the GetFieldID string must keep following the Java field name.
        /// </summary>
        static IntPtr FeedbackEmailBackgroundColor_jfieldId;
        [Register("FeedbackEmailBackgroundColor")]
        public Integer FeedbackEmailBackgroundColor
        {
            get
            {
                if (FeedbackEmailBackgroundColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailBackgroundColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackEmailBackgroundColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackEmailBackgroundColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailBackgroundColor", "Ljava/lang/Integer;");
                // The assigned value replaces whatever the Java object held before. There is no
                // validation on the managed side: any Integer, or null, is stored as given.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackEmailBackgroundColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// FeedbackEmailContinueActiveColor, FeedbackEmailContinueClickedColor and
        /// FeedbackEmailContinueNotActiveColor are three separate Java fields. Nothing in this
        /// class relates their values or derives one from another.
        /// </summary>
        static IntPtr FeedbackEmailContinueActiveColor_jfieldId;
        [Register("FeedbackEmailContinueActiveColor")]
        public Integer FeedbackEmailContinueActiveColor
        {
            get
            {
                if (FeedbackEmailContinueActiveColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailContinueActiveColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailContinueActiveColor", "Ljava/lang/Integer;");
                // Because the ID is resolved lazily here, a misnamed or missing field surfaces
                // only on the first access to this property, not when the object is constructed.
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackEmailContinueActiveColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackEmailContinueActiveColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailContinueActiveColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailContinueActiveColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackEmailContinueActiveColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Setting before ever reading is supported: the setter resolves this ID itself, and a
        /// later get reuses it.
        /// </summary>
        static IntPtr FeedbackEmailContinueClickedColor_jfieldId;
        [Register("FeedbackEmailContinueClickedColor")]
        public Integer FeedbackEmailContinueClickedColor
        {
            get
            {
                if (FeedbackEmailContinueClickedColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailContinueClickedColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailContinueClickedColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackEmailContinueClickedColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackEmailContinueClickedColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailContinueClickedColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailContinueClickedColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackEmailContinueClickedColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The Java field must stay a java.lang.Integer. If it became a primitive int, this
        /// signature would no longer match and the lookup would fail.
        /// </summary>
        static IntPtr FeedbackEmailContinueNotActiveColor_jfieldId;
        [Register("FeedbackEmailContinueNotActiveColor")]
        public Integer FeedbackEmailContinueNotActiveColor
        {
            get
            {
                if (FeedbackEmailContinueNotActiveColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailContinueNotActiveColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailContinueNotActiveColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackEmailContinueNotActiveColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackEmailContinueNotActiveColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailContinueNotActiveColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailContinueNotActiveColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackEmailContinueNotActiveColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// This cache is static, so every ObvirenAppearance wrapper in the process reuses the same
        /// ID; the field value itself is per Java object.
        /// </summary>
        static IntPtr FeedbackEmailSkipBackgroundClickedColor_jfieldId;
        [Register("FeedbackEmailSkipBackgroundClickedColor")]
        public Integer FeedbackEmailSkipBackgroundClickedColor
        {
            get
            {
                if (FeedbackEmailSkipBackgroundClickedColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailSkipBackgroundClickedColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailSkipBackgroundClickedColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackEmailSkipBackgroundClickedColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackEmailSkipBackgroundClickedColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailSkipBackgroundClickedColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailSkipBackgroundClickedColor", "Ljava/lang/Integer;");
                // The order matters: the handle is created before try, so if ToLocalJniHandle
                // throws there is nothing to delete, and once it succeeds finally always releases
                // it.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackEmailSkipBackgroundClickedColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr FeedbackEmailSkipTextColor_jfieldId;
        [Register("FeedbackEmailSkipTextColor")]
        public Integer FeedbackEmailSkipTextColor
        {
            get
            {
                if (FeedbackEmailSkipTextColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailSkipTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailSkipTextColor", "Ljava/lang/Integer;");
                // GetObject already releases the reference it was given through TransferLocalRef.
                // Adding a DeleteLocalRef to this getter would release the same reference twice.
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackEmailSkipTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackEmailSkipTextColor_jfieldId == IntPtr.Zero)
                    FeedbackEmailSkipTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackEmailSkipTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackEmailSkipTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The getter applies no fallback when the field is null; any default for an empty value
        /// has to come from the caller or the Java side.
        /// </summary>
        static IntPtr FeedbackErrorTextColor_jfieldId;
        [Register("FeedbackErrorTextColor")]
        public Integer FeedbackErrorTextColor
        {
            get
            {
                if (FeedbackErrorTextColor_jfieldId == IntPtr.Zero)
                    FeedbackErrorTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackErrorTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackErrorTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackErrorTextColor_jfieldId == IntPtr.Zero)
                    FeedbackErrorTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackErrorTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackErrorTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// FeedbackIncomingBubbleColor and FeedbackIncomingTextColor are read and written
        /// independently; setting one leaves the other as it was.
        /// </summary>
        static IntPtr FeedbackIncomingBubbleColor_jfieldId;
        [Register("FeedbackIncomingBubbleColor")]
        public Integer FeedbackIncomingBubbleColor
        {
            get
            {
                if (FeedbackIncomingBubbleColor_jfieldId == IntPtr.Zero)
                    FeedbackIncomingBubbleColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackIncomingBubbleColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackIncomingBubbleColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackIncomingBubbleColor_jfieldId == IntPtr.Zero)
                    FeedbackIncomingBubbleColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackIncomingBubbleColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackIncomingBubbleColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr FeedbackIncomingTextColor_jfieldId;
        [Register("FeedbackIncomingTextColor")]
        public Integer FeedbackIncomingTextColor
        {
            get
            {
                if (FeedbackIncomingTextColor_jfieldId == IntPtr.Zero)
                    FeedbackIncomingTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackIncomingTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackIncomingTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackIncomingTextColor_jfieldId == IntPtr.Zero)
                    FeedbackIncomingTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackIncomingTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackIncomingTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Neither accessor takes a lock. Concurrent writes to this field from different threads
        /// are applied in whatever order their SetField calls run, and the last one wins.
        /// </summary>
        static IntPtr FeedbackInputTextColor_jfieldId;
        [Register("FeedbackInputTextColor")]
        public Integer FeedbackInputTextColor
        {
            get
            {
                if (FeedbackInputTextColor_jfieldId == IntPtr.Zero)
                    FeedbackInputTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackInputTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackInputTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackInputTextColor_jfieldId == IntPtr.Zero)
                    FeedbackInputTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackInputTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackInputTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Writing the field directly runs no Java code, so this setter notifies nothing on the
        /// Java side of the change.
        /// </summary>
        static IntPtr FeedbackInputTextHintColor_jfieldId;
        [Register("FeedbackInputTextHintColor")]
        public Integer FeedbackInputTextHintColor
        {
            get
            {
                if (FeedbackInputTextHintColor_jfieldId == IntPtr.Zero)
                    FeedbackInputTextHintColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackInputTextHintColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackInputTextHintColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackInputTextHintColor_jfieldId == IntPtr.Zero)
                    FeedbackInputTextHintColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackInputTextHintColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackInputTextHintColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Like every lookup here, this uses the exact string below. A typo compiles but fails at
        /// runtime on first access.
        /// </summary>
        static IntPtr FeedbackLoadingBarBackgroundColor_jfieldId;
        [Register("FeedbackLoadingBarBackgroundColor")]
        public Integer FeedbackLoadingBarBackgroundColor
        {
            get
            {
                if (FeedbackLoadingBarBackgroundColor_jfieldId == IntPtr.Zero)
                    FeedbackLoadingBarBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackLoadingBarBackgroundColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackLoadingBarBackgroundColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackLoadingBarBackgroundColor_jfieldId == IntPtr.Zero)
                    FeedbackLoadingBarBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackLoadingBarBackgroundColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackLoadingBarBackgroundColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr FeedbackLoadingTextColor_jfieldId;
        [Register("FeedbackLoadingTextColor")]
        public Integer FeedbackLoadingTextColor
        {
            get
            {
                if (FeedbackLoadingTextColor_jfieldId == IntPtr.Zero)
                    FeedbackLoadingTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackLoadingTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackLoadingTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackLoadingTextColor_jfieldId == IntPtr.Zero)
                    FeedbackLoadingTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackLoadingTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackLoadingTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr FeedbackOutgoingBubbleColor_jfieldId;
        [Register("FeedbackOutgoingBubbleColor")]
        public Integer FeedbackOutgoingBubbleColor
        {
            get
            {
                if (FeedbackOutgoingBubbleColor_jfieldId == IntPtr.Zero)
                    FeedbackOutgoingBubbleColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackOutgoingBubbleColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackOutgoingBubbleColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackOutgoingBubbleColor_jfieldId == IntPtr.Zero)
                    FeedbackOutgoingBubbleColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackOutgoingBubbleColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackOutgoingBubbleColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr FeedbackOutgoingTextColor_jfieldId;
        [Register("FeedbackOutgoingTextColor")]
        public Integer FeedbackOutgoingTextColor
        {
            get
            {
                if (FeedbackOutgoingTextColor_jfieldId == IntPtr.Zero)
                    FeedbackOutgoingTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackOutgoingTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackOutgoingTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackOutgoingTextColor_jfieldId == IntPtr.Zero)
                    FeedbackOutgoingTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackOutgoingTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackOutgoingTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The object returned by a get is separate from later field contents: reassigning the Java
        /// field afterwards does not change an Integer already obtained, since java.lang.Integer is
        /// immutable.
        /// </summary>
        static IntPtr FeedbackTitleTextColor_jfieldId;
        [Register("FeedbackTitleTextColor")]
        public Integer FeedbackTitleTextColor
        {
            get
            {
                if (FeedbackTitleTextColor_jfieldId == IntPtr.Zero)
                    FeedbackTitleTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackTitleTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackTitleTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackTitleTextColor_jfieldId == IntPtr.Zero)
                    FeedbackTitleTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackTitleTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackTitleTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr FeedbackVersionChangedBackgroundColor_jfieldId;
        [Register("FeedbackVersionChangedBackgroundColor")]
        public Integer FeedbackVersionChangedBackgroundColor
        {
            get
            {
                if (FeedbackVersionChangedBackgroundColor_jfieldId == IntPtr.Zero)
                    FeedbackVersionChangedBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackVersionChangedBackgroundColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackVersionChangedBackgroundColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackVersionChangedBackgroundColor_jfieldId == IntPtr.Zero)
                    FeedbackVersionChangedBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackVersionChangedBackgroundColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackVersionChangedBackgroundColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr FeedbackVersionChangedTextColor_jfieldId;
        [Register("FeedbackVersionChangedTextColor")]
        public Integer FeedbackVersionChangedTextColor
        {
            get
            {
                if (FeedbackVersionChangedTextColor_jfieldId == IntPtr.Zero)
                    FeedbackVersionChangedTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackVersionChangedTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, FeedbackVersionChangedTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (FeedbackVersionChangedTextColor_jfieldId == IntPtr.Zero)
                    FeedbackVersionChangedTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "FeedbackVersionChangedTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, FeedbackVersionChangedTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Cached field ID for NotificationTitle. This is a java.lang.String field, so its
        /// accessors convert text instead of wrapping an Integer.
        /// </summary>
        static IntPtr NotificationTitle_jfieldId;
        [Register("NotificationTitle")]
        public string NotificationTitle
        {
            get
            {
                // The signature "Ljava/lang/String;" must stay in step with the property type; the
                // Integer signature used by the other properties would not match this field.
                if (NotificationTitle_jfieldId == IntPtr.Zero)
                    NotificationTitle_jfieldId = JNIEnv.GetFieldID(class_ref, "NotificationTitle", "Ljava/lang/String;");
                // GetString takes the local reference through TransferLocalRef, copies the Java
                // characters into a new .NET string and releases the reference. A null Java field
                // comes back as a null string.
                return JNIEnv.GetString(JNIEnv.GetObjectField(Handle, NotificationTitle_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (NotificationTitle_jfieldId == IntPtr.Zero)
                    NotificationTitle_jfieldId = JNIEnv.GetFieldID(class_ref, "NotificationTitle", "Ljava/lang/String;");
                // NewString creates a new Java String holding a copy of value and returns it as a
                // local reference; null gives IntPtr.Zero. Because both sides hold copies, the
                // Java field and the .NET string are independent from here on.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetField(Handle, NotificationTitle_jfieldId, native_value);
                }
                finally
                {
                    // The Java field now references the new string, so deleting the local
                    // reference frees only the table slot, not the string.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// NotificationTitleResId is an Integer field separate from NotificationTitle. Nothing in
        /// this class keeps the two in step or chooses between them.
        /// </summary>
        static IntPtr NotificationTitleResId_jfieldId;
        [Register("NotificationTitleResId")]
        public Integer NotificationTitleResId
        {
            get
            {
                if (NotificationTitleResId_jfieldId == IntPtr.Zero)
                    NotificationTitleResId_jfieldId = JNIEnv.GetFieldID(class_ref, "NotificationTitleResId", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, NotificationTitleResId_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (NotificationTitleResId_jfieldId == IntPtr.Zero)
                    NotificationTitleResId_jfieldId = JNIEnv.GetFieldID(class_ref, "NotificationTitleResId", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, NotificationTitleResId_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// The Report properties use the same cached-ID pattern as the Feedback ones. Each field is
        /// independent, and accessing one never touches another.
        /// </summary>
        static IntPtr ReportActionBarButtonBackgroundClickedColor_jfieldId;
        [Register("ReportActionBarButtonBackgroundClickedColor")]
        public Integer ReportActionBarButtonBackgroundClickedColor
        {
            get
            {
                if (ReportActionBarButtonBackgroundClickedColor_jfieldId == IntPtr.Zero)
                    ReportActionBarButtonBackgroundClickedColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportActionBarButtonBackgroundClickedColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportActionBarButtonBackgroundClickedColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportActionBarButtonBackgroundClickedColor_jfieldId == IntPtr.Zero)
                    ReportActionBarButtonBackgroundClickedColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportActionBarButtonBackgroundClickedColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportActionBarButtonBackgroundClickedColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr ReportActionBarColor_jfieldId;
        [Register("ReportActionBarColor")]
        public Integer ReportActionBarColor
        {
            get
            {
                if (ReportActionBarColor_jfieldId == IntPtr.Zero)
                    ReportActionBarColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportActionBarColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportActionBarColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportActionBarColor_jfieldId == IntPtr.Zero)
                    ReportActionBarColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportActionBarColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportActionBarColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// ReportActionBarTextColor is stored as an Integer like the fields around it; only its
        /// field name distinguishes it from ReportActionBarColor.
        /// </summary>
        static IntPtr ReportActionBarTextColor_jfieldId;
        [Register("ReportActionBarTextColor")]
        public Integer ReportActionBarTextColor
        {
            get
            {
                if (ReportActionBarTextColor_jfieldId == IntPtr.Zero)
                    ReportActionBarTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportActionBarTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportActionBarTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportActionBarTextColor_jfieldId == IntPtr.Zero)
                    ReportActionBarTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportActionBarTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportActionBarTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr ReportBackgroundColor_jfieldId;
        [Register("ReportBackgroundColor")]
        public Integer ReportBackgroundColor
        {
            get
            {
                if (ReportBackgroundColor_jfieldId == IntPtr.Zero)
                    ReportBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportBackgroundColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportBackgroundColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportBackgroundColor_jfieldId == IntPtr.Zero)
                    ReportBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportBackgroundColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportBackgroundColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr ReportEditTextBackgroundColor_jfieldId;
        [Register("ReportEditTextBackgroundColor")]
        public Integer ReportEditTextBackgroundColor
        {
            get
            {
                if (ReportEditTextBackgroundColor_jfieldId == IntPtr.Zero)
                    ReportEditTextBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportEditTextBackgroundColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportEditTextBackgroundColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportEditTextBackgroundColor_jfieldId == IntPtr.Zero)
                    ReportEditTextBackgroundColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportEditTextBackgroundColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportEditTextBackgroundColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr ReportHintColor_jfieldId;
        [Register("ReportHintColor")]
        public Integer ReportHintColor
        {
            get
            {
                if (ReportHintColor_jfieldId == IntPtr.Zero)
                    ReportHintColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportHintColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportHintColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportHintColor_jfieldId == IntPtr.Zero)
                    ReportHintColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportHintColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportHintColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Only an active value is held for the severity label; none of the other Report properties
        /// in this class covers another state of it.
        /// </summary>
        static IntPtr ReportSeverityLabelActiveColor_jfieldId;
        [Register("ReportSeverityLabelActiveColor")]
        public Integer ReportSeverityLabelActiveColor
        {
            get
            {
                if (ReportSeverityLabelActiveColor_jfieldId == IntPtr.Zero)
                    ReportSeverityLabelActiveColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportSeverityLabelActiveColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportSeverityLabelActiveColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportSeverityLabelActiveColor_jfieldId == IntPtr.Zero)
                    ReportSeverityLabelActiveColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportSeverityLabelActiveColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportSeverityLabelActiveColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static IntPtr ReportTextColor_jfieldId;
        [Register("ReportTextColor")]
        public Integer ReportTextColor
        {
            get
            {
                if (ReportTextColor_jfieldId == IntPtr.Zero)
                    ReportTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportTextColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportTextColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportTextColor_jfieldId == IntPtr.Zero)
                    ReportTextColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportTextColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportTextColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// This is the last field-backed property. A new one needs the same parts: its own static
        /// ID, matching Register and GetFieldID names, the right JNI signature, and a finally that
        /// deletes the setter's local reference.
        /// </summary>
        static IntPtr ReportVersionColor_jfieldId;
        [Register("ReportVersionColor")]
        public Integer ReportVersionColor
        {
            get
            {
                if (ReportVersionColor_jfieldId == IntPtr.Zero)
                    ReportVersionColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportVersionColor", "Ljava/lang/Integer;");
                return GetObject<Integer>(JNIEnv.GetObjectField(Handle, ReportVersionColor_jfieldId), JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                if (ReportVersionColor_jfieldId == IntPtr.Zero)
                    ReportVersionColor_jfieldId = JNIEnv.GetFieldID(class_ref, "ReportVersionColor", "Ljava/lang/Integer;");
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetField(Handle, ReportVersionColor_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Process-wide handle to the Java class. It is filled in by the first FindClass call made
        /// through class_ref and reused after that.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref
        {
            // FindClass with a ref argument returns java_class_handle when it is already set;
            // otherwise it looks the class up and stores the handle. Every field-ID lookup and the
            // constructor therefore resolve against the same class object.
            get { return JNIEnv.FindClass("com/obviren/library/data/ObvirenAppearance", ref java_class_handle); }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
        /// managed type this binding layer represents, so the base can tell this exact type apart
        /// from managed subclasses.
        /// </summary>
        protected override IntPtr ThresholdClass { get { return class_ref; } }

        /// <summary>
        /// This returns the fixed type rather than GetType(), so the value stays the same when a
        /// managed subclass is instantiated.
        /// </summary>
        protected override System.Type ThresholdType { get { return typeof (ObvirenAppearance); } }

        /// <summary>
        /// The runtime uses this constructor to wrap a Java object that already exists, such as one
        /// returned from Java code. transfer says whether the wrapper takes over the given
        /// reference or leaves it with the caller.
        /// </summary>
        protected ObvirenAppearance(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Cached method ID of the Java no-argument constructor. It is resolved on the first direct
        /// construction and shared by all later ones.
        /// </summary>
        static IntPtr id_ctor;

        /// <summary>
        /// Registers this constructor as the managed side of the Java no-argument constructor,
        /// whose signature is "()V".
        /// </summary>
        [Register (".ctor", "()V", "")]
        public unsafe ObvirenAppearance () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base call passes IntPtr.Zero with DoNotTransfer, so normally no Java object is
            // attached yet. If Handle is already non-zero at this point, that object is kept and
            // no second Java instance is created.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // A managed subclass has its own Java peer class, so its instance must be created
                // from GetType(). Creating an ObvirenAppearance here would give a Java object of
                // the wrong class.
                if (GetType () != typeof (ObvirenAppearance)) {
                    // StartCreateInstance allocates the Java object and returns a local reference.
                    // SetHandle with TransferLocalRef makes this wrapper own it, so Handle is set
                    // before the Java constructor runs.
                    SetHandle (
                            JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    // FinishCreateInstance runs the Java no-argument constructor on the allocated
                    // object. The return skips the direct path below, which would otherwise create
                    // a second instance.
                    JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                // Direct construction of ObvirenAppearance itself: the constructor ID is resolved
                // once against class_ref and reused afterwards.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // This is the same two-step creation as the subclass path, but it uses the class
                // reference and the cached method ID instead of looking the class up from the
                // managed type each time.
                SetHandle (
                        JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }
    }
}
