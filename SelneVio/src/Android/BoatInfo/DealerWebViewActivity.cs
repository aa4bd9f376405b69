/*
 * Shows a dealer-finder web page inside the app. OnCreate sets up a toolbar with an up arrow and a
 * localized title, then loads a fixed page into an embedded WebView. The toolbar menu can close
 * the screen, reload the page, or pass the same fixed address to another app through a view
 * intent. A touch outside a focused text field clears its focus and hides the soft keyboard.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Plugin.Settings.Abstractions;
using Uri = Android.Net.Uri;


namespace SelneVio.Android.BoatInfo
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", WindowSoftInputMode = SoftInput.StateUnchanged, Label = "DealerWebViewActivity")]
    public class DealerWebViewActivity : BaseActivity
    {
        private WebView _localWebView;
        /// <summary>
        /// Loaded on create and reused by the external-view action. That action therefore opens
        /// this starting page, not the page the user has browsed to since.
        /// </summary>
        private string _findDealerUrl = "http://www.marine-dealers.example/brand/en-en/contact/dealers.html";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activityWebView);

            // Support T3 Toolbar Config.
            var t3Toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.t3Toolbar);
            SetSupportActionBar(t3Toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            var toolbarTitleTextView = FindViewById<TextView>(Resource.Id.t3_txt_title);
            toolbarTitleTextView.Text = GetString(Resource.String.find_dealer_title);

            _localWebView = FindViewById<WebView>(Resource.Id.findDealerWebView);
            // A plain WebViewClient keeps link navigation inside this WebView instead of handing
            // it to a browser app. JavaScript is switched on before the first load.
            _localWebView.SetWebViewClient(new WebViewClient());
            _localWebView.Settings.JavaScriptEnabled = true;
            _localWebView.LoadUrl(_findDealerUrl);
        }

        public override void OnBackPressed()
        {
            // Closes the screen at once rather than stepping back through the WebView's page
            // history.
            Finish();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.web_view_menu, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;

            switch (id)
            {
                case global::Android.Resource.Id.Home:
                    Finish();
                    break;
                case Resource.Id.action_refresh:
                    _localWebView.Reload();
                    break;
                case Resource.Id.action_external_webview:
                    var intent = new Intent(Intent.ActionView, Uri.Parse(_findDealerUrl));
                    StartActivity(intent);
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }

            // Handled items still call the base implementation, and its result is what gets
            // returned.
            return base.OnOptionsItemSelected(item);
        }

        // Clear focus and remove soft keyboard if tapped outside of editable text.
        public override bool DispatchTouchEvent(MotionEvent ev)
        {

            // Only a press-down while a text field has focus is checked. Every event is still
            // passed on to normal dispatch, whether or not the keyboard was hidden.
            if (ev.Action == MotionEventActions.Down && CurrentFocus is EditText)
            {
                var view = CurrentFocus;
                var r = new global::Android.Graphics.Rect();
                view.GetGlobalVisibleRect(r);

                if (r.Contains((int)ev.RawX, (int)ev.RawY))
                    return base.DispatchTouchEvent(ev);

                HideKeyboard(view);

                return base.DispatchTouchEvent(ev);
            }

            return base.DispatchTouchEvent(ev);
        }

        private void HideKeyboard(View view)
        {
            // Focus is cleared first, then the keyboard is hidden using the window token of the
            // field that had focus.
            view.ClearFocus();
            var inputManager = (global::Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService);
            inputManager.HideSoftInputFromWindow(view.WindowToken, global::Android.Views.InputMethods.HideSoftInputFlags.None);

        }

    }
}
