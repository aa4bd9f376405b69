/*
 * Binds three Java types from the com.obviren.library.data package to C# through JNI: two listener
 * interfaces and an enum class. For each listener, an invoker wraps a Java object that implements
 * the interface and forwards C# calls into Java through method IDs it looks up once and caches.
 * The matching implementor is a Java-visible object whose callback raises a C# event handler,
 * passing the sender stored at construction. Incoming native calls go through the static n_
 * methods, which find the managed object for the Java handle and call its interface method. The
 * enum class exposes its Java constants as static properties and wraps getIntValue, fromIntValue,
 * valueOf and values, resolving IDs lazily against a class handle cached in java_class_handle.
 */
using System;
using Android.Runtime;
using Java.Interop;


namespace Com.Obviren.Library.Data {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.obviren.library.data']/interface[@name='AppLifecycleListener']"
	[global::Android.Runtime.Register ("com/obviren/library/data/AppLifecycleListener", DoNotGenerateAcw=true)]
	internal class IAppLifecycleListenerInvoker : global::Java.Lang.Object, IAppLifecycleListener {
		/// <summary>
		/// Global reference to the runtime class of the wrapped object rather than the interface
		/// class, so method IDs resolve against the concrete class. It is created in the
		/// constructor and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Gives the per-instance class reference captured in the constructor instead of a static
		/// one.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IAppLifecycleListenerInvoker); }
		}

		/// <summary>
		/// Maps a raw handle to its managed peer through Java.Lang.Object.GetObject; transfer tells
		/// it who owns the incoming reference.
		/// </summary>
		public static IAppLifecycleListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAppLifecycleListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle. A handle whose object does not
		/// implement the interface throws InvalidCastException, naming the object's actual Java
		/// class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.obviren.library.data.AppLifecycleListener"));
			return handle;
		}

		/// <summary>
		/// Zeroing class_ref after deleting it makes a second Dispose skip the delete instead of
		/// freeing the same global reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference that is only valid in the current JNI frame. It
		/// is promoted to a global reference so class_ref outlives the constructor, and the local
		/// one is deleted so it does not fill the local reference table.
		/// </summary>
		public IAppLifecycleListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate wrapping n_OnFirstActivityCreated_Landroid_os_Bundle_. It is created on
		/// the first request and reused by every instance afterwards, since the field is static.
		/// </summary>
		static Delegate cb_onFirstActivityCreated_Landroid_os_Bundle_;
		static Delegate GetOnFirstActivityCreated_Landroid_os_Bundle_Handler ()
		{
			if (cb_onFirstActivityCreated_Landroid_os_Bundle_ == null)
				cb_onFirstActivityCreated_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnFirstActivityCreated_Landroid_os_Bundle_);
			return cb_onFirstActivityCreated_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Receives the JNI environment, the Java receiver and the Bundle handle. DoNotTransfer
		/// leaves both references owned by the calling JNI frame, and the call is then dispatched
		/// to the managed interface method.
		/// </summary>
		static void n_OnFirstActivityCreated_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Obviren.Library.Data.IAppLifecycleListener __this = global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IAppLifecycleListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle p0 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnFirstActivityCreated (p0);
		}
		/// <summary>
		/// Per-instance method ID. It stays zero until OnFirstActivityCreated first runs and is
		/// looked up on class_ref.
		/// </summary>
		IntPtr id_onFirstActivityCreated_Landroid_os_Bundle_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.data']/interface[@name='AppLifecycleListener']/method[@name='onFirstActivityCreated' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
		public unsafe void OnFirstActivityCreated (global::Android.OS.Bundle p0)
		{
			// The signature "(Landroid/os/Bundle;)V" means one Bundle parameter and a void return.
			// It must match the Java declaration exactly, or GetMethodID fails.
			if (id_onFirstActivityCreated_Landroid_os_Bundle_ == IntPtr.Zero)
				id_onFirstActivityCreated_Landroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "onFirstActivityCreated", "(Landroid/os/Bundle;)V");
			// One stack-allocated JValue slot, matching the single parameter in the signature. The
			// cast makes sure Handle is read from the Java.Lang.Object base.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFirstActivityCreated_Landroid_os_Bundle_, __args);
		}
		/// <summary>
		/// Interface class, resolved once when the type is initialised. Validate uses it to check
		/// every handle.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/obviren/library/data/AppLifecycleListener");

	}

	/// <summary>
	/// Carries the Bundle passed to OnFirstActivityCreated through to C# event handlers, exposed
	/// read-only as P0.
	/// </summary>
	public class AppLifecycleEventArgs : global::System.EventArgs {
		public AppLifecycleEventArgs (global::Android.OS.Bundle p0)
		{
			this.p0 = p0;
		}

		global::Android.OS.Bundle p0;
		public global::Android.OS.Bundle P0 {
			get { return p0; }
		}
	}

	/// <summary>
	/// StartCreateInstance makes the Java object for the registered mono/ class name, and
	/// TransferLocalRef hands that local reference to the wrapper. FinishCreateInstance then
	/// completes construction with the no-argument "()V" signature once the wrapper exists.
	/// </summary>
	[global::Android.Runtime.Register ("mono/com/obviren/library/data/AppLifecycleListenerImplementor")]
	internal sealed class IAppLifecycleListenerImplementor : global::Java.Lang.Object, global::Com.Obviren.Library.Data.IAppLifecycleListener {
		object sender;

		/// <summary>
		/// Holds the subscribed delegates and is null when nothing is attached.
		/// </summary>
		public global::System.EventHandler<AppLifecycleEventArgs> Handler;

		public IAppLifecycleListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/obviren/library/data/AppLifecycleListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public void OnFirstActivityCreated (global::Android.OS.Bundle p0)
		{
			// Copying to a local means an unsubscribe between the null check and the call cannot
			// leave a null delegate to invoke. Each callback gets a new AppLifecycleEventArgs.
			global::System.EventHandler<AppLifecycleEventArgs> __h = Handler;
			if (__h != null)
				__h (sender, new AppLifecycleEventArgs (p0));
		}
		/// <summary>
		/// True when no handler is attached, including after every subscriber has been removed.
		/// </summary>
		internal static bool __IsEmpty (IAppLifecycleListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.obviren.library.data']/interface[@name='NotOnlyDialogClosedListener']"
	[global::Android.Runtime.Register ("com/obviren/library/data/NotOnlyDialogClosedListener", DoNotGenerateAcw=true)]
	internal class INotOnlyDialogClosedListenerInvoker : global::Java.Lang.Object, INotOnlyDialogClosedListener {
		/// <summary>
		/// Same role as in IAppLifecycleListenerInvoker: a global reference to the wrapped object's
		/// concrete class, released in Dispose.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (INotOnlyDialogClosedListenerInvoker); }
		}

		public static INotOnlyDialogClosedListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<INotOnlyDialogClosedListener> (handle, transfer);
		}

		/// <summary>
		/// Rejects handles whose object is not a NotOnlyDialogClosedListener before the base
		/// constructor takes ownership of them.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.obviren.library.data.NotOnlyDialogClosedListener"));
			return handle;
		}

		/// <summary>
		/// Deletes the class reference at most once, then lets the base release the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Promotes the object's class to a global reference and frees the temporary local one, as
		/// in the other invoker.
		/// </summary>
		public INotOnlyDialogClosedListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// The static delegate is shared by all instances and built on first request. The method ID
		/// is per instance and stays zero until the first call.
		/// </summary>
		static Delegate cb_onNotOnlyDialogClosed;
		IntPtr id_onNotOnlyDialogClosed;
		static Delegate GetOnNotOnlyDialogClosedHandler ()
		{
			if (cb_onNotOnlyDialogClosed == null)
				cb_onNotOnlyDialogClosed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnNotOnlyDialogClosed);
			return cb_onNotOnlyDialogClosed;
		}

		/// <summary>
		/// The callback has no arguments beyond the receiver, which is looked up without taking
		/// ownership of its reference.
		/// </summary>
		static void n_OnNotOnlyDialogClosed (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Obviren.Library.Data.INotOnlyDialogClosedListener __this = global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.INotOnlyDialogClosedListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnNotOnlyDialogClosed ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.data']/interface[@name='NotOnlyDialogClosedListener']/method[@name='onNotOnlyDialogClosed' and count(parameter)=0]"
		public void OnNotOnlyDialogClosed ()
		{
			// "()V" means no parameters and a void return, so CallVoidMethod is used without an
			// argument array.
			if (id_onNotOnlyDialogClosed == IntPtr.Zero)
				id_onNotOnlyDialogClosed = JNIEnv.GetMethodID (class_ref, "onNotOnlyDialogClosed", "()V");
			JNIEnv.CallVoidMethod (Handle, id_onNotOnlyDialogClosed);
		}
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/obviren/library/data/NotOnlyDialogClosedListener");
	}

	/// <summary>
	/// Created the same way as the lifecycle implementor: start the Java object, bind the wrapper,
	/// then run the no-argument constructor.
	/// </summary>
	[global::Android.Runtime.Register ("mono/com/obviren/library/data/NotOnlyDialogClosedListenerImplementor")]
	internal sealed class INotOnlyDialogClosedListenerImplementor : global::Java.Lang.Object, global::Com.Obviren.Library.Data.INotOnlyDialogClosedListener {
		object sender;

		/// <summary>
		/// Plain EventHandler, because the Java callback carries no data.
		/// </summary>
		public global::System.EventHandler Handler;

		public INotOnlyDialogClosedListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/obviren/library/data/NotOnlyDialogClosedListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public void OnNotOnlyDialogClosed ()
		{
			// Local copy guards against the field changing between check and call; handlers
			// receive a new empty EventArgs each time.
			global::System.EventHandler __h = Handler;
			if (__h != null)
				__h (sender, new global::System.EventArgs ());
		}
		/// <summary>
		/// Reports whether any handler is still attached.
		/// </summary>
		internal static bool __IsEmpty (INotOnlyDialogClosedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']"
	[Register ("com/obviren/library/data/IssueSeverity", DoNotGenerateAcw=true)]
	public sealed class IssueSeverity : global::Java.Lang.Enum {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/field[@name='Blocker']"
		[Register ("Blocker")]
		public static global::Com.Obviren.Library.Data.IssueSeverity Blocker {
			// The field ID is cached on first read, but each read fetches the static field again
			// and wraps the result with TransferLocalRef, so the wrapper owns that local
			// reference.
			get {
				if (Blocker_jfieldId == IntPtr.Zero)
					Blocker_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Blocker", "Lcom/obviren/library/data/IssueSeverity;");
				return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.GetStaticObjectField (class_ref, Blocker_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr Blocker_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/field[@name='Critical']"
		[Register ("Critical")]
		public static global::Com.Obviren.Library.Data.IssueSeverity Critical {
			// Same lazy field ID lookup as Blocker, for the Critical constant.
			get {
				if (Critical_jfieldId == IntPtr.Zero)
					Critical_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Critical", "Lcom/obviren/library/data/IssueSeverity;");
				return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.GetStaticObjectField (class_ref, Critical_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr Critical_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/field[@name='High']"
		[Register ("High")]
		public static global::Com.Obviren.Library.Data.IssueSeverity High {
			// Same pattern for High; the field signature must name IssueSeverity as its type.
			get {
				if (High_jfieldId == IntPtr.Zero)
					High_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "High", "Lcom/obviren/library/data/IssueSeverity;");
				return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.GetStaticObjectField (class_ref, High_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr High_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/field[@name='Medium']"
		[Register ("Medium")]
		public static global::Com.Obviren.Library.Data.IssueSeverity Medium {
			// Same pattern for Medium.
			get {
				if (Medium_jfieldId == IntPtr.Zero)
					Medium_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Medium", "Lcom/obviren/library/data/IssueSeverity;");
				return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.GetStaticObjectField (class_ref, Medium_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr Medium_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/field[@name='VeryLow']"
		[Register ("VeryLow")]
		public static global::Com.Obviren.Library.Data.IssueSeverity VeryLow {
			// Same pattern for VeryLow.
			get {
				if (VeryLow_jfieldId == IntPtr.Zero)
					VeryLow_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "VeryLow", "Lcom/obviren/library/data/IssueSeverity;");
				return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.GetStaticObjectField (class_ref, VeryLow_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr VeryLow_jfieldId;

		/// <summary>
		/// FindClass with a ref argument resolves the class on first use, stores it in
		/// java_class_handle and reuses that handle afterwards. Every static lookup in this type
		/// goes through here.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/obviren/library/data/IssueSeverity", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IssueSeverity); }
		}

		/// <summary>
		/// Wraps an existing Java constant handle; GetObject uses it when turning returned handles
		/// into IssueSeverity instances.
		/// </summary>
		internal IssueSeverity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal static IntPtr java_class_handle;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/method[@name='getIntValue' and count(parameter)=0]"
		public int IntValue {
			// The integer comes from the Java getIntValue ("()I", no parameters, int return)
			// called on this constant's handle, so the mapping is defined on the Java side.
			[Register ("getIntValue", "()I", "GetGetIntValueHandler")]
			get {
				if (id_getIntValue == IntPtr.Zero)
					id_getIntValue = JNIEnv.GetMethodID (class_ref, "getIntValue", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getIntValue);
			}
		}
		static IntPtr id_getIntValue;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/method[@name='fromIntValue' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("fromIntValue", "(I)Lcom/obviren/library/data/IssueSeverity;", "")]
		public static unsafe global::Com.Obviren.Library.Data.IssueSeverity FromIntValue (int value)
		{
			// Static Java method taking one int and returning an IssueSeverity. The returned local
			// reference is handed to the wrapper.
			if (id_fromIntValue_I == IntPtr.Zero)
				id_fromIntValue_I = JNIEnv.GetStaticMethodID (class_ref, "fromIntValue", "(I)Lcom/obviren/library/data/IssueSeverity;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (value);
			return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.CallStaticObjectMethod  (class_ref, id_fromIntValue_I, __args), JniHandleOwnership.TransferLocalRef);
		}
		static IntPtr id_fromIntValue_I;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/obviren/library/data/IssueSeverity;", "")]
		public static unsafe global::Com.Obviren.Library.Data.IssueSeverity ValueOf (string name)
		{
			// The Java string made from name is a local reference, and the finally block frees it
			// even when the call throws. As with any Java enum, valueOf("High") gives the High
			// constant, and a name matching no constant is rejected on the Java side.
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/obviren/library/data/IssueSeverity;");
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_name);
				var __rsval = global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.IssueSeverity> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __rsval;
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}
		static IntPtr id_valueOf_Ljava_lang_String_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.data']/class[@name='IssueSeverity']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/obviren/library/data/IssueSeverity;", "")]
		public static global::Com.Obviren.Library.Data.IssueSeverity[] Values ()
		{
			// GetArray converts the returned Java array element by element into an
			// IssueSeverity[]. TransferLocalRef lets it free the array's local reference.
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/obviren/library/data/IssueSeverity;");
			return (global::Com.Obviren.Library.Data.IssueSeverity[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Obviren.Library.Data.IssueSeverity));
		}
		static IntPtr id_values;
	}
}
