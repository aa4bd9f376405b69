using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Obviren.Library.Attachment {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.obviren.library.attachment']/interface[@name='ReportAttachmentsProvider']"
	[Register ("com/obviren/library/attachment/ReportAttachmentsProvider", "", "Com.Obviren.Library.Attachment.IReportAttachmentsProviderInvoker")]
	public partial interface IReportAttachmentsProvider : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.attachment']/interface[@name='ReportAttachmentsProvider']/method[@name='getAttachments' and count(parameter)=1 and parameter[1][@type='com.obviren.library.attachment.Report']]"
		[Register ("getAttachments", "(Lcom/obviren/library/attachment/Report;)Ljava/util/ArrayList;", "GetGetAttachments_Lcom_obviren_library_attachment_Report_Handler:Com.Obviren.Library.Attachment.IReportAttachmentsProviderInvoker, Com.Obviren.Library")]
		IList<global::Com.Obviren.Library.Attachment.CustomAttachment> GetAttachments (global::Com.Obviren.Library.Attachment.Report p0);
	}
}
