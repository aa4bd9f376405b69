/*
 * Exposes a Java attachment object to managed code through JNI: each property and method looks up
 * its Java method ID once, caches it in a static field, and then calls into the Java object behind
 * Handle. Instances come from the static FromDataBytes, FromDataFilePath and FromDataString
 * factories, which call Java static methods, or from wrapping an existing Java handle. For the
 * instance members, Java can also call back into managed code through the n_ methods, which the
 * Get...Handler methods supply as delegates, so a managed subclass that overrides a member is
 * reached from the Java side too. Argument references created for a call are released in finally
 * blocks once the call returns.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Obviren.Library.Attachment {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.obviren.library.attachment']/class[@name='CustomAttachment']"
	[global::Android.Runtime.RegisterAttribute ("com/obviren/library/attachment/CustomAttachment", DoNotGenerateAcw=true)]
	public class CustomAttachment : global::Java.Lang.Object {
		/// <summary>
		/// Cached class handle; it stays zero until class_ref is first read, and FindClass fills it
		/// through the ref parameter so later reads reuse it.
		/// </summary>
		internal static new IntPtr java_class_handle;

		/// <summary>
		/// Every method ID lookup and static call starts here, so the Java class is resolved on the
		/// first member access rather than at type load.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/obviren/library/attachment/CustomAttachment", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, this tells each member whether to make a normal virtual
		/// Java call or a non-virtual call against this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CustomAttachment); }
		}

		/// <summary>
		/// Wraps a Java reference that already exists; transfer says whether this wrapper takes
		/// over that reference or leaves it with the caller.
		/// </summary>
		protected CustomAttachment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Each cb_ field holds a delegate built on first request, and each id_ field holds a
		/// method ID that is zero until first use; the static factories have IDs but no delegates
		/// because Java never calls back into them.
		/// </summary>
		static Delegate cb_getDataFilePath;
		static IntPtr id_getDataFilePath;
		static Delegate cb_getDataString;
		static IntPtr id_getDataString;
		static Delegate cb_getName;
		static Delegate cb_setName_Ljava_lang_String_;
		static IntPtr id_getName;
		static IntPtr id_setName_Ljava_lang_String_;
		static IntPtr id_fromDataBytes_arrayB;
		static IntPtr id_fromDataFilePath_Ljava_lang_String_;
		static IntPtr id_fromDataString_Ljava_lang_String_;
		static Delegate cb_getDataBytes;
		static IntPtr id_getDataBytes;
		static Delegate cb_getFileName_Ljava_lang_String_;
		static IntPtr id_getFileName_Ljava_lang_String_;
		static Delegate cb_setFileName_Ljava_lang_String_;
		static IntPtr id_setFileName_Ljava_lang_String_;

		/// <summary>
		/// The Register attribute on DataFilePath names this method, so the delegate that routes
		/// Java's getDataFilePath into n_GetDataFilePath is built on first request and then reused.
		/// </summary>
		static Delegate GetGetDataFilePathHandler ()
		{
			if (cb_getDataFilePath == null)
				cb_getDataFilePath = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDataFilePath);
			return cb_getDataFilePath;
		}

		/// <summary>
		/// Entry point for Java calling getDataFilePath; the incoming reference belongs to the Java
		/// caller, hence DoNotTransfer, and the managed result is turned into a new Java string for
		/// the return value.
		/// </summary>
		static IntPtr n_GetDataFilePath (IntPtr jnienv, IntPtr native__this)
		{
			Com.Obviren.Library.Attachment.CustomAttachment __this = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.DataFilePath);
		}

		public virtual string DataFilePath {
			[Register ("getDataFilePath", "()Ljava/lang/String;", "GetGetDataFilePathHandler")]
			get {
				if (id_getDataFilePath == IntPtr.Zero)
					id_getDataFilePath = JNIEnv.GetMethodID (class_ref, "getDataFilePath", "()Ljava/lang/String;");
				// An exact CustomAttachment uses the cached ID with a virtual call; for a managed
				// subclass the ID is looked up again on ThresholdClass and called non-virtually,
				// so Java's own method runs instead of dispatching back into the subclass override
				// and looping. TransferLocalRef releases the returned Java string once it is
				// converted.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getDataFilePath), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDataFilePath", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetDataStringHandler ()
		{
			if (cb_getDataString == null)
				cb_getDataString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDataString);
			return cb_getDataString;
		}

		static IntPtr n_GetDataString (IntPtr jnienv, IntPtr native__this)
		{
			Com.Obviren.Library.Attachment.CustomAttachment __this = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reading the managed property here lets a subclass override of DataString supply the
			// value Java receives.
			return JNIEnv.NewString (__this.DataString);
		}

		public virtual string DataString {
			[Register ("getDataString", "()Ljava/lang/String;", "GetGetDataStringHandler")]
			get {
				if (id_getDataString == IntPtr.Zero)
					id_getDataString = JNIEnv.GetMethodID (class_ref, "getDataString", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getDataString), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDataString", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetNameHandler ()
		{
			if (cb_getName == null)
				cb_getName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetName);
			return cb_getName;
		}

		/// <summary>
		/// Same pattern as n_GetDataFilePath, but for Name.
		/// </summary>
		static IntPtr n_GetName (IntPtr jnienv, IntPtr native__this)
		{
			Com.Obviren.Library.Attachment.CustomAttachment __this = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Name);
		}

		static Delegate GetSetName_Ljava_lang_String_Handler ()
		{
			if (cb_setName_Ljava_lang_String_ == null)
				cb_setName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetName_Ljava_lang_String_);
			return cb_setName_Ljava_lang_String_;
		}

		/// <summary>
		/// Java passes the new name as a reference it still owns, so it is converted without
		/// transfer before the managed setter is called.
		/// </summary>
		static void n_SetName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_name)
		{
			Com.Obviren.Library.Attachment.CustomAttachment __this = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string name = JNIEnv.GetString (native_name, JniHandleOwnership.DoNotTransfer);
			__this.Name = name;
		}

		public virtual unsafe string Name {
			[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler")]
			get {
				if (id_getName == IntPtr.Zero)
					id_getName = JNIEnv.GetMethodID (class_ref, "getName", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setName", "(Ljava/lang/String;)V", "GetSetName_Ljava_lang_String_Handler")]
			set {
				if (id_setName_Ljava_lang_String_ == IntPtr.Zero)
					id_setName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setName", "(Ljava/lang/String;)V");
				// The managed string is copied into a new Java local reference, which the finally
				// block deletes even if the Java call throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// A single JValue holds the one argument; stack allocation keeps it valid only
					// for this call.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setName_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setName", "(Ljava/lang/String;)V"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// The connector is empty because a static method has no managed override for Java to call
		/// back into.
		/// </summary>
		[Register ("fromDataBytes", "([B)Lcom/obviren/library/attachment/CustomAttachment;", "")]
		public static unsafe Com.Obviren.Library.Attachment.CustomAttachment FromDataBytes (byte[] dataBytes)
		{
			if (id_fromDataBytes_arrayB == IntPtr.Zero)
				id_fromDataBytes_arrayB = JNIEnv.GetStaticMethodID (class_ref, "fromDataBytes", "([B)Lcom/obviren/library/attachment/CustomAttachment;");
			// Copies the managed bytes into a new Java byte array for the call.
			IntPtr native_dataBytes = JNIEnv.NewArray (dataBytes);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_dataBytes);
				// The returned local reference is handed to the wrapper with TransferLocalRef, so
				// no separate delete is needed for it.
				Com.Obviren.Library.Attachment.CustomAttachment __ret = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (JNIEnv.CallStaticObjectMethod  (class_ref, id_fromDataBytes_arrayB, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				// After the call, the Java array is copied back into dataBytes, so any change the
				// Java side made to the array's contents shows up in the caller's array; both the
				// copy and the delete happen only when dataBytes is non-null.
				if (dataBytes != null) {
					JNIEnv.CopyArray (native_dataBytes, dataBytes);
					JNIEnv.DeleteLocalRef (native_dataBytes);
				}
			}
		}

		/// <summary>
		/// Builds an attachment from a path string; the Java string argument is always deleted
		/// afterwards, and the result is wrapped the same way as in FromDataBytes.
		/// </summary>
		[Register ("fromDataFilePath", "(Ljava/lang/String;)Lcom/obviren/library/attachment/CustomAttachment;", "")]
		public static unsafe Com.Obviren.Library.Attachment.CustomAttachment FromDataFilePath (string dataFilePath)
		{
			if (id_fromDataFilePath_Ljava_lang_String_ == IntPtr.Zero)
				id_fromDataFilePath_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "fromDataFilePath", "(Ljava/lang/String;)Lcom/obviren/library/attachment/CustomAttachment;");
			IntPtr native_dataFilePath = JNIEnv.NewString (dataFilePath);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_dataFilePath);
				Com.Obviren.Library.Attachment.CustomAttachment __ret = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (JNIEnv.CallStaticObjectMethod  (class_ref, id_fromDataFilePath_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_dataFilePath);
			}
		}

		/// <summary>
		/// Same flow as FromDataFilePath, but it passes the data text to fromDataString.
		/// </summary>
		[Register ("fromDataString", "(Ljava/lang/String;)Lcom/obviren/library/attachment/CustomAttachment;", "")]
		public static unsafe Com.Obviren.Library.Attachment.CustomAttachment FromDataString (string dataString)
		{
			if (id_fromDataString_Ljava_lang_String_ == IntPtr.Zero)
				id_fromDataString_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "fromDataString", "(Ljava/lang/String;)Lcom/obviren/library/attachment/CustomAttachment;");
			IntPtr native_dataString = JNIEnv.NewString (dataString);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_dataString);
				Com.Obviren.Library.Attachment.CustomAttachment __ret = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (JNIEnv.CallStaticObjectMethod  (class_ref, id_fromDataString_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_dataString);
			}
		}

		static Delegate GetGetDataBytesHandler ()
		{
			if (cb_getDataBytes == null)
				cb_getDataBytes = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDataBytes);
			return cb_getDataBytes;
		}

		/// <summary>
		/// Java receives a new Java array built from whatever the managed GetDataBytes, possibly
		/// overridden, returns.
		/// </summary>
		static IntPtr n_GetDataBytes (IntPtr jnienv, IntPtr native__this)
		{
			Com.Obviren.Library.Attachment.CustomAttachment __this = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.GetDataBytes ());
		}

		/// <summary>
		/// GetArray copies the returned Java array into a new managed array and releases the local
		/// reference; the cast is needed because GetArray returns an untyped Array.
		/// </summary>
		[Register ("getDataBytes", "()[B", "GetGetDataBytesHandler")]
		public virtual byte[] GetDataBytes ()
		{
			if (id_getDataBytes == IntPtr.Zero)
				id_getDataBytes = JNIEnv.GetMethodID (class_ref, "getDataBytes", "()[B");
			if (GetType () == ThresholdType)
				return (byte[])JNIEnv.GetArray (JNIEnv.CallObjectMethod (Handle, id_getDataBytes), JniHandleOwnership.TransferLocalRef, typeof (byte));
			else
				return (byte[])JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDataBytes", "()[B")), JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		static Delegate GetGetFileName_Ljava_lang_String_Handler ()
		{
			if (cb_getFileName_Ljava_lang_String_ == null)
				cb_getFileName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetFileName_Ljava_lang_String_);
			return cb_getFileName_Ljava_lang_String_;
		}

		/// <summary>
		/// Java's defaultName is converted without taking ownership, passed to the managed
		/// GetFileName, and its result goes back to Java as a new string.
		/// </summary>
		static IntPtr n_GetFileName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_defaultName)
		{
			Com.Obviren.Library.Attachment.CustomAttachment __this = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string defaultName = JNIEnv.GetString (native_defaultName, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GetFileName (defaultName));
		}

		/// <summary>
		/// The result is whatever the Java getFileName returns for this defaultName; this wrapper
		/// only marshals the argument and the result.
		/// </summary>
		[Register ("getFileName", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetFileName_Ljava_lang_String_Handler")]
		public virtual unsafe string GetFileName (string defaultName)
		{
			if (id_getFileName_Ljava_lang_String_ == IntPtr.Zero)
				id_getFileName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getFileName", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_defaultName = JNIEnv.NewString (defaultName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_defaultName);
				string __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getFileName_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFileName", "(Ljava/lang/String;)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
				// The return happens inside try, so the finally block still deletes the argument
				// reference after the result has been converted.
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_defaultName);
			}
		}

		static Delegate GetSetFileName_Ljava_lang_String_Handler ()
		{
			if (cb_setFileName_Ljava_lang_String_ == null)
				cb_setFileName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetFileName_Ljava_lang_String_);
			return cb_setFileName_Ljava_lang_String_;
		}

		/// <summary>
		/// Java's setFileName comes through here, so a managed SetFileName override sees calls made
		/// from Java.
		/// </summary>
		static void n_SetFileName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_fileName)
		{
			Com.Obviren.Library.Attachment.CustomAttachment __this = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.CustomAttachment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string fileName = JNIEnv.GetString (native_fileName, JniHandleOwnership.DoNotTransfer);
			__this.SetFileName (fileName);
		}

		/// <summary>
		/// Uses the same virtual/non-virtual choice and argument cleanup as the Name setter.
		/// </summary>
		[Register ("setFileName", "(Ljava/lang/String;)V", "GetSetFileName_Ljava_lang_String_Handler")]
		public virtual unsafe void SetFileName (string fileName)
		{
			if (id_setFileName_Ljava_lang_String_ == IntPtr.Zero)
				id_setFileName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setFileName", "(Ljava/lang/String;)V");
			IntPtr native_fileName = JNIEnv.NewString (fileName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_fileName);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setFileName_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFileName", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_fileName);
			}
		}

	}
}
