/*
 * Exposes a static managed facade over a Java class reached through JNI, plus a small managed
 * layer that forwards .NET crash and unobserved-task exceptions into it. Each bound member caches
 * its JNI method or field ID in a static field on first use. It converts any string or dictionary
 * arguments to local JNI references, calls the static Java method on the class handle from
 * class_ref, and releases the references it created. AttachExceptionHandlers hooks two runtime
 * events. Their handlers wrap each System.Exception in a XamarinManagedException that carries its
 * serialized text, then pass it to OnUncaughtException or LogException. HandleTaskExceptions gates
 * the task path each time an event fires, and DetachExceptionHandlers undoes the hooks.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Obviren.Library {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']"
	[global::Android.Runtime.Register ("com/obviren/library/Obviren", DoNotGenerateAcw=true)]
	public class Obviren : global::Java.Lang.Object {

    /// <summary>
    /// Read by the unobserved-task handler each time it runs, so changing it through
    /// HandleTaskExceptions takes effect without re-attaching. It starts false, so task exceptions
    /// are dropped until a caller turns it on.
    /// </summary>
    private static bool handleTaskExceptions = false;
    /// <summary>
    /// Read and written only under syncObject by the attach and detach methods. It keeps the
    /// handlers subscribed at most once, whatever the number of calls.
    /// </summary>
    private static bool isAttached = false;
    /// <summary>
    /// Lock shared only by AttachExceptionHandlers and DetachExceptionHandlers, so checking
    /// isAttached and changing the subscriptions happen as one step.
    /// </summary>
    private static object syncObject = new object ();

    /// <summary>
    /// Held in a static readonly field so the same delegate instance is added and later removed.
    /// Removing a freshly written lambda would not match the subscribed one, and the handler would
    /// stay attached. Each exception the Android runtime raises as unhandled goes down the crash
    /// path.
    /// </summary>
    private static readonly System.EventHandler<Android.Runtime.RaiseThrowableEventArgs> unhandledExceptionHandler = (sender, e) =>
    {
      // The argument is passed on as object, and GetThrowableFromException decides whether it can
      // be reported.
      LogUnhandledException(e.Exception);
    };

    /// <summary>
    /// Kept as one shared instance for subscribe and unsubscribe, like the handler above. Its
    /// payload is an AggregateException, which still passes the System.Exception check in
    /// GetThrowableFromException and is reported on the non-crash LogException path.
    /// </summary>
    private static readonly System.EventHandler<System.Threading.Tasks.UnobservedTaskExceptionEventArgs> unobservedTaskExceptionHandler = (sender, e) =>
    {
      // Checked per event, not at attach time. Attaching while the flag is false leaves the
      // subscription live but silent until the flag is set.
      if (handleTaskExceptions)
      {
        LogHandledException(e.Exception);
      }
    };

    /// <summary>
    /// Subscribes both handlers to their process-wide events. A second call finds isAttached set
    /// and returns without subscribing again.
    /// </summary>
    public static void
    AttachExceptionHandlers()
    {
      lock (syncObject)
      {
        // Without this early return, a second Attach would subscribe the same delegates again, and
        // every exception would then be sent to Java twice.
        if (isAttached)
        {
          return;
        }

        // AndroidEnvironment.UnhandledExceptionRaiser is raised for managed exceptions that reach
        // the Android runtime unhandled.
        Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += unhandledExceptionHandler;

        // TaskScheduler.UnobservedTaskException fires when a faulted Task whose exception was
        // never observed is finalized. Reports on this path can therefore arrive well after the
        // failure, on the finalizer thread.
        System.Threading.Tasks.TaskScheduler.UnobservedTaskException += unobservedTaskExceptionHandler;

        isAttached = true;
      }
    }

    /// <summary>
    /// Removes exactly the delegate instances that Attach added and clears isAttached, after which
    /// Attach may subscribe them again. When nothing is attached it returns at once.
    /// </summary>
    public static void
    DetachExceptionHandlers()
    {
      lock (syncObject)
      {
        if (!isAttached)
        {
          return;
        }

        // Removal uses the stored delegate fields. This is the reason the handlers are not written
        // inline in AttachExceptionHandlers.
        Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser -= unhandledExceptionHandler;

        System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= unobservedTaskExceptionHandler;

        isAttached = false;
      }
    }

    /// <summary>
    /// Non-crash path used for unobserved task exceptions. It converts the exception and, when
    /// conversion yields a Throwable, hands it to the Java logException method. A non-exception
    /// argument produces only the console message from GetThrowableFromException.
    /// </summary>
    private static void
    LogHandledException (object e)
    {
      global::Java.Lang.Throwable xamarinManagedException = GetThrowableFromException(e);

      if (xamarinManagedException != null)
      {
        LogException(xamarinManagedException);
      }
    }

    /// <summary>
    /// Crash path used for runtime-raised exceptions. It does the same conversion, then calls the
    /// Java onUncaughtException with the current Java thread as the first argument.
    /// </summary>
    private static void
    LogUnhandledException (object e)
    {
      global::Java.Lang.Throwable xamarinManagedException = GetThrowableFromException(e);

      if (xamarinManagedException != null)
      {
        // Java.Lang.Thread.CurrentThread() is evaluated here, so the thread passed is the one
        // running this handler.
        OnUncaughtException (global::Java.Lang.Thread.CurrentThread(), xamarinManagedException);
      }
    }

    /// <summary>
    /// The parameter is typed object because both callers pass event payloads, and only
    /// System.Exception instances convert. Every other value returns null, which both callers treat
    /// as nothing to report.
    /// </summary>
    private static global::Java.Lang.Throwable
    GetThrowableFromException(object exceptionObject)
    {
      System.Exception exception = exceptionObject as System.Exception;

      if (exception != null)
      {
        // The serializer runs here, while the event is being handled. Its text is built from the
        // managed exception and stored in the wrapper alongside the exception itself.
        return new Com.Obviren.Library.XamarinManagedException (exception, ObvirenPlugin.Exceptions.ExceptionSerializer.SerializeException (exception));
      } else {
			// This console line is the only trace left by a non-exception payload; nothing is sent
			// to Java.
			System.Console.WriteLine("Not valid exception!");
		}

      return null;
    }

    /// <summary>
    /// Plain static flag with no lock. It may be set before or after AttachExceptionHandlers,
    /// because the task handler reads it on each event.
    /// </summary>
    public static bool HandleTaskExceptions
    {
      get { return handleTaskExceptions; }
      set { handleTaskExceptions = value; }
    }

    /// <summary>
    /// Public entry to the same serializer used when wrapping exceptions. A null argument returns
    /// an empty string and never reaches the serializer.
    /// </summary>
    public static string
    SerializeException(System.Exception ex)
    {
      if (ex != null)
      {
        return ObvirenPlugin.Exceptions.ExceptionSerializer.SerializeException (ex);
      }

      return "";
    }

		/// <summary>
		/// JNI field ID for the Java static field read by A. It stays zero until the first read of
		/// A looks it up, and that value is reused afterwards.
		/// </summary>
		static IntPtr a_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/field[@name='a']"
		[Register ("a")]
		public static string A {
			get {
				if (a_jfieldId == IntPtr.Zero)
					a_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "a", "Ljava/lang/String;");
				// The field is read again on every get, so the result reflects the Java value at
				// the time of the call. TransferLocalRef lets GetString release the local
				// reference it receives.
				return JNIEnv.GetString (JNIEnv.GetStaticObjectField (class_ref, a_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
		/// <summary>
		/// Filled through the ref argument of JNIEnv.FindClass. After the first lookup the stored
		/// handle is reused instead of searching for the class again.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every binding below uses this handle both to look up its IDs and as the target of its
		/// static JNI call.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/obviren/library/Obviren", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the Java.Lang.Object base the Java class handle
		/// and managed type this binding corresponds to.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Obviren); }
		}

		/// <summary>
		/// Used by the binding runtime to wrap an existing Java instance; transfer tells the base
		/// how to treat the reference it is given.
		/// </summary>
		protected Obviren (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Each read calls Java getAllSecureRectangles and wraps the returned ArrayList as a
		/// JavaList of Rect. The list takes over the local reference through TransferLocalRef, so
		/// nothing is deleted here.
		/// </summary>
		static IntPtr id_getAllSecureRectangles;
		public static unsafe global::System.Collections.Generic.IList<global::Android.Graphics.Rect> AllSecureRectangles {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='getAllSecureRectangles' and count(parameter)=0]"
			[Register ("getAllSecureRectangles", "()Ljava/util/ArrayList;", "GetGetAllSecureRectanglesHandler")]
			get {
				if (id_getAllSecureRectangles == IntPtr.Zero)
					id_getAllSecureRectangles = JNIEnv.GetStaticMethodID (class_ref, "getAllSecureRectangles", "()Ljava/util/ArrayList;");
				try {
					return global::Android.Runtime.JavaList<global::Android.Graphics.Rect>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAllSecureRectangles), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Each read calls getAppearance and wraps the returned handle with GetObject, which takes
		/// over the local reference.
		/// </summary>
		static IntPtr id_getAppearance;
		public static unsafe global::Com.Obviren.Library.Data.ObvirenAppearance Appearance {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='getAppearance' and count(parameter)=0]"
			[Register ("getAppearance", "()Lcom/obviren/library/data/ObvirenAppearance;", "GetGetAppearanceHandler")]
			get {
				if (id_getAppearance == IntPtr.Zero)
					id_getAppearance = JNIEnv.GetStaticMethodID (class_ref, "getAppearance", "()Lcom/obviren/library/data/ObvirenAppearance;");
				try {
					return global::Java.Lang.Object.GetObject<global::Com.Obviren.Library.Data.ObvirenAppearance> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAppearance), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// The getter and setter cache separate method IDs, and each ID is looked up only on the
		/// first use of its own accessor.
		/// </summary>
		static IntPtr id_getEmail;
		static IntPtr id_setEmail_Ljava_lang_String_;
		public static unsafe string Email {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='getEmail' and count(parameter)=0]"
			[Register ("getEmail", "()Ljava/lang/String;", "GetGetEmailHandler")]
			get {
				if (id_getEmail == IntPtr.Zero)
					id_getEmail = JNIEnv.GetStaticMethodID (class_ref, "getEmail", "()Ljava/lang/String;");
				try {
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getEmail), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='setEmail' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setEmail", "(Ljava/lang/String;)V", "GetSetEmail_Ljava_lang_String_Handler")]
			set {
				if (id_setEmail_Ljava_lang_String_ == IntPtr.Zero)
					id_setEmail_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setEmail", "(Ljava/lang/String;)V");
				// The value becomes a new local Java string that this setter owns. It is deleted
				// in finally, so the reference is released even when the Java call throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// stackalloc places the single-slot argument array on the stack for this call
					// only; slots must follow the parameter order of the JNI signature.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					JNIEnv.CallStaticVoidMethod  (class_ref, id_setEmail_Ljava_lang_String_, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Queried through the Java isResumed method on every read. No managed copy of the state is
		/// kept, so it is not tied to Pause or Resume calls made from here.
		/// </summary>
		static IntPtr id_isResumed;
		public static unsafe bool IsResumed {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='isResumed' and count(parameter)=0]"
			[Register ("isResumed", "()Z", "GetIsResumedHandler")]
			get {
				if (id_isResumed == IntPtr.Zero)
					id_isResumed = JNIEnv.GetStaticMethodID (class_ref, "isResumed", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isResumed);
				} finally {
				}
			}
		}

		/// <summary>
		/// Template for the string-taking wrappers below. Each looks up its ID once, creates a
		/// local Java string, makes the call, then deletes that reference in finally.
		/// </summary>
		static IntPtr id_addSecureActivity_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='addSecureActivity' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("addSecureActivity", "(Ljava/lang/String;)V", "")]
		public static unsafe void AddSecureActivity (string className)
		{
			if (id_addSecureActivity_Ljava_lang_String_ == IntPtr.Zero)
				id_addSecureActivity_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "addSecureActivity", "(Ljava/lang/String;)V");
			IntPtr native_className = JNIEnv.NewString (className);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_className);
				// Passing the created string handle rather than the managed string is what lets
				// the JNI call receive a java.lang.String.
				JNIEnv.CallStaticVoidMethod  (class_ref, id_addSecureActivity_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_className);
			}
		}

		/// <summary>
		/// The Rect wrapper is passed by its existing handle. No local reference is created, so
		/// there is nothing to delete and no try/finally is needed.
		/// </summary>
		static IntPtr id_addSecureRectangle_Landroid_graphics_Rect_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='addSecureRectangle' and count(parameter)=1 and parameter[1][@type='android.graphics.Rect']]"
		[Register ("addSecureRectangle", "(Landroid/graphics/Rect;)V", "")]
		public static unsafe void AddSecureRectangle (global::Android.Graphics.Rect pixelRect)
		{
			if (id_addSecureRectangle_Landroid_graphics_Rect_ == IntPtr.Zero)
				id_addSecureRectangle_Landroid_graphics_Rect_ = JNIEnv.GetStaticMethodID (class_ref, "addSecureRectangle", "(Landroid/graphics/Rect;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (pixelRect);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_addSecureRectangle_Landroid_graphics_Rect_, __args);
		}

		/// <summary>
		/// Hands the View's own handle to Java, and the managed wrapper keeps ownership of that
		/// reference afterwards.
		/// </summary>
		static IntPtr id_addSecureView_Landroid_view_View_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='addSecureView' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("addSecureView", "(Landroid/view/View;)V", "")]
		public static unsafe void AddSecureView (global::Android.Views.View view)
		{
			if (id_addSecureView_Landroid_view_View_ == IntPtr.Zero)
				id_addSecureView_Landroid_view_View_ = JNIEnv.GetStaticMethodID (class_ref, "addSecureView", "(Landroid/view/View;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (view);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_addSecureView_Landroid_view_View_, __args);
		}

		static IntPtr id_addSecureViews_ILandroid_app_Activity_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='addSecureViews' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='android.app.Activity']]"
		[Register ("addSecureViews", "(ILandroid/app/Activity;)V", "")]
		public static unsafe void AddSecureViews (int layoutId, global::Android.App.Activity activity)
		{
			if (id_addSecureViews_ILandroid_app_Activity_ == IntPtr.Zero)
				id_addSecureViews_ILandroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "addSecureViews", "(ILandroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (layoutId);
			__args [1] = new JValue (activity);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_addSecureViews_ILandroid_app_Activity_, __args);
		}

		/// <summary>
		/// Same shape as AddSecureView, but bound to the Java method whose parameter is a WebView,
		/// so its JNI signature and cached ID differ.
		/// </summary>
		static IntPtr id_addSecureWebView_Landroid_webkit_WebView_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='addSecureWebView' and count(parameter)=1 and parameter[1][@type='android.webkit.WebView']]"
		[Register ("addSecureWebView", "(Landroid/webkit/WebView;)V", "")]
		public static unsafe void AddSecureWebView (global::Android.Webkit.WebView view)
		{
			if (id_addSecureWebView_Landroid_webkit_WebView_ == IntPtr.Zero)
				id_addSecureWebView_Landroid_webkit_WebView_ = JNIEnv.GetStaticMethodID (class_ref, "addSecureWebView", "(Landroid/webkit/WebView;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (view);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_addSecureWebView_Landroid_webkit_WebView_, __args);
		}

		/// <summary>
		/// No arguments, so there is no argument array and no reference to release; the overload of
		/// CallStaticVoidMethod without arguments is used.
		/// </summary>
		static IntPtr id_clearAllAttributes;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='clearAllAttributes' and count(parameter)=0]"
		[Register ("clearAllAttributes", "()V", "")]
		public static void ClearAllAttributes ()
		{
			if (id_clearAllAttributes == IntPtr.Zero)
				id_clearAllAttributes = JNIEnv.GetStaticMethodID (class_ref, "clearAllAttributes", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_clearAllAttributes);
		}

		/// <summary>
		/// Forwards the name to Java clearAttribute. The name string is created and released
		/// exactly as in AddSecureActivity.
		/// </summary>
		static IntPtr id_clearAttribute_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='clearAttribute' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("clearAttribute", "(Ljava/lang/String;)V", "")]
		public static unsafe void ClearAttribute (string name)
		{
			if (id_clearAttribute_Ljava_lang_String_ == IntPtr.Zero)
				id_clearAttribute_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "clearAttribute", "(Ljava/lang/String;)V");
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_name);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_clearAttribute_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		/// <summary>
		/// The Java event method has three overloads, and each keeps its own cached ID because JNI
		/// resolves overloads by signature. This one sends only the name.
		/// </summary>
		static IntPtr id_event_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='event' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("event", "(Ljava/lang/String;)V", "")]
		public static unsafe void Event (string eventName)
		{
			if (id_event_Ljava_lang_String_ == IntPtr.Zero)
				id_event_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "event", "(Ljava/lang/String;)V");
			IntPtr native_eventName = JNIEnv.NewString (eventName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_eventName);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_event_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_eventName);
			}
		}

		/// <summary>
		/// The dictionary is turned into a local Java HashMap reference by ToLocalJniHandle. Both
		/// references created here are deleted in finally, in the order they were made.
		/// </summary>
		static IntPtr id_event_Ljava_lang_String_Ljava_util_HashMap_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='event' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.HashMap&lt;java.lang.String, java.lang.Object&gt;']]"
		[Register ("event", "(Ljava/lang/String;Ljava/util/HashMap;)V", "")]
		public static unsafe void Event (string eventName, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> parameters)
		{
			if (id_event_Ljava_lang_String_Ljava_util_HashMap_ == IntPtr.Zero)
				id_event_Ljava_lang_String_Ljava_util_HashMap_ = JNIEnv.GetStaticMethodID (class_ref, "event", "(Ljava/lang/String;Ljava/util/HashMap;)V");
			IntPtr native_eventName = JNIEnv.NewString (eventName);
			IntPtr native_parameters = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (parameters);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_eventName);
				__args [1] = new JValue (native_parameters);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_event_Ljava_lang_String_Ljava_util_HashMap_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_eventName);
				JNIEnv.DeleteLocalRef (native_parameters);
			}
		}

		/// <summary>
		/// Adds a long timestamp that is passed unchanged as a JNI J value in the third slot, after
		/// the name and the map.
		/// </summary>
		static IntPtr id_event_Ljava_lang_String_Ljava_util_HashMap_J;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='event' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.HashMap&lt;java.lang.String, java.lang.Object&gt;'] and parameter[3][@type='long']]"
		[Register ("event", "(Ljava/lang/String;Ljava/util/HashMap;J)V", "")]
		public static unsafe void Event (string eventName, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> parameters, long timestamp)
		{
			if (id_event_Ljava_lang_String_Ljava_util_HashMap_J == IntPtr.Zero)
				id_event_Ljava_lang_String_Ljava_util_HashMap_J = JNIEnv.GetStaticMethodID (class_ref, "event", "(Ljava/lang/String;Ljava/util/HashMap;J)V");
			IntPtr native_eventName = JNIEnv.NewString (eventName);
			IntPtr native_parameters = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (parameters);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_eventName);
				__args [1] = new JValue (native_parameters);
				__args [2] = new JValue (timestamp);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_event_Ljava_lang_String_Ljava_util_HashMap_J, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_eventName);
				JNIEnv.DeleteLocalRef (native_parameters);
			}
		}

		/// <summary>
		/// Returns the Java object for the name, wrapped as a plain Java.Lang.Object, which callers
		/// must cast or convert themselves. The result's local reference passes to the wrapper,
		/// while the name's reference is deleted in finally after the return value has been built.
		/// </summary>
		static IntPtr id_getAttribute_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='getAttribute' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getAttribute", "(Ljava/lang/String;)Ljava/lang/Object;", "")]
		public static unsafe global::Java.Lang.Object GetAttribute (string name)
		{
			if (id_getAttribute_Ljava_lang_String_ == IntPtr.Zero)
				id_getAttribute_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getAttribute", "(Ljava/lang/String;)Ljava/lang/Object;");
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_name);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getAttribute_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		/// <summary>
		/// Returns the Java boolean directly. The finally block runs after the value has been read,
		/// so freeing the name reference cannot affect the result.
		/// </summary>
		static IntPtr id_isSecureActivity_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='isSecureActivity' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isSecureActivity", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsSecureActivity (string className)
		{
			if (id_isSecureActivity_Ljava_lang_String_ == IntPtr.Zero)
				id_isSecureActivity_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "isSecureActivity", "(Ljava/lang/String;)Z");
			IntPtr native_className = JNIEnv.NewString (className);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_className);
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isSecureActivity_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_className);
			}
		}

		/// <summary>
		/// The Application is passed by its handle and the token as a new Java string. Only the
		/// token's reference is created here, so it is the only one deleted.
		/// </summary>
		static IntPtr id_launch_Landroid_app_Application_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='launch' and count(parameter)=2 and parameter[1][@type='android.app.Application'] and parameter[2][@type='java.lang.String']]"
		[Register ("launch", "(Landroid/app/Application;Ljava/lang/String;)V", "")]
		public static unsafe void Launch (global::Android.App.Application app, string appToken)
		{
			if (id_launch_Landroid_app_Application_Ljava_lang_String_ == IntPtr.Zero)
				id_launch_Landroid_app_Application_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "launch", "(Landroid/app/Application;Ljava/lang/String;)V");
			IntPtr native_appToken = JNIEnv.NewString (appToken);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (app);
				__args [1] = new JValue (native_appToken);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_launch_Landroid_app_Application_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_appToken);
			}
		}

		/// <summary>
		/// Same as the two-argument Launch, plus an options dictionary converted to a Java HashMap
		/// reference; both references created here are freed in finally.
		/// </summary>
		static IntPtr id_launch_Landroid_app_Application_Ljava_lang_String_Ljava_util_HashMap_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='launch' and count(parameter)=3 and parameter[1][@type='android.app.Application'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.util.HashMap&lt;java.lang.String, java.lang.Object&gt;']]"
		[Register ("launch", "(Landroid/app/Application;Ljava/lang/String;Ljava/util/HashMap;)V", "")]
		public static unsafe void Launch (global::Android.App.Application app, string appToken, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> options)
		{
			if (id_launch_Landroid_app_Application_Ljava_lang_String_Ljava_util_HashMap_ == IntPtr.Zero)
				id_launch_Landroid_app_Application_Ljava_lang_String_Ljava_util_HashMap_ = JNIEnv.GetStaticMethodID (class_ref, "launch", "(Landroid/app/Application;Ljava/lang/String;Ljava/util/HashMap;)V");
			IntPtr native_appToken = JNIEnv.NewString (appToken);
			IntPtr native_options = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (options);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (app);
				__args [1] = new JValue (native_appToken);
				__args [2] = new JValue (native_options);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_launch_Landroid_app_Application_Ljava_lang_String_Ljava_util_HashMap_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_appToken);
				JNIEnv.DeleteLocalRef (native_options);
			}
		}

		/// <summary>
		/// Message-only overload. The overload that also takes a level resolves to a different Java
		/// method and keeps a separate cached ID.
		/// </summary>
		static IntPtr id_log_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='log' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("log", "(Ljava/lang/String;)V", "")]
		public static unsafe void Log (string message)
		{
			if (id_log_Ljava_lang_String_ == IntPtr.Zero)
				id_log_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "log", "(Ljava/lang/String;)V");
			IntPtr native_message = JNIEnv.NewString (message);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_message);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_log_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_message);
			}
		}

		/// <summary>
		/// The level is a bound Java object passed by its handle, so only the message string needs
		/// releasing.
		/// </summary>
		static IntPtr id_log_Ljava_lang_String_Lcom_obviren_library_events_ObvirenLogLevel_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='log' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.obviren.library.events.ObvirenLogLevel']]"
		[Register ("log", "(Ljava/lang/String;Lcom/obviren/library/events/ObvirenLogLevel;)V", "")]
		public static unsafe void Log (string message, global::Com.Obviren.Library.Events.ObvirenLogLevel level)
		{
			if (id_log_Ljava_lang_String_Lcom_obviren_library_events_ObvirenLogLevel_ == IntPtr.Zero)
				id_log_Ljava_lang_String_Lcom_obviren_library_events_ObvirenLogLevel_ = JNIEnv.GetStaticMethodID (class_ref, "log", "(Ljava/lang/String;Lcom/obviren/library/events/ObvirenLogLevel;)V");
			IntPtr native_message = JNIEnv.NewString (message);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_message);
				__args [1] = new JValue (level);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_log_Ljava_lang_String_Lcom_obviren_library_events_ObvirenLogLevel_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_message);
			}
		}

		/// <summary>
		/// Also the sink for LogHandledException, which passes task exceptions here wrapped as
		/// XamarinManagedException.
		/// </summary>
		static IntPtr id_logException_Ljava_lang_Throwable_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='logException' and count(parameter)=1 and parameter[1][@type='java.lang.Throwable']]"
		[Register ("logException", "(Ljava/lang/Throwable;)V", "")]
		public static unsafe void LogException (global::Java.Lang.Throwable ex)
		{
			if (id_logException_Ljava_lang_Throwable_ == IntPtr.Zero)
				id_logException_Ljava_lang_Throwable_ = JNIEnv.GetStaticMethodID (class_ref, "logException", "(Ljava/lang/Throwable;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (ex);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_logException_Ljava_lang_Throwable_, __args);
		}

		/// <summary>
		/// Target of LogUnhandledException for runtime-raised exceptions. It is public, so callers
		/// can also report a Throwable of their own on this path.
		/// </summary>
		static IntPtr id_onUncaughtException_Ljava_lang_Thread_Ljava_lang_Throwable_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='onUncaughtException' and count(parameter)=2 and parameter[1][@type='java.lang.Thread'] and parameter[2][@type='java.lang.Throwable']]"
		[Register ("onUncaughtException", "(Ljava/lang/Thread;Ljava/lang/Throwable;)V", "")]
		public static unsafe void OnUncaughtException (global::Java.Lang.Thread thread, global::Java.Lang.Throwable throwable)
		{
			if (id_onUncaughtException_Ljava_lang_Thread_Ljava_lang_Throwable_ == IntPtr.Zero)
				id_onUncaughtException_Ljava_lang_Thread_Ljava_lang_Throwable_ = JNIEnv.GetStaticMethodID (class_ref, "onUncaughtException", "(Ljava/lang/Thread;Ljava/lang/Throwable;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (thread);
			__args [1] = new JValue (throwable);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onUncaughtException_Ljava_lang_Thread_Ljava_lang_Throwable_, __args);
		}

		/// <summary>
		/// Pause, Resume and IsResumed bind three separate Java methods, and this class keeps no
		/// state of its own for them.
		/// </summary>
		static IntPtr id_pause;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='pause' and count(parameter)=0]"
		[Register ("pause", "()V", "")]
		public static void Pause ()
		{
			if (id_pause == IntPtr.Zero)
				id_pause = JNIEnv.GetStaticMethodID (class_ref, "pause", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_pause);
		}

		/// <summary>
		/// Parameterless overload. The options overload below has its own cached ID because its JNI
		/// signature differs.
		/// </summary>
		static IntPtr id_relaunch;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='relaunch' and count(parameter)=0]"
		[Register ("relaunch", "()V", "")]
		public static void Relaunch ()
		{
			if (id_relaunch == IntPtr.Zero)
				id_relaunch = JNIEnv.GetStaticMethodID (class_ref, "relaunch", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_relaunch);
		}

		/// <summary>
		/// Only the converted options map is created here, so it is the single reference deleted in
		/// finally.
		/// </summary>
		static IntPtr id_relaunch_Ljava_util_HashMap_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='relaunch' and count(parameter)=1 and parameter[1][@type='java.util.HashMap&lt;java.lang.String, java.lang.Object&gt;']]"
		[Register ("relaunch", "(Ljava/util/HashMap;)V", "")]
		public static unsafe void Relaunch (global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object> options)
		{
			if (id_relaunch_Ljava_util_HashMap_ == IntPtr.Zero)
				id_relaunch_Ljava_util_HashMap_ = JNIEnv.GetStaticMethodID (class_ref, "relaunch", "(Ljava/util/HashMap;)V");
			IntPtr native_options = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (options);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_options);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_relaunch_Ljava_util_HashMap_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_options);
			}
		}

		/// <summary>
		/// Takes no arguments, so nothing is converted or released. Compare AllSecureRectangles,
		/// which reads the Java list back.
		/// </summary>
		static IntPtr id_removeAllSecureRectangles;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='removeAllSecureRectangles' and count(parameter)=0]"
		[Register ("removeAllSecureRectangles", "()V", "")]
		public static void RemoveAllSecureRectangles ()
		{
			if (id_removeAllSecureRectangles == IntPtr.Zero)
				id_removeAllSecureRectangles = JNIEnv.GetStaticMethodID (class_ref, "removeAllSecureRectangles", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_removeAllSecureRectangles);
		}

		/// <summary>
		/// Same marshalling as AddSecureActivity: one local string that is created, passed and
		/// deleted in finally.
		/// </summary>
		static IntPtr id_removeSecureActivity_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='removeSecureActivity' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("removeSecureActivity", "(Ljava/lang/String;)V", "")]
		public static unsafe void RemoveSecureActivity (string className)
		{
			if (id_removeSecureActivity_Ljava_lang_String_ == IntPtr.Zero)
				id_removeSecureActivity_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "removeSecureActivity", "(Ljava/lang/String;)V");
			IntPtr native_className = JNIEnv.NewString (className);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_className);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_removeSecureActivity_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_className);
			}
		}

		/// <summary>
		/// Passes the Rect by its existing handle, as AddSecureRectangle does; no reference is
		/// created here.
		/// </summary>
		static IntPtr id_removeSecureRectangle_Landroid_graphics_Rect_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='removeSecureRectangle' and count(parameter)=1 and parameter[1][@type='android.graphics.Rect']]"
		[Register ("removeSecureRectangle", "(Landroid/graphics/Rect;)V", "")]
		public static unsafe void RemoveSecureRectangle (global::Android.Graphics.Rect pixelRect)
		{
			if (id_removeSecureRectangle_Landroid_graphics_Rect_ == IntPtr.Zero)
				id_removeSecureRectangle_Landroid_graphics_Rect_ = JNIEnv.GetStaticMethodID (class_ref, "removeSecureRectangle", "(Landroid/graphics/Rect;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (pixelRect);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_removeSecureRectangle_Landroid_graphics_Rect_, __args);
		}

		/// <summary>
		/// Counterpart of AddSecureView, with the View passed by its handle and owned by its
		/// wrapper.
		/// </summary>
		static IntPtr id_removeSecureView_Landroid_view_View_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='removeSecureView' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register ("removeSecureView", "(Landroid/view/View;)V", "")]
		public static unsafe void RemoveSecureView (global::Android.Views.View view)
		{
			if (id_removeSecureView_Landroid_view_View_ == IntPtr.Zero)
				id_removeSecureView_Landroid_view_View_ = JNIEnv.GetStaticMethodID (class_ref, "removeSecureView", "(Landroid/view/View;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (view);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_removeSecureView_Landroid_view_View_, __args);
		}

		/// <summary>
		/// No arguments and no references to manage; the state change happens entirely in the Java
		/// method.
		/// </summary>
		static IntPtr id_resume;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='resume' and count(parameter)=0]"
		[Register ("resume", "()V", "")]
		public static void Resume ()
		{
			if (id_resume == IntPtr.Zero)
				id_resume = JNIEnv.GetStaticMethodID (class_ref, "resume", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_resume);
		}

		/// <summary>
		/// The value must already be a Java.Lang.Object and is passed by its handle, while only the
		/// name becomes a new local string reference. It is paired by name with GetAttribute and
		/// ClearAttribute.
		/// </summary>
		static IntPtr id_setAttribute_Ljava_lang_String_Ljava_lang_Object_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='setAttribute' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
		[Register ("setAttribute", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
		public static unsafe void SetAttribute (string name, global::Java.Lang.Object value)
		{
			if (id_setAttribute_Ljava_lang_String_Ljava_lang_Object_ == IntPtr.Zero)
				id_setAttribute_Ljava_lang_String_Ljava_lang_Object_ = JNIEnv.GetStaticMethodID (class_ref, "setAttribute", "(Ljava/lang/String;Ljava/lang/Object;)V");
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_name);
				__args [1] = new JValue (value);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setAttribute_Ljava_lang_String_Ljava_lang_Object_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		/// <summary>
		/// One string argument, created as a local reference and released in finally like the other
		/// single-string wrappers.
		/// </summary>
		static IntPtr id_setDefaultFeedbackGreeting_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='setDefaultFeedbackGreeting' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setDefaultFeedbackGreeting", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetDefaultFeedbackGreeting (string greeting)
		{
			if (id_setDefaultFeedbackGreeting_Ljava_lang_String_ == IntPtr.Zero)
				id_setDefaultFeedbackGreeting_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setDefaultFeedbackGreeting", "(Ljava/lang/String;)V");
			IntPtr native_greeting = JNIEnv.NewString (greeting);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_greeting);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setDefaultFeedbackGreeting_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_greeting);
			}
		}

		/// <summary>
		/// Takes the managed interface type, while the JNI signature names the Java LogFilter type;
		/// Java receives the handle of the implementation passed in.
		/// </summary>
		static IntPtr id_setLogFilter_Lcom_obviren_library_logs_LogFilter_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='setLogFilter' and count(parameter)=1 and parameter[1][@type='com.obviren.library.logs.LogFilter']]"
		[Register ("setLogFilter", "(Lcom/obviren/library/logs/LogFilter;)V", "")]
		public static unsafe void SetLogFilter (global::Com.Obviren.Library.Logs.ILogFilter filter)
		{
			if (id_setLogFilter_Lcom_obviren_library_logs_LogFilter_ == IntPtr.Zero)
				id_setLogFilter_Lcom_obviren_library_logs_LogFilter_ = JNIEnv.GetStaticMethodID (class_ref, "setLogFilter", "(Lcom/obviren/library/logs/LogFilter;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (filter);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setLogFilter_Lcom_obviren_library_logs_LogFilter_, __args);
		}

		/// <summary>
		/// Static setter that the NewFeedback event also drives. Adding the first handler passes a
		/// new implementor here, and removing the last handler passes null.
		/// </summary>
		static IntPtr id_setOnNewFeedbackListener_Lcom_obviren_library_feedback_OnNewFeedbackListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='setOnNewFeedbackListener' and count(parameter)=1 and parameter[1][@type='com.obviren.library.feedback.OnNewFeedbackListener']]"
		[Register ("setOnNewFeedbackListener", "(Lcom/obviren/library/feedback/OnNewFeedbackListener;)V", "")]
		public static unsafe void SetOnNewFeedbackListener (global::Com.Obviren.Library.Feedback.IOnNewFeedbackListener listener)
		{
			if (id_setOnNewFeedbackListener_Lcom_obviren_library_feedback_OnNewFeedbackListener_ == IntPtr.Zero)
				id_setOnNewFeedbackListener_Lcom_obviren_library_feedback_OnNewFeedbackListener_ = JNIEnv.GetStaticMethodID (class_ref, "setOnNewFeedbackListener", "(Lcom/obviren/library/feedback/OnNewFeedbackListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setOnNewFeedbackListener_Lcom_obviren_library_feedback_OnNewFeedbackListener_, __args);
		}
		/// <summary>
		/// Weak reference to the implementor created for NewFeedback, held per instance of this
		/// class. EventHelper uses it to find the live implementor, so later handlers join it
		/// instead of creating another listener.
		/// </summary>
		WeakReference weak_implementor_SetOnNewFeedbackListener;

		/// <summary>
		/// Adapts the static listener setter to .NET event syntax through EventHelper.
		/// </summary>
		public event global::System.EventHandler<global::Com.Obviren.Library.Feedback.NewFeedbackEventArgs> NewFeedback {
			add {
				// Reuses the implementor found through the weak reference, or creates one with
				// __CreateIOnNewFeedbackListenerImplementor and registers it through
				// SetOnNewFeedbackListener. It then appends value to that implementor's Handler.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Obviren.Library.Feedback.IOnNewFeedbackListener, global::Com.Obviren.Library.Feedback.IOnNewFeedbackListenerImplementor>(
						ref weak_implementor_SetOnNewFeedbackListener,
						__CreateIOnNewFeedbackListenerImplementor,
						SetOnNewFeedbackListener,
						(__h) => __h.Handler += value);
			}
			remove {
				// Removes value from the implementor's Handler. Once __IsEmpty reports that no
				// handlers remain, the Java listener is cleared by calling
				// SetOnNewFeedbackListener with null.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Obviren.Library.Feedback.IOnNewFeedbackListener, global::Com.Obviren.Library.Feedback.IOnNewFeedbackListenerImplementor>(
						ref weak_implementor_SetOnNewFeedbackListener,
						global::Com.Obviren.Library.Feedback.IOnNewFeedbackListenerImplementor.__IsEmpty,
						__v => SetOnNewFeedbackListener (null),
						(__h) => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Factory handed to EventHelper, called only when no live implementor exists; the new
		/// implementor is given this instance.
		/// </summary>
		global::Com.Obviren.Library.Feedback.IOnNewFeedbackListenerImplementor __CreateIOnNewFeedbackListenerImplementor ()
		{
			return new global::Com.Obviren.Library.Feedback.IOnNewFeedbackListenerImplementor (this);
		}

		/// <summary>
		/// The provider's handle is passed as the only argument, and no reference is created or
		/// released here.
		/// </summary>
		static IntPtr id_setReportAttachmentsProvider_Lcom_obviren_library_attachment_ReportAttachmentsProvider_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='setReportAttachmentsProvider' and count(parameter)=1 and parameter[1][@type='com.obviren.library.attachment.ReportAttachmentsProvider']]"
		[Register ("setReportAttachmentsProvider", "(Lcom/obviren/library/attachment/ReportAttachmentsProvider;)V", "")]
		public static unsafe void SetReportAttachmentsProvider (global::Com.Obviren.Library.Attachment.IReportAttachmentsProvider provider)
		{
			if (id_setReportAttachmentsProvider_Lcom_obviren_library_attachment_ReportAttachmentsProvider_ == IntPtr.Zero)
				id_setReportAttachmentsProvider_Lcom_obviren_library_attachment_ReportAttachmentsProvider_ = JNIEnv.GetStaticMethodID (class_ref, "setReportAttachmentsProvider", "(Lcom/obviren/library/attachment/ReportAttachmentsProvider;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (provider);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_setReportAttachmentsProvider_Lcom_obviren_library_attachment_ReportAttachmentsProvider_, __args);
		}

		/// <summary>
		/// The Context is passed by its handle, so the call needs no try/finally.
		/// </summary>
		static IntPtr id_showFeedbackActivity_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='showFeedbackActivity' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("showFeedbackActivity", "(Landroid/content/Context;)V", "")]
		public static unsafe void ShowFeedbackActivity (global::Android.Content.Context context)
		{
			if (id_showFeedbackActivity_Landroid_content_Context_ == IntPtr.Zero)
				id_showFeedbackActivity_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "showFeedbackActivity", "(Landroid/content/Context;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (context);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_showFeedbackActivity_Landroid_content_Context_, __args);
		}

		/// <summary>
		/// Parameterless overload. The three-argument overload below has its own cached ID.
		/// </summary>
		static IntPtr id_showReportDialog;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='showReportDialog' and count(parameter)=0]"
		[Register ("showReportDialog", "()V", "")]
		public static void ShowReportDialog ()
		{
			if (id_showReportDialog == IntPtr.Zero)
				id_showReportDialog = JNIEnv.GetStaticMethodID (class_ref, "showReportDialog", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_showReportDialog);
		}

		/// <summary>
		/// Both strings are created before the try and deleted in finally in creation order. The
		/// severity is a bound Java object passed by its handle in the third slot.
		/// </summary>
		static IntPtr id_showReportDialog_Ljava_lang_String_Ljava_lang_String_Lcom_obviren_library_data_IssueSeverity_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='showReportDialog' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.obviren.library.data.IssueSeverity']]"
		[Register ("showReportDialog", "(Ljava/lang/String;Ljava/lang/String;Lcom/obviren/library/data/IssueSeverity;)V", "")]
		public static unsafe void ShowReportDialog (string summary, string description, global::Com.Obviren.Library.Data.IssueSeverity severity)
		{
			if (id_showReportDialog_Ljava_lang_String_Ljava_lang_String_Lcom_obviren_library_data_IssueSeverity_ == IntPtr.Zero)
				id_showReportDialog_Ljava_lang_String_Ljava_lang_String_Lcom_obviren_library_data_IssueSeverity_ = JNIEnv.GetStaticMethodID (class_ref, "showReportDialog", "(Ljava/lang/String;Ljava/lang/String;Lcom/obviren/library/data/IssueSeverity;)V");
			IntPtr native_summary = JNIEnv.NewString (summary);
			IntPtr native_description = JNIEnv.NewString (description);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_summary);
				__args [1] = new JValue (native_description);
				__args [2] = new JValue (severity);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_showReportDialog_Ljava_lang_String_Ljava_lang_String_Lcom_obviren_library_data_IssueSeverity_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_summary);
				JNIEnv.DeleteLocalRef (native_description);
			}
		}

		/// <summary>
		/// No arguments, so no argument array is built and only the cached ID and the class handle
		/// are used.
		/// </summary>
		static IntPtr id_stop;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='stop' and count(parameter)=0]"
		[Register ("stop", "()V", "")]
		public static void Stop ()
		{
			if (id_stop == IntPtr.Zero)
				id_stop = JNIEnv.GetStaticMethodID (class_ref, "stop", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_stop);
		}

		/// <summary>
		/// Same shape as SetAttribute: one string is created and released, and one Java object is
		/// passed by its handle.
		/// </summary>
		static IntPtr id_trace_Ljava_lang_String_Ljava_lang_Object_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='trace' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
		[Register ("trace", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
		public static unsafe void Trace (string traceName, global::Java.Lang.Object value)
		{
			if (id_trace_Ljava_lang_String_Ljava_lang_Object_ == IntPtr.Zero)
				id_trace_Ljava_lang_String_Ljava_lang_Object_ = JNIEnv.GetStaticMethodID (class_ref, "trace", "(Ljava/lang/String;Ljava/lang/Object;)V");
			IntPtr native_traceName = JNIEnv.NewString (traceName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_traceName);
				__args [1] = new JValue (value);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_trace_Ljava_lang_String_Ljava_lang_Object_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_traceName);
			}
		}

		/// <summary>
		/// Same arguments and marshalling as the three-argument ShowReportDialog, bound instead to
		/// the Java upload method.
		/// </summary>
		static IntPtr id_upload_Ljava_lang_String_Ljava_lang_String_Lcom_obviren_library_data_IssueSeverity_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library']/class[@name='Obviren']/method[@name='upload' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.obviren.library.data.IssueSeverity']]"
		[Register ("upload", "(Ljava/lang/String;Ljava/lang/String;Lcom/obviren/library/data/IssueSeverity;)V", "")]
		public static unsafe void Upload (string summary, string description, global::Com.Obviren.Library.Data.IssueSeverity severity)
		{
			if (id_upload_Ljava_lang_String_Ljava_lang_String_Lcom_obviren_library_data_IssueSeverity_ == IntPtr.Zero)
				id_upload_Ljava_lang_String_Ljava_lang_String_Lcom_obviren_library_data_IssueSeverity_ = JNIEnv.GetStaticMethodID (class_ref, "upload", "(Ljava/lang/String;Ljava/lang/String;Lcom/obviren/library/data/IssueSeverity;)V");
			IntPtr native_summary = JNIEnv.NewString (summary);
			IntPtr native_description = JNIEnv.NewString (description);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_summary);
				__args [1] = new JValue (native_description);
				__args [2] = new JValue (severity);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_upload_Ljava_lang_String_Ljava_lang_String_Lcom_obviren_library_data_IssueSeverity_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_summary);
				JNIEnv.DeleteLocalRef (native_description);
			}
		}
	}
}
