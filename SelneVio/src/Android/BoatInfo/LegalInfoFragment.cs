/*
 * Shows the bundled legal page from the app's assets in a web view and sets the toolbar title for
 * the legal info item.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Webkit;

namespace SelneVio.Android.BoatInfo
{
	public class LegalInfoFragment : Fragment
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_legal_webview, container, false);
			(Activity as MainActivity).UpdateToolBarTitle(Resource.Id.itemLegalInfo);

			var webView = view.FindViewById<WebView>(Resource.Id.webView_legal);
			webView.LoadUrl("file:///android_asset/legal.html");

			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		public override void OnPause()
		{
			base.OnPause();
		}
	}
}
