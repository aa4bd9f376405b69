/*
 * Shows and edits the active boat's settings: its name, port dongle PIN, dongle ids, installation
 * type and photo, plus a read-only parameter list and the dongle software version. Edits are held
 * in the _selected* fields, which are filled from text-change handlers, MainActivity events and
 * the saved-state bundle. They are written to UserSettings only when the save menu item is tapped.
 * On resume each field shows its pending value or, if there is none, asks BoatDetailsPresenter to
 * push the stored one through the IView setters. ValidateUserInput then enables save only when a
 * valid edit differs from the stored boat.
 */
using SelneVio.Platform.Android;
using static SelneVio.Shared.Boat;
using static SelneVio.Shared.Dongle;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.Constraints;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Signature;
using System;
using System.Collections.Generic;

namespace SelneVio.Android.BoatInfo
{
    public class BoatDetailsFragment : global::Android.Support.V4.App.Fragment, IView, IDialogInterfaceOnShowListener
    {
        /// <summary>
        /// Both location permissions are requested together, but CheckLocationPermissions only
        /// tests fine location, so granting that one is enough to open the dongle picker.
        /// </summary>
        private readonly string[] _permissionsLocation =
            {
              global::Android.Manifest.Permission.AccessCoarseLocation,
              global::Android.Manifest.Permission.AccessFineLocation
            };

        /// <summary>
        /// Matched in OnRequestPermissionsResult to pick out the location request; PermissionChange
        /// is the request code passed when app settings are opened.
        /// </summary>
        private const int RequestLocationId = 5001;
        private const int PermissionChange = 5002;

        /// <summary>
        /// Bundle keys for the pending edits; each maps to one _selected* field and is read back in
        /// OnCreateView.
        /// </summary>
        private const string BoatNameKey = "boat_name";
        private const string DongleIdPortKey = "dongle_id_port";
        private const string DonglePinPortKey = "dongle_pin_port";
        private const string DongleIdStarboardKey = "dongle_id_starboard";
        private const string ImageUriKey = "image_uri";
        private const string InstallationTypeKey = "installation_type";

        private IPresenter _presenter;
        /// <summary>
        /// Pending edits: a null or valueless field means nothing was changed here, so the stored
        /// boat value is shown and kept on save.
        /// </summary>
        private InstallationType? _selectedInstallationType;
        private IMenu _optionsMenu;
        private ConstraintLayout _softwareVersionContainer;
        private LinearLayout _boatDetailsListLinearLayout;
        private ImageView _boatImage;
        private ImageView _imageViewPlaceholder;
        private ImageView _softwareUpdateArrow;
        private EditText _boatName;
        private EditText _donglePinPort;
        private TextView _addPhotoText;
        private TextView _errorText;
        private TextView _allParamsLink;
        private TextView _installationTypeText;
        private TextView _easyConnectInterfacePortValue;
        private TextView _softwareVersion;
        private string _selectedDongleIdPort;
        private string _selectedDonglePinPort;
        private string _selectedDongleIdStarboard;
        private string _selectedBoatName;
        private string _selectedImageUri;
        /// <summary>
        /// Port dongle id at the moment the picker was opened; OnBLEDongleSelected compares the new
        /// pick with it to decide whether PIN and version must be cleared.
        /// </summary>
        private string _previousSelectedDongleIdPort;
        private string previousSelectedDongleIdStarboard;

        /// <summary>
        /// True only for TwinNonEVC. It decides how SetBoatDetails labels rows and which side each
        /// value is read from. It is set from the active boat, then from saved state or the
        /// installation-type event.
        /// </summary>
        private bool IsTwin { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this OnCreateOptionsMenu is not called and the save item never exists.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.SaveInMainToolBarMenu, menu);
            // Until this assignment _optionsMenu is null and SetSaveBtnEnabled does nothing;
            // validating right after gives the new save item its correct enabled state.
            _optionsMenu = menu;

            this.ValidateUserInput();
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override View OnCreateView(
          LayoutInflater inflater,
          ViewGroup container,
          Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.BoatDetailsView, container, false);
            (Activity as MainActivity).UpdateToolBarTitle(Resource.Id.itemBoatDetails);

            // Default taken from the stored boat; a type found in the saved bundle overrides it
            // below.
            IsTwin = Shared.Settings.UserSettings.ActiveBoat?.Installation == InstallationType.TwinNonEVC;


            if (savedInstanceState != null)
            {
                // The key is missing when no type was chosen before the save; the type then stays
                // unset and the stored boat's default is kept.
                if (savedInstanceState.ContainsKey(InstallationTypeKey))
                {
                    _selectedInstallationType = (InstallationType)savedInstanceState.GetInt(InstallationTypeKey);
                    IsTwin = _selectedInstallationType == InstallationType.TwinNonEVC ? true : false;
                }
                _selectedBoatName = savedInstanceState.GetString(BoatNameKey);
                _selectedDongleIdPort = savedInstanceState.GetString(DongleIdPortKey);
                _selectedDonglePinPort = savedInstanceState.GetString(DonglePinPortKey);
                _selectedDongleIdStarboard = savedInstanceState.GetString(DongleIdStarboardKey);
                _selectedImageUri = savedInstanceState.GetString(ImageUriKey);
            }

            // Views must be bound before the handlers below are attached and before the presenter
            // writes to them.
            BindViews(view);

            var donglePortContainer = view.FindViewById<RelativeLayout>(Resource.Id.donglePortContainer);
            donglePortContainer.Click += this.DonglePortContainerClick;

            var installationTypeContainer = view.FindViewById<RelativeLayout>(Resource.Id.installationTypeContainer);
            installationTypeContainer.Click += this.InstallationTypeContainerClick;

            _allParamsLink.Click += this.OpenEvcAbout;

            // A new presenter is made per view; its OnStart and OnStop are driven from OnResume
            // and OnPause.
            _presenter = new BoatDetailsPresenter(this);

            // Attached before OnResume fills the fields, so texts set by the presenter, including
            // the "-" placeholder, also flow into _selectedBoatName and _selectedDonglePinPort.
            _boatName.AfterTextChanged += BoatName_AfterTextChanged;
            _donglePinPort.AfterTextChanged += _donglePINPort_AfterTextChanged;

            _imageViewPlaceholder.Click += this.ImageOnClick;
            _boatImage.Click += this.ImageOnClick;
            (Activity as MainActivity).OnBleDongleSelected += this.BoatDetailsFragment_OnBLEDongleSelected;
            (Activity as MainActivity).OnInstallationTypeSelected += this.BoatDetailsFragment_OnInstallationTypeSelected;

            (Activity as MainActivity).OnCroppedUriChanged += this.BoatDetailsFragment_OnCroppedURIChanged;

            return view;
        }

        private void BindViews(View view)
        {
            _boatName = view.FindViewById<EditText>(Resource.Id.boatName);
            _donglePinPort = view.FindViewById<EditText>(Resource.Id.donglePinPort);
            _easyConnectInterfacePortValue = view.FindViewById<TextView>(Resource.Id.easyConnectInterfaceValuePort);
            _installationTypeText = view.FindViewById<TextView>(Resource.Id.installationTypeText);
            _addPhotoText = view.FindViewById<TextView>(Resource.Id.addPhotoText);
            _imageViewPlaceholder = view.FindViewById<ImageView>(Resource.Id.imageViewPlaceholder);
            _boatImage = view.FindViewById<ImageView>(Resource.Id.boatImage);
            _errorText = view.FindViewById<TextView>(Resource.Id.errorText);
            _softwareVersionContainer = view.FindViewById<ConstraintLayout>(Resource.Id.softwareVersionContainer);
            _softwareVersion = view.FindViewById<TextView>(Resource.Id.softwareUpadteVersion);
            _allParamsLink = view.FindViewById<TextView>(Resource.Id.AllParamLink);
            _boatDetailsListLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.boatDetailsListlinearLayout);
            _softwareUpdateArrow = view.FindViewById<ImageView>(Resource.Id.uploadNewVersionArrow);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Null strings are stored as null and come back null, so "no pending edit" survives
            // recreation.
            outState.PutString(BoatNameKey, _selectedBoatName);
            outState.PutString(DongleIdPortKey, _selectedDongleIdPort);
            outState.PutString(DonglePinPortKey, _selectedDonglePinPort);
            outState.PutString(DongleIdStarboardKey, _selectedDongleIdStarboard);
            outState.PutString(ImageUriKey, _selectedImageUri);

            // The type is written only when chosen; a missing key is the "unset" signal checked in
            // OnCreateView.
            if (_selectedInstallationType.HasValue)
                outState.PutInt(InstallationTypeKey, ((int)_selectedInstallationType.Value));

            base.OnSaveInstanceState(outState);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.boat_details_save:
                    // Disabled at once so a second tap cannot save twice; a later
                    // ValidateUserInput call (an edit or a resume) sets it again.
                    item.SetEnabled(false);
                    // ValidateUserInput only enables save when an active boat exists, so boat is
                    // non-null whenever this runs.
                    var boat = Shared.Settings.UserSettings.ActiveBoat;

                    // Only fields edited on this screen overwrite the stored boat; each null check
                    // leaves the stored value in place.
                    if (_selectedBoatName != null)
                    {
                        boat.Name = _selectedBoatName;
                    }

                    if (_selectedDonglePinPort != null)
                    {
                        boat.DonglePINPort = _selectedDonglePinPort;
                    }

                    if (_selectedDongleIdPort != null)
                    {
                        boat.DongleGUIDPort = _selectedDongleIdPort;
                    }

                    if (_selectedDongleIdStarboard != null)
                    {
                        boat.DongleGUIDStarboard = _selectedDongleIdStarboard;
                    }

                    if (_selectedInstallationType.HasValue)
                    {
                        boat.Installation = _selectedInstallationType.Value;
                    }

                    if (_selectedImageUri != null)
                    {
                        // The old photo is removed before the cropped image is stored under the
                        // boat's ID.
                        ImageHandler.DeleteBoatImage(Shared.Settings.UserSettings.ActiveBoat);
                        ImageHandler.StoreBoatImage(
                          Activity,
                          global::Android.Net.Uri.Parse(_selectedImageUri),
                          boat.ID.ToString());
                    }

                    // The edited boat is written into the stored list first, then set as active
                    // again.
                    Shared.Settings.UserSettings.AddOrEditBoat(boat);
                    Shared.Settings.UserSettings.ActiveBoat = boat;

                    (Activity as MainActivity).UpdateToolBarTitle(Resource.Id.itemBoatDetails);
                    // Port-side BLE state and the update-available flag are refreshed after the
                    // possibly new dongle data is stored.
                    Platform.Helpers.Singleton<Shared.BLECommunication>.Instance.ClearAwaitingUserInteraction(DrivelineSide.Port);
                    Shared.Settings.DongleSoftwareVersionMemory.SetIfDongleUpdateIsAvaiable();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
        private void OpenSoftwareUpdateView(object sender, EventArgs e) 
        {
            Intent intent = new Intent(Activity, typeof(OverTheAirActivity));
            StartActivity(intent);
        }
        private void InstallationTypeContainerClick(object sender, EventArgs e)
        {
            (Activity as MainActivity).NavigateToView(Resource.Id.installationTypeFragment, ViewAnimation.RightToLeft);
        }

        private void DonglePortContainerClick(object sender, EventArgs e)
        {
            if (CheckLocationPermissions())
            {
                // Remembered so the selection event can tell a different dongle from re-picking
                // the same one.
                _previousSelectedDongleIdPort = _selectedDongleIdPort;
                (Activity as MainActivity).NavigateToView(Resource.Id.boardAndVersionFragmentPort, ViewAnimation.BottomToUp);
            }
            else
            {
                // The outcome arrives in OnRequestPermissionsResult, which reopens the picker when
                // granted.
                RequestPermissions(_permissionsLocation, RequestLocationId);
            }
        }

        public void UpdateDongleSoftwareVersion(string version, bool starboard)
        {
            _softwareVersion.Text = version;
        }

        public void SetNewVersionAvailable(bool isUpdateAvailable)
        {

            // Red marks an available update; black restores the normal look.
            _softwareVersion.SetTextColor(isUpdateAvailable ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.Black);
            // The handler is removed before it is added, so repeated true calls keep one handler
            // and a tap opens the update screen once.
            if (isUpdateAvailable)
            {
                _softwareVersionContainer.Click -= this.OpenSoftwareUpdateView;
                _softwareVersionContainer.Click += this.OpenSoftwareUpdateView;
                _softwareUpdateArrow.Visibility = ViewStates.Visible;
            }else
            {
                _softwareVersionContainer.Click -= this.OpenSoftwareUpdateView;
                _softwareUpdateArrow.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Tests only fine location; the result gates opening the port dongle picker.
        /// </summary>
        private bool CheckLocationPermissions()
        {
            // Below API 23 (Android 6.0) no runtime check is done here.
            if ((int)global::Android.OS.Build.VERSION.SdkInt < 23)
            {
                return true;
            }
            return global::Android.Support.V4.Content.ContextCompat.CheckSelfPermission(Context, global::Android.Manifest.Permission.AccessFineLocation) == global::Android.Content.PM.Permission.Granted;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == RequestLocationId && grantResults.Length > 0)
            {
                // This is true when Android will not show the rationale any more, which after a
                // denial means "don't ask again" was chosen. Only then does the dialog pointing to
                // app settings appear.
                bool dontAskAgain = !ShouldShowRequestPermissionRationale(global::Android.Manifest.Permission.AccessFineLocation);
                // grantResults is empty if the request was cancelled; that case is skipped above.
                if (grantResults[0] == global::Android.Content.PM.Permission.Granted) {
                    // Repeats the click now that permission is held, which passes the check and
                    // opens the port dongle picker.
                    DonglePortContainerClick(null, null);
                }
                else
                {
                    if (dontAskAgain)
                    {
                        ShowPermissionRationaleMessage();
                    }
                }
            }
        }
        /// <summary>
        /// Shown only after "don't ask again", when the system dialog will no longer appear, and
        /// offers a jump to app settings instead.
        /// </summary>
        private void ShowPermissionRationaleMessage()
        {
            var title = Localization.Localized("gps_permission_needed");
            var message = Localization.Localized("gps_permission_explanation");

            global::Android.App.Dialog dialog;
            using (var builder = new AlertDialog.Builder(Activity))
            {
                builder.SetTitle(title);
                builder.SetMessage(message);
                builder.SetPositiveButton(Localization.Localized("open_app_settings"), (senderAlert, args) =>
                {
                    // Opens this app's details page in system settings, where location can be
                    // granted by hand.
                    Intent myIntent = new Intent(
                                 global::Android.Provider.Settings.ActionApplicationDetailsSettings, global::Android.Net.Uri.Parse("package:" + Activity.PackageName));
                    StartActivityForResult(myIntent, PermissionChange);
                });
                builder.SetNeutralButton(Localization.Localized("menu_ok"), (sender, args) =>
                {
                    // Do nothing
                });
                dialog = builder.Create();
            }
            // The listener is set before Show so OnShow can restyle a button once the dialog is on
            // screen.
            dialog.SetOnShowListener(this);
            dialog.Show();
        }

        public void OnShow(IDialogInterface dialog)
        {
            if (dialog is AlertDialog alertDialog)
            {
                // The settings button is tinted green once the dialog is shown and its buttons
                // exist.
                alertDialog.GetButton((int)DialogButtonType.Positive).SetTextColor(global::Android.Graphics.Color.Rgb(0, 136, 0));
            }
        }

        private void ImageOnClick(Object sender, EventArgs eventArgs) 
        {
            (this.Activity as MainActivity).NavigateToView(Resource.Id.boatImage, ViewAnimation.LeftToRight);
        }

        private void OpenEvcAbout(object sender, EventArgs eventArgs)
        {
            this.Activity.RunOnUiThread(() => {
                // Starts the EVC about screen with an empty extras bundle.
                var evcAboutIntent = new Intent(this.Activity, typeof(EVCAbout.EVCAboutActivity));
                var bundle = new Bundle();
                evcAboutIntent.PutExtras(bundle);
                this.StartActivity(evcAboutIntent);
            });
        }

        public override void OnResume()
        {
            base.OnResume();
            // OnStart repaints the parameter list and version, and subscribes to active-boat
            // changes until OnPause.
            _presenter.OnStart();

            // Each field prefers the pending edit over the stored value, so unsaved edits stay
            // after visiting the picker screens and coming back.
            if (!_selectedInstallationType.HasValue)
            {
                _presenter.RefreshInstallationType();
            }
            else
            {
                SetInstallationType(_selectedInstallationType.Value);
            }

            if (_selectedBoatName == null)
            {
                _presenter.RefreshBoatName();
            }
            else
            {
                SetBoatName(_selectedBoatName);
            }

            if (_selectedDongleIdPort == null)
            {
                _presenter.RefreshDongleId(false);
            }
            else
            {
                SetDongleId(_selectedDongleIdPort, false);
            }

            if (_selectedDonglePinPort == null)
            {
                _presenter.RefreshDonglePIN(false);
            }
            else
            {
                SetDonglePin(_selectedDonglePinPort, false);
            }

            if (_selectedDongleIdStarboard == null)
            {
                _presenter.RefreshDongleId(true);
            }
            else
            {
                SetDongleId(_selectedDongleIdStarboard, true);
            }

            if (_selectedImageUri == null)
            {
                _presenter.RefreshBoatImage();
            }
            else
            {
                SetActiveBoatImage(_selectedImageUri);
            }

            // Runs last, after every field is filled, because it reads _boatName.Text and all
            // pending fields.
            ValidateUserInput();
        }

        private void BoatDetailsFragment_OnBLEDongleSelected(object sender, MainActivity.DongleSelectedEventArgs dongleSelectedEventArgs)
        {
            // The twin flag on the event, not this fragment's IsTwin, decides which side receives
            // the id.
            if (dongleSelectedEventArgs.IsTwin)
            {
                _selectedDongleIdStarboard = dongleSelectedEventArgs.SelectedDongleId;
            }
            else
            {
                _selectedDongleIdPort = dongleSelectedEventArgs.SelectedDongleId;
                // A different port dongle makes the old PIN and version invalid. The presenter
                // blanks them, the PIN box's change handler sets the pending PIN to "", and save
                // stays disabled until six characters are typed.
                if (_selectedDongleIdPort != _previousSelectedDongleIdPort)
                {
                    _presenter.ClearDonglePinAndVersionString(_selectedDongleIdPort);
                }
            }

        }

        private void BoatDetailsFragment_OnInstallationTypeSelected(object sender, InstallationType e)
        {
            _selectedInstallationType = e;
            // Changes IsTwin immediately; rows are relabelled on the next SetBoatDetails call.
            IsTwin = _selectedInstallationType == InstallationType.TwinNonEVC ? true : false;
        }

        private void BoatDetailsFragment_OnCroppedURIChanged(object sender, string e)
        {
            // Held as pending; saving deletes the old photo and stores this one.
            _selectedImageUri = e;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Ends the presenter's active-boat subscription while the screen is not visible.
            _presenter.OnStop();
        }

        public override void OnDestroy()
        {
            // Removes the MainActivity subscriptions that were added in OnCreateView.
            base.OnDestroy();
            (Activity as MainActivity).OnBleDongleSelected -= this.BoatDetailsFragment_OnBLEDongleSelected;
            (Activity as MainActivity).OnInstallationTypeSelected -= this.BoatDetailsFragment_OnInstallationTypeSelected;

            (Activity as MainActivity).OnCroppedUriChanged -= this.BoatDetailsFragment_OnCroppedURIChanged;
        }

        private void BoatName_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // Also fires when code sets the text, for example SetBoatName writing "-", so the
            // pending name always mirrors the box.
            _selectedBoatName = _boatName.Text;
            ValidateUserInput();
        }

        private void _donglePINPort_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            _selectedDonglePinPort = _donglePinPort.Text;
            ValidateUserInput();
        }

        #region IView

        public void SetActiveBoatImage(string imgUri)
        {
            // Both caches are skipped and the signature changes with the current millisecond (0 to
            // 999), so an image rewritten at the same URI is loaded afresh.
            var options = new RequestOptions()
              .Apply(RequestOptions.CenterCropTransform())
              .Apply(RequestOptions.SkipMemoryCacheOf(true))
              .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None))
              .Apply(RequestOptions.SignatureOf(new ObjectKey(System.DateTime.Now.Millisecond)));

            // Null means no stored or chosen photo; the placeholder and the "add photo" prompt
            // show instead.
            if (imgUri != null)
            {
                _boatImage.Visibility = ViewStates.Visible;
                _addPhotoText.Visibility = ViewStates.Gone;
                _imageViewPlaceholder.Visibility = ViewStates.Gone;

                Glide.With(this)
                  .Load(imgUri)

                  .Apply(options)
                  .Into(_boatImage);
            }
            else
            {
                _boatImage.Visibility = ViewStates.Gone;
                _addPhotoText.Visibility = ViewStates.Visible;
                _imageViewPlaceholder.Visibility = ViewStates.Visible;
            }
        }

        public void SetBoatName(string name)
        {
            // "-" stands for a missing name; via the change handler it becomes the pending name
            // and passes the non-empty check.
            _boatName.Text = name == null ? "-" : name;
        }

        public void SetDongleId(string selectedDongleId, bool starboard)
        {
            if (!starboard)
            {
                // Shows the fifth '-'-separated group, e.g. "0f8fad5b-d9cb-469f-a165-70867728950e"
                // gives "70867728950e"; the id must contain at least four '-'. Only the port id is
                // displayed.
                _easyConnectInterfacePortValue.Text = selectedDongleId == null ? "-" : selectedDongleId.Split('-')[4];

            }
        }

        public void SetDonglePin(string donglePin, bool starboard)
        {
            // The "-" placeholder is one character long, so as a pending PIN it fails the
            // six-character check.
            _donglePinPort.Text = donglePin == null ? "-" : donglePin;

        }

        public void SetInstallationType(InstallationType type)
        {
            // The enum member's name is shown as-is.
            _installationTypeText.Text = type.ToString();
        }

        public void SetBoatDetails(List<Shared.Parameters.Parameter> paramList)
        {
            // Old rows are removed first so repeated refreshes replace the list instead of
            // appending to it.
            _boatDetailsListLinearLayout.RemoveAllViews();
            foreach (Shared.Parameters.Parameter param in paramList)
            {
                string paramName = param.FriendlyName;
                // On twin boats (a dongle per side) starboard values come from the starboard
                // dongle.
                string paramValue = param.ValueString(IsTwin && param.Tags.Contains("Starboard") ? DrivelineSide.Starboard : DrivelineSide.Port);

                // Example: on a twin boat a parameter "Trim" tagged "Starboard" is shown as "Trim
                // Starboard" with the starboard value; on other boats names stay unchanged and
                // every value is read from the port side.
                if (IsTwin)
                {
                    if (param.Tags.Contains("Port")) paramName += " Port";
                    if (param.Tags.Contains("Starboard")) paramName += " Starboard";
                }

                // One row is inflated per parameter and added in list order.
                View paramView = Activity.LayoutInflater.Inflate(Resource.Layout.BoatDetailsListItem, null);
                paramView.FindViewById<TextView>(Resource.Id.paramDescriptionBoatDetails).Text = paramName;
                paramView.FindViewById<TextView>(Resource.Id.paramValueBoatDetails).Text = paramValue;
                _boatDetailsListLinearLayout.AddView(paramView);
            }
        }

        #endregion

        /// <summary>
        /// Checks run in order and the first decisive one wins. An empty name shows the error and
        /// disables save. No active boat, or a PIN that is null or shorter than six, also disables.
        /// Otherwise save is enabled once any pending value differs from the stored boat, or any
        /// photo is pending. Example: stored "Aurora"; typing "Aurora II" enables, typing "Aurora"
        /// again disables.
        /// </summary>
        private void ValidateUserInput()
        {
            if (_boatName.Text.Length > 0)
            {
                _errorText.Visibility = ViewStates.Invisible;
            }
            else
            {
                _errorText.Text = GetString(Resource.String.error_add_name);
                _errorText.Visibility = ViewStates.Visible;
                SetSaveBtnEnabled(false);
                return;
            }

            if (Shared.Settings.UserSettings.ActiveBoat == null)
            {
                SetSaveBtnEnabled(false);
                return;
            }

            // Example: "12345" disables save, "123456" passes on to the change checks.
            if (_selectedDonglePinPort == null || (_selectedDonglePinPort?.Length < 6))
            {
                SetSaveBtnEnabled(false);
                return;
            }

            if (_selectedBoatName != null)
            {
                if (Shared.Settings.UserSettings.ActiveBoat?.Name != _selectedBoatName)
                {
                    SetSaveBtnEnabled(true);
                    return;
                }
            }
            if (_selectedDonglePinPort != null)
            {
                if (Shared.Settings.UserSettings.ActiveBoat?.DonglePINPort != _selectedDonglePinPort)
                {
                    SetSaveBtnEnabled(true);
                    return;
                }
            }
            if (_selectedDongleIdPort != null)
            {
                if (_selectedDongleIdPort != Shared.Settings.UserSettings.ActiveBoat?.DongleGUIDPort)
                {
                    SetSaveBtnEnabled(true);
                    return;
                }
            }
            if (_selectedDongleIdStarboard != null)
            {
                if (_selectedDongleIdStarboard != Shared.Settings.UserSettings.ActiveBoat?
                  .DongleGUIDStarboard)
                {
                    SetSaveBtnEnabled(true);
                    return;
                }
            }
            if (_selectedInstallationType != null)
            {
                if (_selectedInstallationType != Shared.Settings.UserSettings.ActiveBoat?
                  .Installation)
                {
                    SetSaveBtnEnabled(true);
                    return;
                }
            }
            // A pending photo always counts as a change, since it is not compared with the stored
            // image.
            if (_selectedImageUri != null)
            {
                SetSaveBtnEnabled(true);
                return;
            }
            SetSaveBtnEnabled(false);
        }

        private void SetSaveBtnEnabled(bool state)
        {
            // Does nothing until OnCreateOptionsMenu has stored the menu.
            _optionsMenu?.FindItem(Resource.Id.boat_details_save).SetEnabled(state);
        }
    }
}
