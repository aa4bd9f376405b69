/*
 * Managed peer of the Java enum ObvirenLogLevel. It only wraps Java references passed to its
 * internal constructor, and the Java class is looked up through class_ref.
 */
using System;
using Android.Runtime;

namespace Com.Obviren.Library.Events {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.obviren.library.events']/class[@name='ObvirenLogLevel']"
	[Register ("com/obviren/library/events/ObvirenLogLevel", DoNotGenerateAcw=true)]
	public sealed class ObvirenLogLevel : global::Java.Lang.Enum {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass fills java_class_handle on the first call and reuses it after that.
				return JNIEnv.FindClass ("com/obviren/library/events/ObvirenLogLevel", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ObvirenLogLevel); }
		}

		internal ObvirenLogLevel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
