/*
 * Shows the stored fault codes as a list and carries out the presenter's UI requests. It builds a
 * RecyclerView with a divider decoration and an adapter backed by a StatusHomePresenter, and
 * forwards the clear and mail menu items to that presenter. As the IView, it opens the detailed
 * fault activity, starts an email app and shows dialogs, posting activity and dialog work to the
 * UI thread. The presenter is started when the fragment resumes while marked visible, or when
 * UserVisibleHint becomes true, and stopped on pause or when the hint becomes false.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Content.Res;
using Android.Support.V7.Widget;
using Android.Views;
using SelneVio.Android.HomeView.HomeStatus.Detailed;
using SelneVio.Android.Utilities;
using SelneVio.Platform.FaultCodes;
using SelneVio.Shared.Settings;
using Fragment = Android.Support.V4.App.Fragment;
using Object = Java.Lang.Object;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace SelneVio.Android.HomeView.HomeStatus
{
    public class StatusHomeFragment : Fragment, IView
    {
        private IPresenter _presenter;
        private RecyclerView _recyclerView;
        private RecyclerView.LayoutManager _layoutManager;
        private FaultCodeAdapter _faultCodeAdapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this, the host would not call this fragment's menu callbacks.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.faults_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            var clearButton = menu.FindItem(Resource.Id.clear_faults);
            // The clear item is made visible each time the menu is prepared while this fragment
            // contributes to it.
            clearButton.SetVisible(true); 
            base.OnPrepareOptionsMenu(menu);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.statushome_layout, container, false);

            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.fault_codes_rv);
            _layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            // The presenter exists only once the view is created; before that, the UserVisibleHint
            // setter's null checks skip start and stop.
            _presenter = new StatusHomePresenter(this);

            _recyclerView.SetLayoutManager(_layoutManager);
            _recyclerView.AddItemDecoration(
                new VerticalSpaceItemDecoration(AppCompatResources.GetDrawable(Context,
                    Resource.Drawable.recyclerview_divider)));
            _faultCodeAdapter = new FaultCodeAdapter(_presenter);
            _recyclerView.SetAdapter(_faultCodeAdapter);
            return view;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.clear_faults:
                    {
                        // Only asks for confirmation; the data is cleared in the dialog's positive
                        // button.
                        _presenter.DeleteHistoricData();
                        return true;
                    }
                case Resource.Id.compose_mail:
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
            // A fragment that resumes while not marked visible stays stopped until the hint turns
            // true.
            if (UserVisibleHint)
            {
                _presenter.OnStart();
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stops on every pause, visible or not; removing a handler that was never added does
            // nothing, so this is harmless when start was skipped.
            _presenter.OnStop();
        }

        /// <summary>
        /// Besides storing the hint, it starts or stops the presenter whenever the hint is set.
        /// </summary>
        public override bool UserVisibleHint
        {
            get { return base.UserVisibleHint; }
            set
            {
                base.UserVisibleHint = value;
                if (value)
                {
                    _presenter?.OnStart();
                }
                else
                {
                    _presenter?.OnStop();
                }
            }
        }

        public void OpenDetailedFaultCode(FaultCode faultCode)
        {
            // The fault code travels to the detail activity as a JSON string under
            // DetailedStatusActivity.KeyFaultCode.
            Intent intent = new Intent(Activity, typeof(Detailed.DetailedStatusActivity));

            var serializedFaultCode = Newtonsoft.Json.JsonConvert.SerializeObject(faultCode);
            var bundle = new Bundle();
            bundle.PutString(DetailedStatusActivity.KeyFaultCode, serializedFaultCode);
            intent.PutExtras(bundle);

            // Starting the activity is posted to the UI thread, so the call also works from a
            // non-UI thread.
            Activity.RunOnUiThread(() =>  
            {
                StartActivity(intent);
            });
        }

        public void SendEmail(string dealer, string subject, string body)
        {
            // ActionSendto with a "mailto:" URI limits the choice to email apps; the address may
            // be an empty string when no dealer is set.
            Intent emailIntent = new Intent(Intent.ActionSendto, global::Android.Net.Uri.Parse("mailto:"));
            emailIntent.PutExtra(Intent.ExtraEmail, new string[] { dealer });
            emailIntent.PutExtra(Intent.ExtraSubject, subject);
            emailIntent.PutExtra(Intent.ExtraText, body);
            try
            {
                StartActivity(emailIntent);
            }
            catch (Exception)
            {
                ShowNotification(GetString(Resource.String.email_no_app_title), GetString(Resource.String.email_no_app_message), GetString(Resource.String.email_no_app_button));
            }
        }

        /// <summary>
        /// Confirming clears HistoricalFaultCodes directly; the list redraws only if that raises
        /// HistoricalFaultCodesChanged while the presenter is subscribed. Without an attached
        /// activity, no dialog is shown.
        /// </summary>
        public void ShowDeletionPopup(string title, string message, string actionButton, string cancelButton)
        {
            Activity?.RunOnUiThread(() =>
            {
                AlertDialog.Builder dialog = new AlertDialog.Builder(Activity);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                dialog.SetPositiveButton(actionButton, (senderAlert, args) => { HistoricalFaultCodes.Clear(); });
                dialog.SetNegativeButton(cancelButton, (senderAlert, args) => { });
                dialog.Show();
            });
        }

        public void ShowNotification(string title, string message, string actionButton)
        {
            Activity?.RunOnUiThread(() =>
            {
                AlertDialog.Builder dialog = new AlertDialog.Builder(Activity);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                dialog.SetPositiveButton(actionButton, (senderAlert, args) => { });
                dialog.Show();
            });
        }

        /// <summary>
        /// Rebinds every row, since the presenter replaces its whole list at once.
        /// </summary>
        public void AdapterNotifyDatasetChanged()
        {
            _faultCodeAdapter.NotifyDataSetChanged();
        }
    }
}
