/*
 * Shows the details of a single fault code that arrives in the launching intent as JSON under
 * KeyFaultCode. OnCreate looks up the views, deserializes the fault code and hands it to a
 * DetailedStatusPresenter. The presenter fills the icon, title, engine-hours timestamp and texts
 * on every resume, through setters that post to the UI thread. The email button asks the presenter
 * to compose a message, and the presenter comes back through SendEmail to open a mail app, with a
 * dialog if none can handle it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Content.Res;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using SelneVio.Platform.FaultCodes;
using static SelneVio.Platform.FaultCodes.FaultCode;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Uri = Android.Net.Uri;

namespace SelneVio.Android.HomeView.HomeStatus.Detailed
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", MainLauncher = false)]
    public class DetailedStatusActivity : AppCompatActivity, IView
    {
        /// <summary>
        /// Launchers must put the serialized FaultCode string under this key, because OnCreate
        /// reads Intent.Extras without a null check.
        /// </summary>
        public const string KeyFaultCode = "key_fault";

        private IPresenter _presenter;
        private Toolbar _toolbar;
        private TextView _toolbarTitle;
        private TextView _faultTitle;
        private ImageView _statusIcon;
        private TextView _engineHoursTimestamp;
        private TextView _longDetailedText;
        private TextView _longFaultCodeDefinition;
        private Button _sendFaultCodeEmail;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            SetContentView(Resource.Layout.DetailedStatus);
            
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(_toolbar);
            // The built-in title is hidden because the custom _toolbarTitle view shows the fault
            // header instead.
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            
            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbarTitle);
            _faultTitle = FindViewById<TextView>(Resource.Id.faultTitle);
            _statusIcon = FindViewById<ImageView>(Resource.Id.status_icon);

            _engineHoursTimestamp = FindViewById<TextView>(Resource.Id.engineHoursTimestamp);
            _longDetailedText = FindViewById<TextView>(Resource.Id.longDetailedText);

            _longFaultCodeDefinition = FindViewById<TextView>(Resource.Id.longFaultCodeDefinition);
            _sendFaultCodeEmail = FindViewById<Button>(Resource.Id.sendFaultCodeEmail);
            _sendFaultCodeEmail.Click += SenFaultCodeButtonPressed;
            
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            // The up arrow is handled in OnOptionsItemSelected as Android.Resource.Id.Home.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            
            var extras = Intent.Extras;
            var faultCodeAsJson = extras.GetString(KeyFaultCode);

            var faultCode = JsonConvert.DeserializeObject<FaultCode>(faultCodeAsJson);
            // Created last, after every view field is set, because the presenter's OnStart in
            // OnResume writes to them.
            _presenter = new DetailedStatusPresenter(this, faultCode);
        }

        private void SenFaultCodeButtonPressed(object sender, EventArgs e)
        {
            _presenter.ComposeEmail();
        }

        public void SendEmail(string dealer, string subject, string body)
        {
            // ActionSendto with a bare mailto: URI limits the handlers to email apps; the dealer
            // address may be an empty string when none is saved.
            var emailIntent = new Intent(Intent.ActionSendto, Uri.Parse("mailto:"));
            emailIntent.PutExtra(Intent.ExtraEmail, new[] { dealer });
            emailIntent.PutExtra(Intent.ExtraSubject, subject);
            emailIntent.PutExtra(Intent.ExtraText, body);
            try
            {
                StartActivity(emailIntent);
            }
            catch (Exception)
            {
                // StartActivity throws when no app can handle the intent; that case becomes an
                // error dialog instead of a crash.
                ShowNotification(GetString(Resource.String.error_title), GetString(Resource.String.error_no_contacts_applications), GetString(Resource.String.dismiss));
            }
        }
        
        public void ShowNotification(string title, string message, string actionButton)
        {
            RunOnUiThread(() =>
            {
                AlertDialog.Builder dialog = new AlertDialog.Builder(this);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                // The button's handler is empty, so tapping it just closes the dialog.
                dialog.SetPositiveButton(actionButton, (senderAlert, args) => { });
                var alert = dialog.Create();
                alert.Show();   
            });
        }

        /// <summary>
        /// Home, the toolbar's up arrow, finishes the activity and then still passes the item to
        /// the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    Finish();
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Back finishes this activity directly without calling the base handler.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The presenter refills every field on each resume, not only on creation.
            _presenter.OnStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _presenter.OnStop();
        }

        public void SetIcon(Icon icon)
        {
            RunOnUiThread(() =>
            {
                var context = App.GetContext();
                var iconDrawableId = GetIconDrawableId(icon);
                _statusIcon.SetImageDrawable(AppCompatResources.GetDrawable(context, iconDrawableId));
            });
        }

        /// <summary>
        /// Maps Info, Warning and Stop to drawables; any other value throws NotSupportedException,
        /// inside the UI-thread lambda of SetIcon.
        /// </summary>
        private static int GetIconDrawableId(Icon icon)
        {
            switch (icon)
            {
                case Icon.Info:
                    return Resource.Drawable.status_info;
                case Icon.Warning:
                    return Resource.Drawable.status_warning;
                case Icon.Stop:
                    return Resource.Drawable.status_stop;
                default:
                    throw new NotSupportedException($"Type: {icon} is not supported");
            }
        }

        public void SetTitle(string title)
        {
            RunOnUiThread(() =>
            {
                // The same header appears in both the toolbar and the body title.
                _toolbarTitle.Text = title;
                _faultTitle.Text = title;
            });
        }

        public void SetEngineHoursTimestamp(string engineHoursTimestamp)
        {
            // Each text setter posts its own UI-thread action, so it can be called from any
            // thread.
            RunOnUiThread(() => { _engineHoursTimestamp.Text = engineHoursTimestamp; });
        }

        public void SetLongDetailedText(string longDetailedText)
        {
            RunOnUiThread(() => { _longDetailedText.Text = longDetailedText; });
        }

        public void SetLongFaultCodeDefinition(string longFaultCodeDefinition)
        {
            RunOnUiThread(() => { _longFaultCodeDefinition.Text = longFaultCodeDefinition; });
        }
    }
}
