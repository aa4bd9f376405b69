/*
 * Shows the captain's status page: active fault codes, Bluetooth/EVC/NMEA link icons, an
 * interface-update panel, and a menu action for emailing a dealer. It builds the RecyclerView with
 * a FaultCodeAdapter and divider decoration, creates StatusCaptainPresenter, then acts as that
 * presenter's view. Four view methods post their widget work through Activity.RunOnUiThread; the
 * others touch widgets directly and so expect the UI thread. The presenter starts on resume if the
 * page is visible or whenever it becomes visible, and stops on pause or when hidden.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Content.Res;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using SelneVio.Android.HomeView.HomeStatus.Detailed;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.OAD;
using Dialog = Android.App.Dialog;
using Uri = Android.Net.Uri;

namespace SelneVio.Android.CaptainView.CaptainStatus
{
    public class StatusCaptainFragment : Fragment, IView
    {
        private IPresenter _presenter;
        private RecyclerView _recyclerView;
        private RecyclerView.LayoutManager _layoutManager;
        private FaultCodeAdapter _faultCodeAdapter;
        private ConstraintLayout _statusUnavailableView;
        private LinearLayout _statusView;
        private LinearLayout _interfaceUpdateContainer;
        private ImageView _bleStatusImage;
        private ImageView _evcStatusImage;
        private ImageView _nmeaStatusImage;
        private Button _showHomeStatusBtn;
        private TextView _interfaceUpdateHeader;
        private TextView _interfaceUpdateAvailableVersionValue;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this flag Android never calls the fragment's menu callbacks, and the email
            // action would not appear.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.status_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.status_captain_layout, container, false);
            _layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            BindViews(view);
            // Created after BindViews and before the adapter, because the adapter keeps the
            // presenter as its data source and the presenter's calls land on the bound widgets.
            _presenter = new StatusCaptainPresenter(this);
            _recyclerView.SetLayoutManager(_layoutManager);
            var faultCodeDivider = AppCompatResources.GetDrawable(Context, Resource.Drawable.faulcodes_divider);
            // Reserves and paints one divider drawable below every row.
            _recyclerView.AddItemDecoration(new VerticalSpaceItemDecoration(faultCodeDivider));
            _faultCodeAdapter = new FaultCodeAdapter(_presenter);
            _recyclerView.SetAdapter(_faultCodeAdapter);
            _showHomeStatusBtn.Click += _showHomeStatusBtn_Click;
            _interfaceUpdateContainer.Click += InterfaceUpdateClicked;
            return view;
        }

        private void BindViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.faultCodesList);
            _interfaceUpdateContainer = view.FindViewById<LinearLayout>(Resource.Id.interfaceUpdateSection);
            _statusView = view.FindViewById<LinearLayout>(Resource.Id.statusView);
            _statusUnavailableView = view.FindViewById<ConstraintLayout>(Resource.Id.statusUnavailableView);
            _bleStatusImage = view.FindViewById<ImageView>(Resource.Id.bluetoothStatus);
            _evcStatusImage = view.FindViewById<ImageView>(Resource.Id.evcStatus);
            _nmeaStatusImage = view.FindViewById<ImageView>(Resource.Id.nmeaStatus);
            _showHomeStatusBtn = view.FindViewById<Button>(Resource.Id.btn_showHomeMap);
            _interfaceUpdateHeader = view.FindViewById<TextView>(Resource.Id.interfaceUpdateHeader);
            _interfaceUpdateAvailableVersionValue = view.FindViewById<TextView>(Resource.Id.txt_interfaceUpdateAvailableVersionValue);
        }

        public void ShowInterfaceUpdateSection(bool show)
        {
            // The version text is filled in even when the section is hidden, so
            // MostRecentSoftwarePackage.MostRecent must be set whenever this is called.
            _interfaceUpdateAvailableVersionValue.Text = Resources.GetString(Resource.String.interfaceUpdateFoundDescription, GetLatestDongleVersion());
            _interfaceUpdateContainer.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            _interfaceUpdateHeader.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
        }

        private string GetLatestDongleVersion()
        {
            return MostRecentSoftwarePackage.MostRecent.Version.ToString();
        }

        private void InterfaceUpdateClicked(object sender, EventArgs e)
        {
            StartActivity(new Intent(Activity, typeof(OverTheAirActivity)));
        }

        /// <summary>
        /// Assumes the hosting activity is MainActivity; in any other host the cast throws
        /// InvalidCastException.
        /// </summary>
        private void _showHomeStatusBtn_Click(object sender, EventArgs e)
        {
            ((MainActivity)Activity).NavigateToView(Resource.Id.navigation_actionbar_map, 0);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the compose-email item is handled here; other items fall through to the base
            // implementation so other menu handlers can process them.
            switch (item.ItemId)
            {
                case Resource.Id.action_composeEmail:
                    {
                        _presenter.ComposeEmail();
                        return true;
                    }

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // A page resumed while not visible waits for UserVisibleHint to turn true before its
            // presenter starts.
            if (UserVisibleHint)
                _presenter.OnStart();
        }

        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;
                // The setter can run before OnCreateView while _presenter is still null, hence the
                // null-conditional calls; OnResume and OnPause only run after the view exists.
                if (value)
                    _presenter?.OnStart();
                else
                    _presenter?.OnStop();
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stops even if the page was never visible; the presenter's OnStop only detaches its
            // event handlers.
            _presenter.OnStop();
        }

        public void OpenDetailedFaultCode(FaultCode faultCode)
        {
            // The intent is built on the UI thread. The fault travels to DetailedStatusActivity as
            // a JSON string under KeyFaultCode, so FaultCode must stay serializable by
            // Newtonsoft.Json.
            Activity.RunOnUiThread(() =>
            {
                Intent intent = new Intent(Activity, typeof(DetailedStatusActivity));
                var serializedFault = JsonConvert.SerializeObject(faultCode);
                var bundle = new Bundle();
                bundle.PutString(DetailedStatusActivity.KeyFaultCode, serializedFault);
                intent.PutExtras(bundle);
                StartActivity(intent);
            });
        }

        public void NotifyAdapterDataSetChanged()
        {
            // Runs on the calling thread; the adapter then rereads the presenter's snapshot for
            // both its count and its rows.
            _faultCodeAdapter.NotifyDataSetChanged();
        }

        public void SetConnectionStatus(bool isBluetoothOk, bool isEvcOk, bool isNmeaOk)
        {
            // Drawable ids are resolved before posting, so the posted lambda only assigns images.
            int bleResource = GetImageResource(isBluetoothOk);
            int evcResource = GetImageResource(isEvcOk);
            int nmeaResource = GetImageResource(isNmeaOk);

            // When the fragment is detached, Activity is null and the update is silently dropped.
            Activity?.RunOnUiThread(() =>
            {
                _bleStatusImage.SetImageResource(bleResource);
                _evcStatusImage.SetImageResource(evcResource);
                _nmeaStatusImage.SetImageResource(nmeaResource);
            });
        }

        /// <summary>
        /// True gives the green check drawable and false the yellow exclamation mark, so
        /// SetConnectionStatus(true, false, true) shows check, exclamation, check.
        /// </summary>
        public int GetImageResource(bool isOk)
        {
            var resource = Resource.Drawable.exclamtion_mark_yellow_fill;

            if (isOk)
                resource = Resource.Drawable.check_green_fill;

            return resource;
        }

        public void SendEmail(string dealer, string subject, string body)
        {
            // ActionSendto with a bare mailto: URI restricts handlers to email apps; the
            // recipient, subject and body travel as extras.
            var email = new Intent(Intent.ActionSendto, Uri.Parse("mailto:"));
            email.PutExtra(Intent.ExtraEmail, new[] { dealer });
            email.PutExtra(Intent.ExtraSubject, subject);
            email.PutExtra(Intent.ExtraText, body);

            try
            {
                // StartActivity throws ActivityNotFoundException when no app can handle the
                // intent. Every exception here becomes a dialog built from the
                // catch_mail_setup_error strings.
                StartActivity(email);
            }
            catch (Exception)
            {
                ShowNotification(GetString(Resource.String.catch_mail_setup_error_title), GetString(Resource.String.catch_mail_setup_error_message), GetString(Resource.String.catch_mail_setup_error_button));
            }
        }

        public void ShowNotification(string title, string message, String actionButton)
        {
            Activity?.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(Activity);
                builder.SetTitle(title);
                builder.SetMessage(message);
                // The handler is empty; pressing the button only dismisses the dialog.
                builder.SetPositiveButton(actionButton, (senderAlert, args) => { });

                Dialog dialog = builder.Create();
                dialog.Show();
            });
        }

        public void ShowStatusNotAvailable(bool isUnAvalable)
        {
            // True shows the unavailable placeholder and hides the status content, and false does
            // the reverse, so exactly one of the two layouts is visible afterwards.
            if (isUnAvalable)
                Activity?.RunOnUiThread(() =>
                {
                    _statusUnavailableView.Visibility = ViewStates.Visible;
                    _statusView.Visibility = ViewStates.Gone;
                });
            else
                Activity?.RunOnUiThread(() =>
                {
                    _statusUnavailableView.Visibility = ViewStates.Gone;
                    _statusView.Visibility = ViewStates.Visible;
                });
        }
    }
}
