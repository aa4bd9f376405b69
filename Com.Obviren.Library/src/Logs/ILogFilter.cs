using System;
using Android.Runtime;

namespace Com.Obviren.Library.Logs {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.obviren.library.logs']/interface[@name='LogFilter']"
	[Register ("com/obviren/library/logs/LogFilter")]
	public partial interface ILogFilter : IJavaObject {
	}
}
