using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Obviren.Library.Feedback {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.obviren.library.feedback']/interface[@name='OnNewFeedbackListener']"
	[Register ("com/obviren/library/feedback/OnNewFeedbackListener")]
	public partial interface IOnNewFeedbackListener : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.feedback']/interface[@name='OnNewFeedbackListener']/method[@name='onNewFeedback' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;java.lang.String&gt;']]"
		[Register ("onNewFeedback", "(Ljava/util/List;)V", "")]
		void OnNewFeedback (IList<string> messages);
	}

	/// <summary>
	/// Carries the feedback messages passed to onNewFeedback unchanged.
	/// </summary>
	public class NewFeedbackEventArgs : global::System.EventArgs {
		public NewFeedbackEventArgs (IList<string> messages)
		{
			this.messages = messages;
		}

		IList<string> messages;
		public IList<string> Messages {
			get { return messages; }
		}
	}

	/// <summary>
	/// Java-side peer registered under a mono/ package name. The SDK holds this object as its
	/// OnNewFeedbackListener and its calls reach the managed Handler (Obviren.NewFeedback).
	/// </summary>
	[global::Android.Runtime.Register ("mono/com/obviren/library/feedback/OnNewFeedbackListenerImplementor")]
	internal sealed class IOnNewFeedbackListenerImplementor : global::Java.Lang.Object, IOnNewFeedbackListener {
		object sender;

		public global::System.EventHandler<NewFeedbackEventArgs> Handler;

		public IOnNewFeedbackListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/obviren/library/feedback/OnNewFeedbackListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public void OnNewFeedback (IList<string> messages)
		{
			global::System.EventHandler<NewFeedbackEventArgs> __h = Handler;
			if (__h != null)
				__h (sender, new NewFeedbackEventArgs (messages));
		}

		internal static bool __IsEmpty (IOnNewFeedbackListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
