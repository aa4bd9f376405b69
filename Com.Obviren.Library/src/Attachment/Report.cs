/*
 * Lets .NET code create a Java report object that carries a report type and a severity, and read
 * both values back through JNI. The nested Type class wraps the Java enum's three constants, Bug,
 * Crash and Error, plus its valueOf and values methods. Each member looks up a JNI class, method
 * or field ID on first use and keeps it in a static field, then calls into Java through JNIEnv and
 * wraps the returned reference with GetObject. The n_ callbacks and their handler getters let Java
 * reach getters overridden in .NET subclasses, and ThresholdClass and ThresholdType decide whether
 * a getter dispatches virtually or nonvirtually.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Obviren.Library.Attachment
{
    /// <summary>
    /// <para>Holds information about a bug report, crash report or error for which attachments are collected.</para>
    /// </summary>
    [global::Android.Runtime.Register ("com/obviren/library/attachment/Report", DoNotGenerateAcw=true)]
    public class Report : global::Java.Lang.Object {
        /// <summary>
        /// Cached class reference; FindClass fills it the first time class_ref is read and returns
        /// the cached value on later reads.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/obviren/library/attachment/Report", ref java_class_handle);
            }
        }

        /// <summary>
        /// The getters compare the runtime type with ThresholdType. For a plain Report they make a
        /// virtual call. For a .NET subclass they call Report's own Java method nonvirtually on
        /// ThresholdClass, so a subclass override that calls base does not loop back into itself
        /// through Java.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }
        protected override global::System.Type ThresholdType {
            get { return typeof (Report); }
        }



        /// <summary>
        /// Wraps a Java reference that already exists; transfer says whether this wrapper takes
        /// ownership of that reference.
        /// </summary>
        protected Report (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        static IntPtr id_ctor_Lcom_obviren_library_attachment_Report_Type_Lcom_obviren_library_data_IssueSeverity_;
        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.obviren.library.attachment']/class[@name='Report']/constructor[@name='Report' and count(parameter)=2 and parameter[1][@type='com.obviren.library.attachment.Report.Type'] and parameter[2][@type='com.obviren.library.data.IssueSeverity']]"
        [Register (".ctor", "(Lcom/obviren/library/attachment/Report$Type;Lcom/obviren/library/data/IssueSeverity;)V", "")]
        public unsafe Report (global::Com.Obviren.Library.Attachment.Report.Type type, global::Com.Obviren.Library.Data.IssueSeverity severity)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means a Java object already backs this wrapper, so creating a
            // second Java instance here would orphan the first.
            if (Handle != IntPtr.Zero)
                return;

            // The two arguments live on the stack, so the pointer is valid only for the calls in
            // this constructor.
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (type);
            __args [1] = new JValue (severity);
            // For a .NET subclass, the Java class registered for that subclass is instantiated by
            // signature, so the Java object is the subclass's Java counterpart rather than a plain
            // Report.
            if (GetType () != typeof (Report)) {
                SetHandle (
                    JNIEnv.StartCreateInstance (GetType (), "(Lcom/obviren/library/attachment/Report$Type;Lcom/obviren/library/data/IssueSeverity;)V", __args),
                    JniHandleOwnership.TransferLocalRef);
                // The handle is set between the start and finish steps, so the wrapper already
                // holds the new object when FinishCreateInstance completes its construction.
                JNIEnv.FinishCreateInstance (Handle, "(Lcom/obviren/library/attachment/Report$Type;Lcom/obviren/library/data/IssueSeverity;)V", __args);
                return;
            }

            // Zero means the constructor ID has not been looked up yet; after the first lookup it
            // is reused for every plain Report construction.
            if (id_ctor_Lcom_obviren_library_attachment_Report_Type_Lcom_obviren_library_data_IssueSeverity_ == IntPtr.Zero)
                id_ctor_Lcom_obviren_library_attachment_Report_Type_Lcom_obviren_library_data_IssueSeverity_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/obviren/library/attachment/Report$Type;Lcom/obviren/library/data/IssueSeverity;)V");
            SetHandle (
                JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_obviren_library_attachment_Report_Type_Lcom_obviren_library_data_IssueSeverity_, __args),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_obviren_library_attachment_Report_Type_Lcom_obviren_library_data_IssueSeverity_, __args);
        }

        /// <summary>
        /// Holds the delegate created once by GetGetReportTypeHandler, so repeated registrations
        /// share one instance.
        /// </summary>
        static Delegate cb_getType;
#pragma warning disable 0169
        /// <summary>
        /// This is the handler named in ReportType's Register attribute. It supplies the delegate
        /// through which Java calls to getType are routed to n_GetReportType.
        /// </summary>
        static Delegate GetGetReportTypeHandler ()
        {
            if (cb_getType == null)
                cb_getType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetReportType);
            return cb_getType;
        }

        /// <summary>
        /// Java calls this for getType. It finds the .NET peer of native__this without taking
        /// ownership of that reference, reads ReportType, which may be a subclass override, and
        /// hands Java a new local handle to the result.
        /// </summary>
        static IntPtr n_GetReportType (IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<Report> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).ReportType);
        }
#pragma warning restore 0169

        static IntPtr id_getType;
        public virtual global::Com.Obviren.Library.Attachment.Report.Type ReportType {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.attachment']/class[@name='Report']/method[@name='getType' and count(parameter)=0]"
            [Register ("getType", "()Lcom/obviren/library/attachment/Report$Type;", "GetGetReportTypeHandler")]
            get {
                // The method ID is looked up once and cached. The nonvirtual branch below looks up
                // its ID again on every call instead.
                if (id_getType == IntPtr.Zero)
                    id_getType = JNIEnv.GetMethodID (class_ref, "getType", "()Lcom/obviren/library/attachment/Report$Type;");
                // The same dispatch rule as ThresholdClass: a virtual call for a plain Report, a
                // nonvirtual call to Report's getType for subclasses. TransferLocalRef lets the
                // wrapper take over the local reference that the call returns.
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Attachment.Report.Type> (JNIEnv.CallObjectMethod (Handle, id_getType), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Attachment.Report.Type> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getType", "()Lcom/obviren/library/attachment/Report$Type;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Holds the delegate created once by GetGetSeverityHandler.
        /// </summary>
        static Delegate cb_getSeverity;
#pragma warning disable 0169
        /// <summary>
        /// This is the handler named in Severity's Register attribute; it routes Java getSeverity
        /// calls to n_GetSeverity.
        /// </summary>
        static Delegate GetGetSeverityHandler ()
        {
            if (cb_getSeverity == null)
                cb_getSeverity = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSeverity);
            return cb_getSeverity;
        }

        /// <summary>
        /// Java calls this for getSeverity. It finds the .NET peer without taking ownership and
        /// returns a new local handle to its Severity value.
        /// </summary>
        static IntPtr n_GetSeverity (IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle (global::Java.Lang.Object.GetObject<Report> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Severity);
        }
#pragma warning restore 0169

        static IntPtr id_getSeverity;
        public virtual global::Com.Obviren.Library.Data.IssueSeverity Severity {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.attachment']/class[@name='Report']/method[@name='getSeverity' and count(parameter)=0]"
            [Register ("getSeverity", "()Lcom/obviren/library/data/IssueSeverity;", "GetGetSeverityHandler")]
            get {
                // Same pattern as ReportType: the ID is cached once, then a virtual or nonvirtual
                // call is made depending on whether this is a subclass.
                if (id_getSeverity == IntPtr.Zero)
                    id_getSeverity = JNIEnv.GetMethodID (class_ref, "getSeverity", "()Lcom/obviren/library/data/IssueSeverity;");
                if (GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.CallObjectMethod (Handle, id_getSeverity), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSeverity", "()Lcom/obviren/library/data/IssueSeverity;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// <para>Type of bug report.</para>
        /// </summary>
        /// <java-name>
        /// com/obviren/library/attachment/Report$Type
        /// </java-name>
        [global::Android.Runtime.Register ("com/obviren/library/attachment/Report$Type", DoNotGenerateAcw=true)]
        public sealed class Type : global::Java.Lang.Enum {
            /// <summary>
            /// One cached field ID for each of the three enum constants, each filled on the first
            /// read of its property.
            /// </summary>
            static IntPtr Bug_jfieldId;
            static IntPtr Crash_jfieldId;
            static IntPtr Error_jfieldId;

            [Register ("Bug")]
            public static global::Com.Obviren.Library.Attachment.Report.Type Bug {
                get {
                    // Only the field ID is cached. The static field is read from Java on every
                    // access, and its local reference is handed to GetObject to wrap.
                    if (Bug_jfieldId == IntPtr.Zero)
                        Bug_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Bug", "Lcom/obviren/library/attachment/Report$Type;");
                    return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Attachment.Report.Type> (JNIEnv.GetStaticObjectField (class_ref, Bug_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            [Register ("Crash")]
            public static global::Com.Obviren.Library.Attachment.Report.Type Crash {
                get {
                    // Same lazy field lookup as Bug, for the Crash constant.
                    if (Crash_jfieldId == IntPtr.Zero)
                        Crash_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Crash", "Lcom/obviren/library/attachment/Report$Type;");
                    return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Attachment.Report.Type> (JNIEnv.GetStaticObjectField (class_ref, Crash_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            [Register ("Error")]
            public static global::Com.Obviren.Library.Attachment.Report.Type Error {
                get {
                    // Same lazy field lookup as Bug, for the Error constant.
                    if (Error_jfieldId == IntPtr.Zero)
                        Error_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Error", "Lcom/obviren/library/attachment/Report$Type;");
                    return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Attachment.Report.Type> (JNIEnv.GetStaticObjectField (class_ref, Error_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            internal static IntPtr java_class_handle;
            /// <summary>
            /// The nested enum has its own cached class reference, separate from Report's.
            /// </summary>
            internal static IntPtr class_ref {
                get {
                    return JNIEnv.FindClass ("com/obviren/library/attachment/Report$Type", ref java_class_handle);
                }
            }


            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }
            protected override global::System.Type ThresholdType {
                get { return typeof (Type); }
            }

            /// <summary>
            /// Type instances are only made by wrapping Java references, never constructed directly
            /// from .NET.
            /// </summary>
            internal Type (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
            static IntPtr id_valueOf_Ljava_lang_String_;
            [Register ("valueOf", "(Ljava/lang/String;)Lcom/obviren/library/attachment/Report$Type;", "")]
            public static unsafe global::Com.Obviren.Library.Attachment.Report.Type ValueOf (string name)
            {
                // The static method ID is looked up once. The name must match a constant exactly,
                // for example "Crash" for Crash.
                if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
                    id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/obviren/library/attachment/Report$Type;");
                // A local Java string is created for the name and deleted in the finally block,
                // even if the Java call throws.
                IntPtr native_name = JNIEnv.NewString (name);
                try {
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_name);
                    var __rm = global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Attachment.Report.Type> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                    return __rm;
                } finally {
                    JNIEnv.DeleteLocalRef (native_name);
                }
            }

            static IntPtr id_values;
            [Register ("values", "()[Lcom/obviren/library/attachment/Report$Type;", "")]
            public static global::Com.Obviren.Library.Attachment.Report.Type[] Values ()
            {
                // values is looked up once; each call asks Java for the array of constants and
                // turns it into a .NET array of Type, in the enum's declared order.
                if (id_values == IntPtr.Zero)
                    id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/obviren/library/attachment/Report$Type;");
                return (global::Com.Obviren.Library.Attachment.Report.Type[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Obviren.Library.Attachment.Report.Type));
            }
        }
    }
}
