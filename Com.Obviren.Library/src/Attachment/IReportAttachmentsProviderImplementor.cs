/*
 * Lets managed code use a Java object that implements ReportAttachmentsProvider as an
 * IReportAttachmentsProvider. The constructor first checks the handle against the Java interface,
 * then keeps a global reference to the object's concrete class, and GetAttachments looks up its
 * method ID on that class. Dispose releases that global reference. The static n_ method and its
 * handler route Java calls to a managed implementation, and they convert the returned list to a
 * Java list handle.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Obviren.Library.Attachment {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.obviren.library.attachment']/interface[@name='ReportAttachmentsProvider']"
	[Register ("com/obviren/library/attachment/ReportAttachmentsProvider", DoNotGenerateAcw=true)]
	internal class IReportAttachmentsProviderInvoker : global::Java.Lang.Object, IReportAttachmentsProvider {

		/// <summary>
		/// The interface class is used only by Validate; method lookups use the instance class_ref
		/// instead.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/obviren/library/attachment/ReportAttachmentsProvider");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IReportAttachmentsProviderInvoker); }
		}

		/// <summary>
		/// Hides the base GetObject so callers get the handle typed as the interface.
		/// </summary>
		public static new IReportAttachmentsProvider GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IReportAttachmentsProvider> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle whose object does not implement the Java
		/// interface throws InvalidCastException, naming both types, before any wrapper state is
		/// set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.obviren.library.attachment.ReportAttachmentsProvider"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing class_ref after the delete means a repeated Dispose does not delete the same
			// global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		IntPtr class_ref;
		public IReportAttachmentsProviderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that is only valid during the current JNI
			// call, so it is promoted to a global reference and the local one is deleted.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getAttachments_Lcom_obviren_library_attachment_Report_;
		/// <summary>
		/// This is per instance rather than static, because it is looked up on this object's
		/// concrete class.
		/// </summary>
		IntPtr id_getAttachments_Lcom_obviren_library_attachment_Report_;

		static Delegate GetGetAttachments_Lcom_obviren_library_attachment_Report_Handler ()
		{
			if (cb_getAttachments_Lcom_obviren_library_attachment_Report_ == null)
				cb_getAttachments_Lcom_obviren_library_attachment_Report_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetAttachments_Lcom_obviren_library_attachment_Report_);
			return cb_getAttachments_Lcom_obviren_library_attachment_Report_;
		}

		/// <summary>
		/// A Java call is converted to a managed GetAttachments call, and the managed list it
		/// returns becomes a new local Java list handle.
		/// </summary>
		static IntPtr n_GetAttachments_Lcom_obviren_library_attachment_Report_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Obviren.Library.Attachment.IReportAttachmentsProvider __this = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.IReportAttachmentsProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Com.Obviren.Library.Attachment.Report p0 = global::Java.Lang.Object.GetObject<Com.Obviren.Library.Attachment.Report> (native_p0, JniHandleOwnership.DoNotTransfer);
			IList<Com.Obviren.Library.Attachment.CustomAttachment> __ret = __this.GetAttachments (p0);
			return JavaList<Com.Obviren.Library.Attachment.CustomAttachment>.ToLocalJniHandle (__ret);
		}

		public unsafe global::System.Collections.Generic.IList<global::Com.Obviren.Library.Attachment.CustomAttachment> GetAttachments (global::Com.Obviren.Library.Attachment.Report p0)
		{
			if (id_getAttachments_Lcom_obviren_library_attachment_Report_ == IntPtr.Zero)
				id_getAttachments_Lcom_obviren_library_attachment_Report_ = JNIEnv.GetMethodID (class_ref, "getAttachments", "(Lcom/obviren/library/attachment/Report;)Ljava/util/ArrayList;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// FromJniHandle takes over the returned local reference and presents the Java list as
			// a managed IList of attachments.
			global::System.Collections.Generic.IList<global::Com.Obviren.Library.Attachment.CustomAttachment> __ret = global::Android.Runtime.JavaList<global::Com.Obviren.Library.Attachment.CustomAttachment>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getAttachments_Lcom_obviren_library_attachment_Report_, __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

	}
}
