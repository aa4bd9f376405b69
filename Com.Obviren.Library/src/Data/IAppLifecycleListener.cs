using System;
using Android.Runtime;

namespace Com.Obviren.Library.Data {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.obviren.library.data']/interface[@name='AppLifecycleListener']"
	[Register ("com/obviren/library/data/AppLifecycleListener", "", "Com.Obviren.Library.Data.IAppLifecycleListenerInvoker")]
	public partial interface IAppLifecycleListener : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.obviren.library.data']/interface[@name='AppLifecycleListener']/method[@name='onFirstActivityCreated' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
		[Register ("onFirstActivityCreated", "(Landroid/os/Bundle;)V", "GetOnFirstActivityCreated_Landroid_os_Bundle_Handler:Com.Obviren.Library.Data.IAppLifecycleListenerInvoker, Com.Obviren.Library")]
		void OnFirstActivityCreated (global::Android.OS.Bundle p0);
	}
}
