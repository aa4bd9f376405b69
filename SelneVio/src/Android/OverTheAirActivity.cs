/*
 * Screen that offers the newest interface software package and installs it over the air onto the
 * active boat's port dongle. The update button opens a confirmation dialog, and confirming starts
 * the download with screen orientation locked. ProgressChanged and StateChanged events, subscribed
 * only while the activity is resumed, drive the progress bar, the status label and whether the
 * button is enabled. A successful update records the new version for that dongle and re-checks
 * whether an update is still needed. Pressing back while the state is Updating asks for
 * confirmation and disconnects before leaving.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Support.V4.App;
using static SelneVio.Platform.Android.Localization;
using SelneVio.Platform.Helpers;
using SelneVio.Platform.OAD;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using static SelneVio.Platform.OAD.OverTheAirDownloader;
using TaskStackBuilder = Android.Support.V4.App.TaskStackBuilder;
using Toolbar = Android.Support.V7.Widget.Toolbar;


namespace SelneVio.Android
{
    [Activity(Theme = "@style/AppTheme.NoActionBar")]
    public class OverTheAirActivity : BaseActivity
    {
        #region variables

        private enum ViewsToShow
        {
            None,
            Button,
            All
        }

        private enum Status
        {
            Success,
            UpdateAvaiable,
            UpdatingInterface,
            ConnectionNeeded,
            ErrorDuringUpdate
        }

        /// <summary>
        /// Both values are read once when the activity is constructed; with no active boat there is
        /// no dongle, and an update started then fails.
        /// </summary>
        private readonly OADSoftwarePackage _versionToInstall = MostRecentSoftwarePackage.MostRecent;
        private readonly string _activeBoatUuid = UserSettings.ActiveBoat?.DongleGUIDPort;

        private ProgressBar _progressBar;
        private Button _updateButton;
        private LinearLayout _progressBarContainer;
        private View _horizontalSeperatorProgressView;
        private TextView _availableVersion;
        private TextView _releaseNotes;
        private TextView _updateStatusLabel;
        private global::Android.Content.Res.ColorStateList _restoreColorStateListButton;
        /// <summary>
        /// Last state reported by StateChanged; OnBackPressed reads it to decide whether leaving
        /// needs confirmation.
        /// </summary>
        private OADState _currentOtaState;
        private static string Localized(string s) => s.Localized();
        #endregion

        #region android lifecycle methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_over_the_air);
            //Toolbar will now take on default Action Bar characteristics
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            var tvToolbarTitle = FindViewById<TextView>(Resource.Id.tvToolbarTitle);
            tvToolbarTitle.Text = Localized("interface_update_title");

            BindViews();

            _updateButton.Click += UpdateButtonClicked;
            // Captured before any call can grey the button, so SetButtonEnabled can restore the
            // original colours.
            _restoreColorStateListButton = _updateButton.TextColors;

            // The displayed version and notes come from reading MostRecent again, while the
            // install uses the value stored at construction.
            var mostRecent = MostRecentSoftwarePackage.MostRecent;
            _availableVersion.Text = mostRecent.Version.ToString();
            _releaseNotes.Text = mostRecent.ReleaseNotes;
            // The progress section starts hidden until the state reaches Updating.
            SetVisibilityProgressBarSection(ViewStates.Gone);
        }

        private void SetVisibilityProgressBarSection(ViewStates viewState)
        {
            // Gone collapses only the container; the separator becomes Invisible and keeps its
            // space, while Visible and Invisible pass to both views unchanged.
            _horizontalSeperatorProgressView.Visibility = viewState == ViewStates.Gone ? ViewStates.Invisible : viewState;
            _progressBarContainer.Visibility = viewState;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = new List<string>();
            // WaitingToStartUpdate is not one of the states HandleUpdatedOadState handles, so this
            // call leaves the screen as it is.
            HandleUpdatedOadState(OADState.WaitingToStartUpdate);
            // Handlers are added on resume and removed in OnPause, so a paused screen gets no
            // updates and resuming again does not add a second handler.
            ProgressChanged += OverTheAirDownloaderOnProgressChanged;
            StateChanged += OverTheAirDownloaderOnStateChanged;
        }

        protected override void OnPause()
        {
            base.OnPause();
            ProgressChanged -= OverTheAirDownloaderOnProgressChanged;
            StateChanged -= OverTheAirDownloaderOnStateChanged;
        }
        #endregion

        #region Binds in TS file
        private void BindViews()
        {
            _progressBarContainer = FindViewById<LinearLayout>(Resource.Id.progressBarContainer);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.updateDownloadProgressBar);
            _updateButton = FindViewById<Button>(Resource.Id.actionButton);
            _availableVersion = FindViewById<TextView>(Resource.Id.availableVersion);
            _updateStatusLabel = FindViewById<TextView>(Resource.Id.updateStatusLabel);
            _releaseNotes = FindViewById<TextView>(Resource.Id.textViewReleaseNotes);
            _horizontalSeperatorProgressView = FindViewById<View>(Resource.Id.horizontalLineSeperatorProgress);
        }
        #endregion

        #region private methods --

        private void UpdateButtonClicked(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                var dialog = new global::Android.Support.V7.App.AlertDialog.Builder(this);
                dialog.SetTitle(Localized("ota_instuctions_title"));
                dialog.SetMessage(Localized("ota_instuctions_body"));
                dialog.SetPositiveButton(Localized("update_interface"), async (senderAlert, args) =>
                {
                    // Runs only after the user confirms; cancelling does nothing.
                    PerformOverTheAirDownload();
                });
                dialog.SetNegativeButton(Localized("menu_cancel"), (senderAlert, args) => { });

                //Show the dialog
                var alertDialog = dialog.Create();
                alertDialog.Show();
            });
        }

        private async void PerformOverTheAirDownload()
        {
            try
            {
                // Locking orientation keeps a rotation from recreating the activity while the
                // transfer runs; both the normal and the failure path unlock it again.
                RequestedOrientation = ScreenOrientation.Locked;
                await OverTheAirDownloader.PerformOverTheAirDownload(_activeBoatUuid, _versionToInstall.BinFilename, true);
                RequestedOrientation = ScreenOrientation.Unspecified;
            }
            catch (Exception)
            {
                RequestedOrientation = ScreenOrientation.Unspecified;
                // Any exception from the download is shown as a failed update, which re-enables
                // the button if an update is still available.
                HandleUpdatedOadState(OADState.UpdateFailed);
            }
        }

        private void SetButtonEnabled(bool enabled)
        {
            _updateButton.Enabled = enabled;
            if (enabled)
            {
                // Restores the colour list captured in OnCreate; a disabled button is shown in
                // grey.
                _updateButton.SetTextColor(_restoreColorStateListButton);
            }
            else
            {
                _updateButton.SetTextColor(global::Android.Graphics.Color.Gray);
            }
        }

        /// <summary>
        /// True when an update is available for the active port dongle; decides whether the button
        /// is enabled after an update ends.
        /// </summary>
        private bool CheckIfUpdateIsNeeded()
        {
            return DongleSoftwareVersionMemory.IsUpdateAvailable(_activeBoatUuid);
        }

        private void SetStatusText(Status status)
        {
            RunOnUiThread(() =>
            {
                // Each call first resets the colour to black, so a status shown after an error is
                // black again. ConnectionNeeded changes only that colour and keeps the previous
                // text.
                _updateStatusLabel.SetTextColor(global::Android.Graphics.Color.Black);
                switch (status)
                {
                    case Status.Success:
                        _updateStatusLabel.Text = Localized("update_success");
                        break;
                    case Status.UpdateAvaiable:
                        // Fills the update_available string resource with the version to install
                        // as its format argument.
                        _updateStatusLabel.Text = Resources.GetString(Resource.String.update_available, _versionToInstall.Version.ToString());
                        break;
                    case Status.UpdatingInterface:
                        _updateStatusLabel.Text = Localized("update_in_progress");
                        break;
                    case Status.ConnectionNeeded:
                        break;
                    case Status.ErrorDuringUpdate:
                        _updateStatusLabel.SetTextColor(global::Android.Graphics.Color.Red);
                        _updateStatusLabel.Text = Localized("update_error");
                        break;
                }
            });
        }

        /// <summary>
        /// Only Updating, UpdateSucceeded and UpdateFailed change the screen; any other state
        /// passes through.
        /// </summary>
        private void HandleUpdatedOadState(OADState state)
        {
            switch (state)
            {
                case OADState.Updating:
                    SetVisibilityProgressBarSection(ViewStates.Visible);
                    SetStatusText(Status.UpdatingInterface);
                    SetButtonEnabled(false);
                    break;
                case OADState.UpdateSucceeded:
                    // Records the installed version for this dongle, then sets the button from a
                    // fresh update check.
                    DongleSoftwareVersionMemory.UpdateDongleSoftwareVersion(_activeBoatUuid, _versionToInstall.Version.ToString());
                    SetStatusText(Status.Success);
                    SetButtonEnabled(CheckIfUpdateIsNeeded());
                    break;
                case OADState.UpdateFailed:
                    SetButtonEnabled(CheckIfUpdateIsNeeded());
                    SetStatusText(Status.ErrorDuringUpdate);
                    break;
            }
        }
        #endregion
        private void OverTheAirDownloaderOnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress is scaled by 100 and truncated: 0.457 becomes 45.
            var progress = (int)(e.Progress * 100f);
            RunOnUiThread(() => { _progressBar.Progress = progress; });
        }

        private void OverTheAirDownloaderOnStateChanged(object sender, StateChangedEventArgs e)
        {
            // The state is stored before handling, so OnBackPressed sees Updating as soon as it is
            // reported.
            _currentOtaState = e.State;
            HandleUpdatedOadState(e.State);
        }

        private void ShowBackPressedWarningWhileUpdatingDongle()
        {
            RunOnUiThread(() =>
            {
                var dialog = new global::Android.Support.V7.App.AlertDialog.Builder(this);
                dialog.SetTitle(Localized("alert_cancel_update"));
                dialog.SetMessage(Localized("alert_return_message"));
                dialog.SetPositiveButton(Localized("alert_cancel_update"), async (senderAlert, args) =>
                {
                    // Disconnect is awaited before leaving. base.OnBackPressed is then called
                    // directly, so this class's Updating check does not run again.
                    await Disconnect();
                    base.OnBackPressed();
                });
                dialog.SetNegativeButton(Localized("alert_stay"), (senderAlert, args) =>
                {
                    // User cancelled the dialog
                });

                //Show the dialog
                var alertDialog = dialog.Create();
                alertDialog.Show();
            });
        }

        /// <summary>
        /// The toolbar's home arrow goes through OnBackPressed, so it gets the same warning during
        /// an update.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // While an update runs, back shows a warning dialog instead of leaving at once.
            if (_currentOtaState == OADState.Updating)
            {
                ShowBackPressedWarningWhileUpdatingDongle();
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
