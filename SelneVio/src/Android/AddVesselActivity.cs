/*
 * Lets the user register a new boat by entering a name, picking a Bluetooth dongle, an
 * installation type and an optional cropped photo, then saves it through UserSettings. Each choice
 * is made in a child activity started with StartActivityForResult, and OnActivityResult copies the
 * returned value into a _selected* field. Those fields are written to the saved-instance bundle
 * and restored in OnCreate, so the choices survive recreation. ValidateUserInput enables the done
 * menu item only when there is a name and a dongle. On first use a dealer email field is shown,
 * and saving also makes the new boat active and clears the first-use flag.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Net;
using Android.Graphics;
using Com.Bumptech.Glide;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using Android;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Uri = Android.Net.Uri;

namespace SelneVio.Android
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", Label = "AddVesselActivity", WindowSoftInputMode = SoftInput.StateUnchanged)]
    public class AddVesselActivity : PopupMessageActivity, IDialogInterfaceOnShowListener
    {
        /// <summary>
        /// Request codes 0, 1000, 2000, 3000, 4000 and 5000 are all distinct, which lets
        /// OnActivityResult and OnRequestPermissionsResult tell each returning request apart.
        /// </summary>
        public static readonly int PickImageId = 1000;

        private EditText _boatName;
        private EditText _donglePINPort;
        private TextView _installationTypeText;
        private TextView _errorText;
        /// <summary>
        /// Filled only when the done item is pressed, just before the boat is handed to
        /// UserSettings.AddBoat.
        /// </summary>
        private Boat _newBoat;
        private TextView _bleDevText;
        private Uri _croppedImageUri;
        /// <summary>
        /// Stays null until OnCreateOptionsMenu runs, so every use in ValidateUserInput goes
        /// through a null-conditional.
        /// </summary>
        private IMenu _optionsMenu;

        const int RequestLocationId = 0;
        private readonly string[] _permissionsLocation = { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation };
        private string _selectedDongleId = null;
        private string _selectedBoatName = null;
        private string _selectedDealerEmail = null;
        private string _selectedImageUri = null;
        /// <summary>
        /// Starts as EVC, so a boat saved without visiting the installation type screen gets EVC.
        /// </summary>
        private Boat.InstallationType? _selectedInstallationType = Boat.InstallationType.EVC;
        private const int BleRequestCode = 2000;
        private const int InstallationTypeRequest = 3000;
        private const int CropImageRequest = 4000;
        private const int PermissionChange = 5000;
        private ImageView _imageView;
        private TextView _textView;
        private ImageView _imageViewPlaceholder;
        private bool _firstTimeUse;
        private EditText _dealerEmailEditText;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddBoat);

            var toolBar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.add_boat_toolbar);
            SetSupportActionBar(toolBar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);  // Hides lib name next to back button, no idea why it is there

            // Read once here, so the rest of the activity keeps the value it had on entry even
            // after the done handler sets the setting to false.
            _firstTimeUse = UserSettings.FirstTimeUse;
            if (!_firstTimeUse)
            {
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeButtonEnabled(true);
            }
            else
            {
                var dealerEmailLayout = FindViewById<RelativeLayout>(Resource.Id.dealerWrapper);
                dealerEmailLayout.Visibility = ViewStates.Visible;    
                _dealerEmailEditText = FindViewById<EditText>(Resource.Id.edit_dealer_email);

            }

            if (savedInstanceState != null)
            {
                _selectedBoatName = savedInstanceState.GetString("boat_name");
                _selectedDealerEmail = savedInstanceState.GetString("dealer_email");
                _selectedDongleId = savedInstanceState.GetString("dongle_id");
                _selectedImageUri = savedInstanceState.GetString("image_uri");
                // If no installation type was stored, GetInt returns 0 and that value is cast to
                // the enum.
                _selectedInstallationType = (Boat.InstallationType)savedInstanceState.GetInt("installation_type");
            }

            var titleText = FindViewById<TextView>(Resource.Id.toolbarTitleText);
            titleText.Text = GetString(Resource.String.add_boat_title);

            var bleLayout = FindViewById<RelativeLayout>(Resource.Id.bleWrapper);
            bleLayout.Click += (sender, args) => { OnSelectBleDevice(sender, args); };

            var installationTypeLayout = FindViewById<RelativeLayout>(Resource.Id.installationTypeWrapper);
            installationTypeLayout.Click += OnSelectInstallationType;

            _bleDevText = FindViewById<TextView>(Resource.Id.bleDevText);
            // Shows the fifth dash-separated part of the dongle id; for example, an id of
            // "a-b-c-d-e" is shown as "e". When no dongle is chosen, the default device label is
            // shown instead.
            _bleDevText.Text = _selectedDongleId?.Split('-')[4] ?? GetString(Resource.String.comm_device_name);

            _errorText = FindViewById<TextView>(Resource.Id.errorText);

            _boatName = FindViewById<EditText>(Resource.Id.edit_boat_name);
            _donglePINPort = FindViewById<EditText>(Resource.Id.edit_dongle_pin);

            if (_selectedBoatName != null)
                _boatName.Text = _selectedBoatName;

            if (_selectedDealerEmail != null)
                _dealerEmailEditText.Text = _selectedDealerEmail;

            _boatName.AfterTextChanged += BoatName_AfterTextChanged;

            _installationTypeText = FindViewById<TextView>(Resource.Id.installationTypeText);
            // The nullable value's ToString gives the enum name. The HasValue check falls back to
            // EVC when the field is null.
            _installationTypeText.Text = !_selectedInstallationType.HasValue ? Boat.InstallationType.EVC.ToString() : _selectedInstallationType.ToString();

            _imageView = FindViewById<ImageView>(Resource.Id.imageView);
            _textView = FindViewById<TextView>(Resource.Id.pictureAddText);
            _imageViewPlaceholder = FindViewById<ImageView>(Resource.Id.boat_placeholder);
            _imageViewPlaceholder.Click += ImageOnClick;
            _imageView.Click += ImageOnClick;
            if (_selectedImageUri != null)
            {
                SetBoatImage(_selectedImageUri);
            }
        }

        /// <summary>
        /// The keys written here must match the ones OnCreate reads. Installation type is written
        /// only when it is set, and a missing key is read back as 0.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString("boat_name", _selectedBoatName);
            outState.PutString("dealer_email", _selectedDealerEmail);
            outState.PutString("dongle_id", _selectedDongleId);
            outState.PutString("image_uri", _selectedImageUri);
            if (_selectedInstallationType != null)
                outState.PutInt("installation_type", (int)_selectedInstallationType);
            base.OnSaveInstanceState(outState);
        }

        private void BoatName_AfterTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            ValidateUserInput();
        }

        /// <summary>
        /// The device list is only opened once fine location permission is held. Otherwise
        /// permission is requested, and OnRequestPermissionsResult calls this method again once it
        /// is granted.
        /// </summary>
        private void OnSelectBleDevice(object sender, EventArgs e)
        {
            if (CheckLocationPermissions())
            {
                var bleSelectActivity = new Intent(this, typeof(BluetoothDeviceListActivity));

                StartActivityForResult(bleSelectActivity, BleRequestCode);
            }
            else
            {
                RequestPermissions(_permissionsLocation, RequestLocationId);
            }
        }

        /// <summary>
        /// Below API 23, permissions are granted at install time, so no runtime check is needed.
        /// Only fine location is tested, although both location permissions are requested.
        /// </summary>
        private bool CheckLocationPermissions()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                return true;

            global::Android.Content.PM.Permission permission = App.GetContext().CheckSelfPermission(Manifest.Permission.AccessFineLocation);

            return permission == global::Android.Content.PM.Permission.Granted;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == RequestLocationId)
            {
                // ShouldShowRequestPermissionRationale returns false once the user has chosen not
                // to be asked again, so this flag is true when the system will no longer show the
                // prompt. In that case the only way forward is the app settings screen.
                bool shouldShowExplain = !ShouldShowRequestPermissionRationale(Manifest.Permission.AccessFineLocation);

                // Fine location is re-checked directly, as OnSelectBleDevice requires it. An
                // empty result means the request was interrupted.
                if (CheckLocationPermissions())
                    OnSelectBleDevice(null, null);
                else if (grantResults.Length > 0 && shouldShowExplain)
                    ShowPermissionRationaleMessage();
            }
        }

        /// <summary>
        /// Shows a dialog whose positive button opens this app's system settings page under the
        /// PermissionChange request code. OnActivityResult then checks the permission again when
        /// the user comes back. Registering this activity as the show listener lets OnShow restyle
        /// the button once the dialog exists.
        /// </summary>
        private void ShowPermissionRationaleMessage()
        {
            string title = SelneVio.Platform.Android.Localization.Localized("gps_permission_needed");
            string message = SelneVio.Platform.Android.Localization.Localized("gps_permission_explanation");

            Dialog dialog;
            using (var builder = new AlertDialog.Builder(this))
            {
                builder.SetTitle(title);
                builder.SetMessage(message);

                builder.SetPositiveButton(SelneVio.Platform.Android.Localization.Localized("open_app_settings"), (senderAlert, args) =>
                {
                    var appDetailsSettings = new Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings, global::Android.Net.Uri.Parse("package:" + PackageName));
                    StartActivityForResult(appDetailsSettings, PermissionChange);
                });

                builder.SetNeutralButton(SelneVio.Platform.Android.Localization.Localized("menu_ok"), (sender, args) => { return; });

                dialog = builder.Create();
            }
            dialog.SetOnShowListener(this);
            dialog.Show();
        }

        public void OnShow(IDialogInterface dialog)
        {
            if (dialog is AlertDialog alertDialog)
            {
                // The positive (open settings) button is coloured green.
                Button positiveButton = alertDialog.GetButton((int)DialogButtonType.Positive);
                positiveButton.SetTextColor(Color.Rgb(0, 136, 0));
            }
        }

        private void OnSelectInstallationType(object sender, EventArgs e)
        {
            Intent installationTypeActivity = new Intent(this, typeof(InstallationTypeListActivity));

            StartActivityForResult(installationTypeActivity, InstallationTypeRequest);
        }

        /// <summary>
        /// Runs after OnCreate, so ValidateUserInput is called again here to set the done item's
        /// enabled state now that the menu exists.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.add_vessel_menu, menu);
            _optionsMenu = menu;
            ValidateUserInput();

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            switch (id)
            {
                case global::Android.Resource.Id.Home:    // Back button in toolbar
                    Finish();
                    break;

                case Resource.Id.menu_add_vessel_done:
                    // Disabling the item before any work is done means a second tap cannot create
                    // a second boat.
                    item.SetEnabled(false);  // To prevent double clicks
                    _newBoat = new Boat
                    {
                        Name = _boatName.Text.Trim(),
                        DongleGUIDPort = _selectedDongleId,
                        DonglePINPort = _donglePINPort.Text.Trim(),
                    };

                    if (_selectedImageUri != null)
                        ImageHandler.StoreBoatImage(this, Uri.Parse(_selectedImageUri), _newBoat.ID.ToString());

                    // The installation type is set before AddBoat, which stores the list as it
                    // is at that moment.
                    if (_selectedInstallationType != null)
                        _newBoat.Installation = (Boat.InstallationType)_selectedInstallationType;
                    UserSettings.AddBoat(_newBoat);

                    Intent data = new Intent(this, typeof(MainActivity));
                    // This value is read before FirstTimeUse is set to false below. On a
                    // first-time add it is therefore false, so MainActivity is not asked to open
                    // the vessel list.
                    data.PutExtra("OPEN_MY_VESSELS", !UserSettings.FirstTimeUse);

                    if (_firstTimeUse)
                    {
                        // Any text, including an empty string, replaces the preferred dealer
                        // email.
                        if (_dealerEmailEditText.Text != null)
                            UserSettings.PreferedDealerEmail = _dealerEmailEditText.Text;

                        UserSettings.FirstTimeUse = false;
                        // The new boat becomes the active boat only on first use. Otherwise the
                        // current active boat stays as it is.
                        UserSettings.ActiveBoat = _newBoat;
                    }
                    SetResult(Result.Ok, data);

                    Finish();
                    break;

                default:
                    return base.OnOptionsItemSelected(item);
            }

            // The Home case breaks out of the switch to reach this call, so the base class also
            // sees the item.
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Replaces the activity's Intent property with a GET_CONTENT request for any image type
        /// and shows it in a chooser. The picked image returns under PickImageId.
        /// </summary>
        private void ImageOnClick(object sender, EventArgs eventArgs)
        {
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);

            StartActivityForResult(Intent.CreateChooser(Intent, "Select Picture"), PickImageId);
        }

        /// <summary>
        /// Image selection is a two-step chain. The pick result starts CropImageActivity with the
        /// source URI, and the crop result returns CROPPED_URI, which is stored and displayed.
        /// Every other branch updates one selection and then revalidates.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == PickImageId && resultCode == Result.Ok && data != null)
            {
                var selectedImageUri = data.Data;
                var cropImage = new Intent(this, typeof(CropImageActivity));
                cropImage.PutExtra("SOURCE_URI", selectedImageUri.ToString());
                StartActivityForResult(cropImage, CropImageRequest);
            }
            else if (requestCode == BleRequestCode && resultCode == Result.Ok)
            {
                _selectedDongleId = data.GetStringExtra("BLE_DONGLE_ID");
                _bleDevText.Text = _selectedDongleId?.Split('-')[4];

                ValidateUserInput();
            }
            else if (requestCode == InstallationTypeRequest && resultCode == Result.Ok)
            {
                // If the extra is missing, the default of 0 is cast to the enum.
                _selectedInstallationType = (Boat.InstallationType)data.GetIntExtra("INSTALLATION_TYPE", 0);
                _installationTypeText.Text = _selectedInstallationType.ToString();

                ValidateUserInput();
            }
            else if (requestCode == CropImageRequest && resultCode == Result.Ok)
            {
                _selectedImageUri = data.GetStringExtra("CROPPED_URI");

                if (_selectedImageUri != null)
                    SetBoatImage(_selectedImageUri);
            }
            else if (requestCode == PermissionChange) // returning from app settings
            {
                bool permissionGiven = CheckLocationPermissions();
                if (permissionGiven == false)
                    return;
                var bleSelectActivity = new Intent(this, typeof(BluetoothDeviceListActivity));

                StartActivityForResult(bleSelectActivity, BleRequestCode);
            }
        }

        /// <summary>
        /// A missing boat name is checked before a missing dongle, so only one error shows at a
        /// time. Invisible, rather than Gone, keeps the error's layout space, so the form does not
        /// shift when the message appears.
        /// </summary>
        private void ValidateUserInput()
        {
            if (_boatName.Text.Length > 0)
            {
                if (_selectedDongleId == null)
                {
                    _errorText.Visibility = ViewStates.Visible;
                    _errorText.Text = GetString(Resource.String.error_no_bluetooth);
                    _optionsMenu?.FindItem(Resource.Id.menu_add_vessel_done).SetEnabled(false);
                }
                else
                {
                    _errorText.Visibility = ViewStates.Invisible;
                    _optionsMenu?.FindItem(Resource.Id.menu_add_vessel_done).SetEnabled(true);
                }
            }
            else
            {
                _errorText.Text = GetString(Resource.String.error_no_boat_name);
                _errorText.Visibility = ViewStates.Visible;
                _optionsMenu?.FindItem(Resource.Id.menu_add_vessel_done).SetEnabled(false);
            }
        }

        /// <summary>
        /// Shows the image view and hides the placeholder and the prompt text. Glide then loads the
        /// URI into the image view.
        /// </summary>
        private void SetBoatImage(string stringUri)
        {
            _croppedImageUri = Uri.Parse(stringUri);
            _imageView.Visibility = ViewStates.Visible;
            _textView.Visibility = ViewStates.Gone;
            _imageViewPlaceholder.Visibility = ViewStates.Gone;
            Glide.With(this)
                 .Load(_croppedImageUri)
                 .Into(_imageView);
        }

        /// <summary>
        /// Compares the raw screen coordinates of a touch-down with the focused EditText's
        /// on-screen bounds, and hides the keyboard when the touch falls outside them. The event is
        /// always passed on to the base class, so normal touch handling still happens.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // This snippet hides the soft keyboard when you touch outside of it
            if (ev.Action == MotionEventActions.Down && CurrentFocus is EditText)
            {
                View view = CurrentFocus;
                Rect outRect = new Rect();
                view.GetGlobalVisibleRect(outRect);
                if (!outRect.Contains((int)ev.RawX, (int)ev.RawY))
                    HideKeyboard(view);
            }

            return base.DispatchTouchEvent(ev);
        }

        private void HideKeyboard(View view)
        {
            // Focus is cleared first so that no field stays focused once the keyboard is hidden.
            view.ClearFocus();
            var imm = (InputMethodManager)GetSystemService(InputMethodService);
            imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
    }
}
