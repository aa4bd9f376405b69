/*
 * Shows the FAQ page in a WebView inside the main activity, with a toolbar menu that either
 * reloads the page or opens the same address in an external app. HasOptionsMenu is set in OnCreate
 * so the fragment's menu items are added and their clicks reach OnOptionsItemSelected.
 */
using System;

using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Content;

namespace SelneVio.Android
{
    public class FaqFragment : global::Android.Support.V4.App.Fragment
    {
        private string _faqUrl = "https://www.marine-dashboard.example/en-en/for-owners/parts/accessories/EasyConnectFAQ.html";

        private WebView _webView;
        private IMenu _optionsMenu;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;

        }
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.faqtoolbarmenu, menu);
            _optionsMenu = menu;
            base.OnCreateOptionsMenu(menu, inflater);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.frag_faq, container, false);
            ((MainActivity)Activity).UpdateToolBarTitle(Resource.Id.fragment_faq);
            _webView = view.FindViewById<WebView>(Resource.Id.fragment_faq_webview);
            // A plain WebViewClient keeps link navigation inside this WebView instead of handing
            // it to a browser.
            _webView.SetWebViewClient(new WebViewClient());
            _webView.Settings.JavaScriptEnabled = true;
            _webView.LoadUrl(_faqUrl);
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

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            switch (id)
            {
                case Resource.Id.menuReload:
                    _webView.Reload();
                    return true;
                case Resource.Id.menuOpenExternal:
                    // ActionView with the page address lets the system choose the app that opens
                    // it, typically a browser.
                    var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(_faqUrl));
                    StartActivity(intent);
                    return true;                
                default:
                    // Unhandled items fall through so the activity or other fragments can handle
                    // them.
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
