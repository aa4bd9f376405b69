using System;
using Android.Runtime;

namespace Com.Obviren.Library.Data {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.obviren.library.data']/interface[@name='NotOnlyDialogClosedListener']"
	[Register ("com/obviren/library/data/NotOnlyDialogClosedListener", "", "Com.Obviren.Library.Data.INotOnlyDialogClosedListenerInvoker")]
	public partial interface INotOnlyDialogClosedListener : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.data']/interface[@name='NotOnlyDialogClosedListener']/method[@name='onNotOnlyDialogClosed' and count(parameter)=0]"
		[Register ("onNotOnlyDialogClosed", "()V", "GetOnNotOnlyDialogClosedHandler:Com.Obviren.Library.Data.INotOnlyDialogClosedListenerInvoker, Com.Obviren.Library")]
		void OnNotOnlyDialogClosed ();
	}
}
