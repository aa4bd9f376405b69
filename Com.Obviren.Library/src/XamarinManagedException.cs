/*
 * Wraps a managed exception in the Java Throwable XamarinManagedException. The public constructor
 * creates the Java object through its two-string constructor, passing the managed message and the
 * serialised text. The protected constructor wraps an existing Java reference. The Java class and
 * the constructor ID are looked up on first use and kept in static fields.
 */
using System;
using Android.Runtime;

namespace Com.Obviren.Library {
	/// <summary>
	/// The SDK's Throwable for a managed (.NET) exception. The Java object gets the exception's
	/// message and its serialised form (ExceptionSerializer), since the service sees only Java
	/// throwables and cannot read the managed stack itself.
	/// </summary>
	[global::Android.Runtime.Register ("com/obviren/library/XamarinManagedException", DoNotGenerateAcw=true)]
	public class XamarinManagedException : global::Java.Lang.Throwable {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/obviren/library/XamarinManagedException", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (XamarinManagedException); }
		}

		protected XamarinManagedException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_;
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe XamarinManagedException (global::System.Exception managedException, string serializedException)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The constructor ID is fetched once and cached for later instances.
			if (id_ctor_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_ctor_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Both strings are JNI local references, and the finally block deletes them even if
			// creation throws.
			IntPtr native_message = JNIEnv.NewString (managedException.Message);
			IntPtr native_serializedException = JNIEnv.NewString (serializedException);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_message);
				__args [1] = new JValue (native_serializedException);
				// The base constructor was given IntPtr.Zero, so the new Java object's handle is
				// attached here, taking over its local reference.
				SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_, __args),
					JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_message);
				JNIEnv.DeleteLocalRef (native_serializedException);
			}
		}
	}
}
