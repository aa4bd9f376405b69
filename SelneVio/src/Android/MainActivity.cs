/*
 * Hosts the app's main screen: a drawer and toolbar around one content frame whose fragment,
 * picked activity or settings popup follows a drawer choice, with Navigator.GetNavigationType
 * deciding which of these a view id opens. Other screens open for a result under the request codes
 * declared here, and OnActivityResult turns each result into one of the public events or a further
 * navigation. Picking a boat image is a two-step chain: the system picker's result starts
 * CropImageActivity, and only the crop's result raises OnCroppedUriChanged. Handlers for the
 * active boat, snackbar requests and the add-vessel popup are attached in OnResume and detached in
 * OnPause, so they act only while this screen is in front. A 30-second timer started in OnCreate
 * asks every dongle that should be connected to read its signals.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Signature;
using Serilog;
using SelneVio.Android.AppNavigation;
using SelneVio.Android.BoatInfo;
using SelneVio.Android.LocationProvider;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using static SelneVio.Shared.Boat;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;
using AlertDialog = Android.App.AlertDialog;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using Timer = System.Timers.Timer;
using Uri = Android.Net.Uri;

namespace SelneVio.Android
{
    /// <summary>
    /// The theme has no action bar, so the toolbar set in OnCreate stands in for it; SingleTask
    /// means an intent sent to a running instance arrives through OnNewIntent rather than creating
    /// a second one.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NoActionBar", LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : PopupMessageActivity
    {
        /// <summary>
        /// Found once in OnCreate; the drawer is closed from here after a non-popup drawer choice
        /// or a tap on the header.
        /// </summary>
        private DrawerLayout _drawerLayout;
        private NavigationView _navigationView;
        /// <summary>
        /// Header image showing the active boat's picture; ActiveBoatChanged reloads it and a tap
        /// opens My Vessels.
        /// </summary>
        private ImageButton _navHeaderImage;
        private TextView _toolBarTitle;
        /// <summary>
        /// Last dongle id returned by the Bluetooth device list, stored before OnBleDongleSelected
        /// is raised with it.
        /// </summary>
        private string _selectedBleDongleId;
        /// <summary>
        /// Last installation type returned by the installation type list, stored before
        /// OnInstallationTypeSelected is raised.
        /// </summary>
        private InstallationType _selectedInstallationType;

        /// <summary>
        /// Themed context that every settings popup menu is built on; it is set in OnCreate, before
        /// any drawer item can open a popup.
        /// </summary>
        public Context PopupSelectorStylewrapper;
        /// <summary>
        /// Created once by InitializeTimer and disposed in OnDestroy.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Counts timer ticks so that one tick in twenty asks the dongles for a full read.
        /// </summary>
        private int _timerFiredCounter;

        #region Event Args

        /// <summary>
        /// Payload of OnBleDongleSelected, built in OnActivityResult.
        /// </summary>
        public class DongleSelectedEventArgs
        {
            /// <summary>
            /// False for a port request (code 10), true for a starboard request (code 11).
            /// </summary>
            public bool IsTwin { get; }
            public string SelectedDongleId { get; }

            public DongleSelectedEventArgs(bool isTwin, string selectedDongleId)
            {
                IsTwin = isTwin;
                SelectedDongleId = selectedDongleId; 
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised once the Bluetooth device list returns OK; both engine sides share this event and
        /// IsTwin tells them apart.
        /// </summary>
        public event EventHandler<DongleSelectedEventArgs> OnBleDongleSelected;
        /// <summary>
        /// Raised with the installation type read from the list's result.
        /// </summary>
        public event EventHandler<InstallationType> OnInstallationTypeSelected;
        /// <summary>
        /// Raised with the cropped image's local path, and only when the crop result carries one.
        /// </summary>
        public event EventHandler<string> OnCroppedUriChanged;

        #endregion

        #region Request Codes

        /// <summary>
        /// Codes passed to StartActivityForResult and matched in OnActivityResult; port and
        /// starboard open the same list and are told apart only by their code, and 0 means no
        /// result is expected.
        /// </summary>
        public const int BleDeviceRequestPort = 10;
        public const int BleDeviceRequestStarboard = 11;
        public const int InstallationTypeRequest = 2;
        public const int BoatImageRequest = 3;
        public const int CropImageRequest = 4;
        public const int AddVesselRequest = 5;

        #endregion
        #region Intent Keys

        /// <summary>
        /// A true boolean extra under this key in a new intent makes OnNewIntent ask whether to
        /// quit.
        /// </summary>
        public const string ExitAppKey = "EXIT_APP_BTN";

        #region Available from other activities

        /// <summary>
        /// Extra keys read from result intents, except SourceUriKey, which carries the picked image
        /// to CropImageActivity.
        /// </summary>
        private const string DongleIdKey = "BLE_DONGLE_ID";
        private const string InstallationTypeKey = "INSTALLATION_TYPE";
        private const string SourceUriKey = "SOURCE_URI";
        private const string CroppedUriKey = "CROPPED_URI";
        private const string OpenMyVesselsKey = "OPEN_MY_VESSELS";

        #endregion

        #endregion

        #region Instance Manipulation

        /// <summary>
        /// Static so that code holding no reference to this activity can ask for a snackbar through
        /// CreateSnackBar; only the resumed instance is subscribed.
        /// </summary>
        private static event EventHandler<string> OnSnackBarRequest;

        #endregion

        /// <summary>
        /// The saved view id is opened even after the first-use add-vessel flow has started, so the
        /// content frame always holds a screen.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            log.Debug("OnCreate");
            
            // Set before the layout is inflated, so the display stays on for as long as this
            // activity is visible.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            var toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            
            // The title goes to the _toolBarTitle view, which UpdateToolBarTitle changes per
            // screen.
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // Ties the toolbar's menu button to the drawer, and as a drawer listener it follows
            // the drawer opening and closing.
            var drawerToggle = new ActionBarDrawerToggle(
                this,
                _drawerLayout,
                toolbar,
                Resource.String.navigation_drawer_open,
                Resource.String.navigation_drawer_close);
            
            _drawerLayout.AddDrawerListener(drawerToggle);

            // Matches the button icon to the drawer's current open or closed state.
            drawerToggle.SyncState();

            var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            
            navigationView.InflateMenu(Resource.Menu.drawer_menu);
            
            _navigationView = (NavigationView) FindViewById(Resource.Id.nav_view);
            _navigationView.NavigationItemSelected += NavigationView_NavigationItemSelected;

            // Index 0 is the first header view of the navigation view.
            var headerView = _navigationView.GetHeaderView(0);
            
            _navHeaderImage = headerView.FindViewById<ImageButton>(Resource.Id.nav_header_imageButton);
            _navHeaderImage.Click += (a, b) => MyVesselsClicked();
            
            var myVesselsButton = headerView.FindViewById<ImageButton>(Resource.Id.accessMyVesselsButton);
            myVesselsButton.Click += (a, b) => MyVesselsClicked();

            _toolBarTitle = FindViewById<TextView>(Resource.Id.toolBarTitle);

            // On first use, AddVesselActivity is started for its result; OnActivityResult then
            // opens My Vessels or the add-another-vessel entry.
            if (UserSettings.FirstTimeUse)
            {
                NavigateToView(Resource.Id.itemAddVessel, AddVesselRequest);
            }
            
            // Restores the screen saved by the last OpenFragment call, so the app reopens where it
            // was left.
            NavigateToView(PersistentStoreHelper.GetViewId(App.GetContext()));

            PopupSelectorStylewrapper = new ContextThemeWrapper(this, Resource.Style.SelectorPopupMenuStyle);
            
            // InitializeTimer returns at once if a timer exists, so only one timer runs per
            // instance.
            InitializeTimer();
        }

        /// <summary>
        /// The snackbar is anchored to the coordinator layout and stays for the long duration.
        /// </summary>
        public void CreateSnackbar(string message)
        {
            var snackbar = Snackbar.Make(FindViewById<CoordinatorLayout>(Resource.Id.coordinatorLayout), message, Snackbar.LengthLong);
            snackbar.Show();
        }
        
        private void MainActivityOnSnackBarRequest(object sender, string e)
        {
            CreateSnackbar(e);
        }

        /// <summary>
        /// Does nothing when no instance is subscribed, that is, when no MainActivity is between
        /// OnResume and OnPause.
        /// </summary>
        public static void CreateSnackBar(string e)
        {
            OnSnackBarRequest?.Invoke(null, e);
        }
        
        /// <summary>
        /// Each subscription here is undone in OnPause, so they stay balanced across repeated pause
        /// and resume.
        /// </summary>
        protected override void OnResume()
        {
            log.Debug("OnResume");
            base.OnResume();

            UserSettings.PreferenceActiveBoatChanged += ActiveBoatChanged;

            OnSnackBarRequest += MainActivityOnSnackBarRequest;

            OnAddVesselPopupClicked += MainActivity_OnAddVesselPopupClicked;

            // Refreshes the header image at once, covering a boat change made while the screen was
            // paused.
            ActiveBoatChanged(null, null);
        }

        private void MainActivity_OnAddVesselPopupClicked(object sender, EventArgs e)
        {
            NavigateToView(Resource.Id.itemAddVessel, AddVesselRequest);
        }

        /// <summary>
        /// With SingleTask, an intent sent to the running activity arrives here; only the exit flag
        /// is looked at.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Defaults to false, so an intent without the key changes nothing.
            bool exitRequest = intent.GetBooleanExtra(ExitAppKey, false);
            if (exitRequest)
            {
                RunOnUiThread(() =>
                {
                    var builder = new AlertDialog.Builder(this);
                    builder.SetTitle(GetString(Resource.String.alert_exit_title));                  
                    builder.SetMessage(GetString(Resource.String.alert_exit_text));
                    builder.SetPositiveButton(GetString(Resource.String.alert_exit_positive), (senderAlert, args) =>
                    {
                        // Location updates and the location service are stopped before Finish, so
                        // confirming the exit also ends location tracking.
                        AndroidLocationManager.Current.StopLocationUpdates();
                        AndroidLocationManager.StopLocationService();
                        Finish();
                    });
                    // Cancelling only closes the dialog and the app keeps running.
                    builder.SetNegativeButton(GetString(Resource.String.alert_exit_negative), (senderAlert, args) => { });
             
                    Dialog dialog = builder.Create();
                    dialog.Show();
                });
            }
        }

        /// <summary>
        /// Detaches what OnResume attached, so a paused activity no longer reacts to boat changes,
        /// snackbar requests or the add-vessel popup.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            UserSettings.PreferenceActiveBoatChanged -= ActiveBoatChanged;
            OnSnackBarRequest -= MainActivityOnSnackBarRequest;
            OnAddVesselPopupClicked -= MainActivity_OnAddVesselPopupClicked;
        }

        protected override void OnDestroy()
        {
            log.Debug("OnDestroy");
            base.OnDestroy();
            // The null check covers an activity destroyed before InitializeTimer ran.
            _timer?.Dispose();
        }

        /// <summary>
        /// Reloads the drawer header image for the active boat; it returns early and leaves the
        /// image as it is when no boat is active.
        /// </summary>
        private void ActiveBoatChanged(object sender, EventArgs e)
        {
            if (UserSettings.ActiveBoat == null)
            {
                return;
            }
            
            // Clears the old picture first, so it does not stay on screen while Glide loads the
            // new one.
            _navHeaderImage.SetImageBitmap(null);

            // Center-cropped, with memory and disk caches skipped and a signature that changes
            // with the current millisecond, so the picture is fetched anew instead of being served
            // from Glide's caches.
            var requestOptions = new RequestOptions()
                .Apply(RequestOptions.CenterCropTransform())
                .Apply(RequestOptions.SkipMemoryCacheOf(true))
                .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None))
                .Apply(RequestOptions.SignatureOf(new ObjectKey(DateTime.Now.Millisecond)));

            // A null URI, meaning the boat has no image, loads the noImage drawable instead.
            var imgUri = ImageHandler.GetBoatImageUri(UserSettings.ActiveBoat);

            // The load and the view update run on the UI thread, whatever thread raised the event.
            RunOnUiThread(() =>
            {
                if (imgUri != null)
                {
                    Com.Bumptech.Glide.Glide.With(this)
                        .Load(imgUri)
                        .Apply(requestOptions)
                        .Into(_navHeaderImage);
                }
                else
                {
                    Com.Bumptech.Glide.Glide.With(this)
                        .Load(Resource.Drawable.noImage)
                        .Apply(requestOptions)
                        .Into(_navHeaderImage);
                }
            });
        }

        #region Navigation

        /// <summary>
        /// Reached from both the header image and the My Vessels button; the drawer is closed
        /// before the fragment is swapped.
        /// </summary>
        private void MyVesselsClicked()
        {
            _drawerLayout.CloseDrawers();
            NavigateToView(Resource.Id.itemMyVessels);
        }
        
        // The app has no slide animations among its resources, so the view opens as without one;
        // these ids (BoatDetailsFragment's links) name the activity whose result comes back.
        public void NavigateToView(int viewId, ViewAnimation animation) => NavigateToView(viewId,
            viewId == Resource.Id.installationTypeFragment ? InstallationTypeRequest
            : viewId == Resource.Id.boardAndVersionFragmentPort ? BleDeviceRequestPort : BoatImageRequest);

        // "requestCode" was set to zero because it's necessary to avoid automatic navigation and breaks the "Add Vessel Flow",
        // all the requests that should come back are handled in the "OnActivityResult" method.
        public void NavigateToView(int viewId, int requestCode = 0)
        {
            // The requestCode is used only in the ActivityWithResult branch; every other branch
            // goes by viewId.
            var navigationType = Navigator.GetNavigationType(viewId);
            
            switch (navigationType)
            {
                case Navigator.NavigationType.Home:
                case Navigator.NavigationType.Captain:
                case Navigator.NavigationType.MyVessels:
                case Navigator.NavigationType.BoatDetails:
                case Navigator.NavigationType.Dealer:
                case Navigator.NavigationType.LegalInfo:
                case Navigator.NavigationType.Faq:
                    OpenFragment(navigationType, viewId);
                    break;
                
                case Navigator.NavigationType.Activity:
                    OpenActivity(viewId);
                    break;
                
                case Navigator.NavigationType.ActivityWithResult:
                    OpenActivityWithResult(requestCode);
                    break;
                
                case Navigator.NavigationType.PopUp:
                    OpenPopUp(viewId);
                    break;

                // A navigation type without a branch here throws instead of being ignored.
                default: throw new InvalidEnumArgumentException();
            }
        }
        
        /// <summary>
        /// Shows the fragment for a navigation type, then updates the title and the checked drawer
        /// item from the view id.
        /// </summary>
        private void OpenFragment(Navigator.NavigationType navigationType, int viewId)
        {
            // Only ids that open a fragment are saved, and OnCreate restores the saved one on the
            // next start.
            PersistentStoreHelper.SaveViewId(App.GetContext(), viewId);
            
            switch (navigationType)
            {
                case Navigator.NavigationType.Home: StartFragmentTransaction(new HomeViewNavigationFragment(), Navigator.NavigationType.Home.ToString()); break;
                case Navigator.NavigationType.Captain: StartFragmentTransaction(new CaptainViewNavigationFragment(), Navigator.NavigationType.Captain.ToString()); break;
                case Navigator.NavigationType.MyVessels: StartFragmentTransaction(new MyVesselsFragment(), Navigator.NavigationType.MyVessels.ToString()); break;
                case Navigator.NavigationType.BoatDetails: StartFragmentTransaction(new BoatDetailsFragment(), Navigator.NavigationType.BoatDetails.ToString()); break;
                case Navigator.NavigationType.Dealer: StartFragmentTransaction(new DealerFragment(), Navigator.NavigationType.Dealer.ToString()); break;
                case Navigator.NavigationType.LegalInfo: StartFragmentTransaction(new LegalInfoFragment(), Navigator.NavigationType.LegalInfo.ToString()); break;
                case Navigator.NavigationType.Faq: StartFragmentTransaction(new FaqFragment(), Navigator.NavigationType.Faq.ToString()); break;

                default: throw new InvalidEnumArgumentException();
            }
            
            // The title goes by the view id, not the navigation type, so several ids that open the
            // same fragment can have different titles.
            UpdateToolBarTitle(viewId);
            // The drawer checks the item of the screen shown, a page by its view's item.
            _navigationView.SetCheckedItem(navigationType == Navigator.NavigationType.Captain ? Resource.Id.itemCaptain
                : navigationType == Navigator.NavigationType.Home ? Resource.Id.itemHome : viewId);
        }
        
        /// <summary>
        /// This methods starts Fragment Transactions and makes sure we don't create the same switchingFragment
        /// over top of another one.
        /// </summary>
        /// <param name="fragment">Fragment that you like to navigate to</param>
        /// <param name="tag">Tag used to look for it to ensure we don't double up navigation</param>
        private void StartFragmentTransaction(Fragment fragment, string tag)
        {
            // The tag is the navigation type's name, such as "Home"; while a fragment with that
            // tag is present no new one is created.
            if (SupportFragmentManager.FindFragmentByTag(tag) == null)
            {
                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction(); //Get Fragment Transaction
                
                // Replace removes whatever fragment the content frame holds before adding this
                // one.
                transaction.Replace(Resource.Id.content_frame, fragment, tag);
                transaction.Commit();
            }
            else
            {
                // When the fragment is already shown, Navigator is told to update instead.
                Singleton<Navigator>.Instance.UpdateNavigation();
            }
        }

        /// <summary>
        /// Checks the drawer item while its popup is open; the popup's DismissEvent unchecks it
        /// again.
        /// </summary>
        private void OpenPopUp(int viewId)
        {
            var item = _navigationView.Menu.FindItem(viewId);
            if (!item.IsChecked)
            {
                item.SetChecked(true);
            }
            
            // Each popup is anchored to the drawer item with the same id; an id without a popup
            // throws.
            switch (viewId)
            {
                case Resource.Id.itemDistanceMeasurementSystem: ShowDistancePopupMenu(Resource.Id.itemDistanceMeasurementSystem); break;
                case Resource.Id.itemOverallMeasurementSystem: ShowOverallPopupMenu(Resource.Id.itemOverallMeasurementSystem); break;
                case Resource.Id.itemSpeedMeasurementSystem: ShowSpeedPopupMenu(Resource.Id.itemSpeedMeasurementSystem); break;
                case Resource.Id.itemCompassVsGpsHeading: ShowHeadingPopupMenu(Resource.Id.itemCompassVsGpsHeading); break;
                case Resource.Id.itemNMEAGatewayEnabled: ShowNmeaPopupMenu(Resource.Id.itemNMEAGatewayEnabled); break;
                case Resource.Id.itemEVCGatewayEnabled: ShowEvcPopupMenu(Resource.Id.itemEVCGatewayEnabled); break;

                default:
                    throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// Only the debugger item opens a plain activity; any other id throws.
        /// </summary>
        private void OpenActivity(int viewId)
        {
            switch (viewId)
            {
                case Resource.Id.itemDebugger:
                    Intent intent = new Intent(this, typeof(DebugActivity));
                    intent.PutExtra("MyData", "Data from Activity1");
                    StartActivity(intent);
                    break;
                
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Starts the screen that matches a request code; OnActivityResult reads its result under
        /// the same code.
        /// </summary>
        private void OpenActivityWithResult(int requestCode)
        {
            Intent intent = null;
            switch (requestCode)
            {
                // Port and starboard open the same list; the request code alone records which side
                // it was for.
                case BleDeviceRequestPort: 
                    intent = new Intent(this, typeof(BluetoothDeviceListActivity));
                    break;
                
                case BleDeviceRequestStarboard:
                    intent = new Intent(this, typeof(BluetoothDeviceListActivity));
                    break;
                
                case InstallationTypeRequest:
                    intent = new Intent(this, typeof(InstallationTypeListActivity));
                    break;
                
                // Lets the user pick any image through the system chooser; the result arrives as
                // BoatImageRequest and is sent on to cropping.
                case BoatImageRequest:
                    Intent = new Intent();
                    Intent.SetType("image/*");
                    Intent.SetAction(Intent.ActionGetContent);
                    
                    StartActivityForResult(Intent.CreateChooser(Intent, "Select Picture"), BoatImageRequest);
                    // Returns because the chooser has already been started with its own intent.
                    return;
                
                case CropImageRequest:
                    intent = new Intent(this, typeof(CropImageActivity));
                    break;
                
                case AddVesselRequest:
                    intent = new Intent(this, typeof(AddVesselActivity));
                    break;

                // No request code (itemAddAnotherVessel after the first vessel): nothing opens.
                default:
                    return;
            }
            
            // Reached only by the cases that set intent; the default case returns before this
            // line.
            StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// Handles results from every request started in this class; a result that is not OK is
        /// ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    // IsTwin false marks the port request; the starboard case below passes true
                    // with the same dongle id key.
                    case BleDeviceRequestPort:
                        _selectedBleDongleId = data.GetStringExtra(DongleIdKey);
                        OnBleDongleSelected?.Invoke(this, new DongleSelectedEventArgs(false, _selectedBleDongleId));
                        break;
                    
                    case BleDeviceRequestStarboard:
                        _selectedBleDongleId = data.GetStringExtra(DongleIdKey);
                        OnBleDongleSelected?.Invoke(this, new DongleSelectedEventArgs(true, _selectedBleDongleId));
                        break;
                    
                    case InstallationTypeRequest:
                        // The type is sent as an int; a missing extra gives 0, which is then cast
                        // to InstallationType.
                        _selectedInstallationType = (InstallationType) data.GetIntExtra(InstallationTypeKey, 0);
                        OnInstallationTypeSelected?.Invoke(this, _selectedInstallationType);
                        break;
                    
                    // Picking an image starts cropping, so BoatImageRequest never raises an event
                    // itself; the crop's result does.
                    case BoatImageRequest:
                        if (data == null)
                        {
                            return;
                        }
                        
                        // The picked content URI is passed to CropImageActivity as a string under
                        // SourceUriKey.
                        Uri uri = data.Data;
                        
                        Intent intent = new Intent(this, typeof(CropImageActivity));
                        intent.PutExtra(SourceUriKey, uri.ToString());
                        StartActivityForResult(intent, CropImageRequest);
                        break;
                    
                    case CropImageRequest:
                        var croppedImageLocalPath = data.GetStringExtra(CroppedUriKey);
                        
                        // A crop result without a path raises no event.
                        if (croppedImageLocalPath == null)
                        {
                            return;
                        }
                        
                        OnCroppedUriChanged?.Invoke(this, croppedImageLocalPath);
                        break;
                    
                    // The add-vessel screen chooses what comes next: true opens My Vessels,
                    // otherwise the add-another-vessel entry is opened with no request code.
                    case AddVesselRequest:
                        bool openMyVessels = data.GetBooleanExtra(OpenMyVesselsKey, false);
                        NavigateToView(openMyVessels ? Resource.Id.itemMyVessels : Resource.Id.itemAddAnotherVessel);
                        break;
                }
            }
            
            // if not OK result
                // MainActivity can continue working
        }
        
        #endregion

        #region Event Handlers

        /// <summary>
        /// Drawer choices go through the same NavigateToView as other callers.
        /// </summary>
        private void NavigationView_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            var viewId = e.MenuItem.ItemId;
            
            // Add vessel comes back with its result, like the first-use request.
            NavigateToView(viewId, viewId == Resource.Id.itemAddVessel ? AddVesselRequest : 0);
            
            // This is necessary to keep Drawer opened in case some PopUp is opened
            if (Navigator.GetNavigationType(viewId) == Navigator.NavigationType.PopUp)
            {
                return;
            }
 
            // Closed only for fragments and activities, after navigation has started.
            _drawerLayout.CloseDrawers();
        }

        #endregion

        #region Popup Menus

        /// <summary>
        /// Builds the speed unit popup: item ids are the positions in
        /// AvailableSpeedMeasurementSystems, so a click maps straight back to a unit.
        /// </summary>
        private void ShowSpeedPopupMenu(int anchorView)
        {
            var v = _navigationView.FindViewById(anchorView);
            var menu = new PopupMenu(PopupSelectorStylewrapper, v);

            // The counter sets both the item id and the order, so item i matches list entry i.
            var i = 0;
            string title = "";
            // Each unit gets a localised title; for example the list kmh, mph, knots gives items
            // 0, 1 and 2.
            foreach (var e in UserSettings.AvailableSpeedMeasurementSystems)
            {
                switch (e)
                {
                    case UserSettings.SpeedMeasurementSystem.kmh:
                        title = GetString(Resource.String.speed_kmh);
                        break;
                    case UserSettings.SpeedMeasurementSystem.mph:
                        title = GetString(Resource.String.speed_mph);
                        break;
                    case UserSettings.SpeedMeasurementSystem.knots:
                        title = GetString(Resource.String.speed_knots);
                        break;
                }
                
                menu.Menu.Add(1, i, i, title);
                i++;
            }
            
            var activeSpeedMeasureSystem = UserSettings.PreferenceSpeedMeasurementSystem;    
            // The current unit's item is disabled; for example with mph at index 1, item 1 cannot
            // be picked.
            menu.Menu.GetItem(UserSettings.AvailableSpeedMeasurementSystems.IndexOf(activeSpeedMeasureSystem)).SetEnabled(false);

            menu.MenuItemClick += (s1, arg1) =>
            {
                // Clicking item 2 in the example above stores knots as the speed preference.
                var selected = UserSettings.AvailableSpeedMeasurementSystems[arg1.Item.ItemId];
                UserSettings.PreferenceSpeedMeasurementSystem = selected;
            };

            // Unchecks the drawer item that OpenPopUp checked, whether a choice was made or the
            // popup was just closed.
            menu.DismissEvent += (s2, arg2) =>
            {
                var item = _navigationView.Menu.FindItem(anchorView);
                item.SetChecked(false);
            };

            menu.Show();
        }


        /// <summary>
        /// Same pattern as the speed popup, with the enum names as item titles.
        /// </summary>
        private void ShowDistancePopupMenu(int anchorView)
        {
            var v = _navigationView.FindViewById(anchorView);
            var menu = new PopupMenu(PopupSelectorStylewrapper, v);

            for (int i = 0; i < UserSettings.AvailableDistanceMeasurementSystems.Count; i++)
            {
                // Item id and order are the index i, which the click handler uses to look the unit
                // up again.
                menu.Menu.Add(1, i, i, UserSettings.AvailableDistanceMeasurementSystems[i].ToString());
            }

            var activeDistanceMesureSystem = UserSettings.PreferenceDistanceMeasurementSystem;            
            // The item at the current unit's index is disabled, so the active choice cannot be
            // picked again.
            menu.Menu.GetItem(UserSettings.AvailableDistanceMeasurementSystems.IndexOf(activeDistanceMesureSystem)).SetEnabled(false);

            menu.MenuItemClick += (s1, arg1) =>
            {
                var selected = UserSettings.AvailableDistanceMeasurementSystems[arg1.Item.ItemId];
                UserSettings.PreferenceDistanceMeasurementSystem = selected;
            };

            menu.DismissEvent += (s2, arg2) =>
            {
                var item = _navigationView.Menu.FindItem(anchorView);
                item.SetChecked(false);
            };

            menu.Show();
        }

        /// <summary>
        /// Same index-based pattern for the overall measurement system, with enum names as titles.
        /// </summary>
        private void ShowOverallPopupMenu(int anchorView)
        {
            var v = _navigationView.FindViewById(anchorView);
            var menu = new PopupMenu(PopupSelectorStylewrapper, v);

            for (int i = 0; i < UserSettings.AvailableOverallMeasurementSystems.Count; i++)
            {
                menu.Menu.Add(1, i, i, UserSettings.AvailableOverallMeasurementSystems[i].ToString());
            }

            var activeOverallMeasurementSystem = UserSettings.PreferenceOverallMeasurementSystem;            
            menu.Menu.GetItem(UserSettings.AvailableOverallMeasurementSystems.IndexOf(activeOverallMeasurementSystem)).SetEnabled(false);

            menu.MenuItemClick += (s1, arg1) =>
            {
                var selected = UserSettings.AvailableOverallMeasurementSystems[arg1.Item.ItemId];
                UserSettings.PreferenceOverallMeasurementSystem = selected;
            };

            menu.DismissEvent += (s2, arg2) =>
            {
                var item = _navigationView.Menu.FindItem(anchorView);
                item.SetChecked(false);
            };

            menu.Show();
        }
        /// <summary>
        /// Two fixed items: 0 is compass heading, 1 is GPS heading.
        /// </summary>
        private void ShowHeadingPopupMenu(int anchorView)
        {
            var v = _navigationView.FindViewById(anchorView);
            var menu = new PopupMenu(PopupSelectorStylewrapper, v);
            menu.Menu.Add(1, 0, 0, GetString(Resource.String.compass_heading));
            menu.Menu.Add(1, 1, 1, GetString(Resource.String.gps_heading));
            
            // A compass preference disables item 0, a GPS preference disables item 1.
            var selectedOption = UserSettings.PreferenceHeadingCompass ? 0 : 1;         
            menu.Menu.GetItem(selectedOption).SetEnabled(false);

            menu.MenuItemClick += (s1, arg1) =>
            {
                // Only item 0 sets the compass preference to true; item 1 sets it to false.
                var selected = arg1.Item.ItemId == 0;
                UserSettings.PreferenceHeadingCompass = selected;
            };

            menu.DismissEvent += (s2, arg2) =>
            {
                var item = _navigationView.Menu.FindItem(anchorView);
                item.SetChecked(false);
            };

            menu.Show();
        }

         /// <summary>
         /// Items 0 (enabled) and 1 (disabled) toggle the active boat's NMEA 2000 gateway flag.
         /// </summary>
         private void ShowNmeaPopupMenu(int anchorView)
        {
            var v = _navigationView.FindViewById(anchorView);
            var menu = new PopupMenu(PopupSelectorStylewrapper, v);
            menu.Menu.Add(1, 0, 0, GetString(Resource.String.enabled));
            menu.Menu.Add(1, 1, 1, GetString(Resource.String.disabled));
            
            // With no active boat, item 1 is the one disabled, as if the gateway were off.
            var selectedOption = UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.NMEA2000GatewayEnabled ? 0 : 1;         
            menu.Menu.GetItem(selectedOption).SetEnabled(false);

            menu.MenuItemClick += (s1, arg1) =>
            {
                var selected = arg1.Item.ItemId == 0;
                // Without an active boat the choice is dropped and nothing is stored.
                if (UserSettings.ActiveBoat != null)
                {
                    UserSettings.ActiveBoat.NMEA2000GatewayEnabled = selected;
                }
            };

            menu.DismissEvent += (s2, arg2) =>
            {
                var item = _navigationView.Menu.FindItem(anchorView);
                item.SetChecked(false);
            };

            menu.Show();
        }

        /// <summary>
        /// Same two-item pattern as the NMEA popup, applied to the active boat's EVC gateway flag.
        /// </summary>
        private void ShowEvcPopupMenu(int anchorView)
        {
            var v = _navigationView.FindViewById(anchorView);
            var menu = new PopupMenu(PopupSelectorStylewrapper, v);
            menu.Menu.Add(1, 0, 0, GetString(Resource.String.enabled));
            menu.Menu.Add(1, 1, 1, GetString(Resource.String.disabled));
            
            // Without an active boat, item 1 (disabled) is the one greyed out.
            var selectedOption = UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.EVCGatewayEnabled ? 0 : 1;  
            menu.Menu.GetItem(selectedOption).SetEnabled(false);

            menu.MenuItemClick += (s1, arg1) =>
            {
                var selected = arg1.Item.ItemId == 0;
                if (UserSettings.ActiveBoat != null)
                {
                    UserSettings.ActiveBoat.EVCGatewayEnabled = selected;
                }
            };

            menu.DismissEvent += (s2, arg2) =>
            {
                var item = _navigationView.Menu.FindItem(anchorView);
                item.SetChecked(false);
            };

            menu.Show();
        }

        #endregion
        
        #region Toolbar
        
        /// <summary>
        /// Sets the toolbar title for a view id; an id not listed leaves the current title as it
        /// is.
        /// </summary>
        public void UpdateToolBarTitle(int resourceId)
        {
            switch (resourceId)
            {
                case Resource.Id.itemMyVessels:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_my_vessels);
                    break;
                case Resource.Id.itemDetailView:
                    // Shows the active boat's name when there is one, otherwise a fixed title.
                    _toolBarTitle.Text = UserSettings.ActiveBoat != null ? UserSettings.ActiveBoat.Name : GetString(Resource.String.navigation_detail_view);
                    break;
                case Resource.Id.itemHome:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_status_view);
                    break;
                case Resource.Id.itemSpeedView:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_speed_view);
                    break;
                case Resource.Id.itemOverallView:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_overall_view);
                    break;
                case Resource.Id.itemAddAnotherVessel:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_add_another_vessel);
                    break;
                case Resource.Id.itemAddNewVessel:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_add_vessel);
                    break;
                // Every captain action bar id shares the captain title.
                case Resource.Id.itemCaptain:
                case Resource.Id.navigation_actionbar_captain_dashboard:
                case Resource.Id.navigation_actionbar_captain_my_view:
                case Resource.Id.navigation_actionbar_captain_map:
                case Resource.Id.navigation_actionbar_captain_trip:
                case Resource.Id.navigation_actionbar_captain_status:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_captain);
                    break;
                case Resource.Id.itemBoatEngine:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_boat_engine);
                    break;
                case Resource.Id.itemBleDongleConnection:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_twin_engines);
                    break;
                case Resource.Id.itemGauges:
                    _toolBarTitle.Text = UserSettings.ActiveBoat != null ? UserSettings.ActiveBoat.Name : GetString(Resource.String.navigation_edit_engine);
                    break;
                case Resource.Id.itemBoatDetails:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_details);
                    break;
                case Resource.Id.itemDealer:
                    _toolBarTitle.Text = GetString(Resource.String.dealer);
                    break;
                case Resource.Id.itemLegalInfo:
                    _toolBarTitle.Text = GetString(Resource.String.navigation_legal);
                    break;
                case Resource.Id.fragment_faq:
                    _toolBarTitle.Text = GetString(Resource.String.faq);
                    break;
            }
        }

        #endregion

        #region Fix Keyboard issue
        
        // Dismiss keyboard when any point outside the focused editText is touched.
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Acts only on the first touch of a gesture, and only while an EditText has focus.
            if (ev.Action == MotionEventActions.Down && CurrentFocus is EditText) {
                
                View v = CurrentFocus;
                
                Rect outRect = new Rect();
                v.GetGlobalVisibleRect(outRect);
                
                // For example, with a field visible from (0,100) to (1080,200), a touch at
                // (500,400) falls outside and hides the keyboard, while a touch at (500,150) keeps
                // it.
                if (!outRect.Contains((int) ev.RawX, (int) ev.RawY)) {
                    HideKeyboard(v);
                }
            }
            
            // The touch is always passed on, so the tapped view still gets it after the keyboard
            // is hidden.
            return base.DispatchTouchEvent(ev);
        }
        
        // Dismiss keyboard.
        private void HideKeyboard(View view) {
            // Focus is cleared first so the field no longer shows as being edited, then the soft
            // keyboard is hidden through the field's window token.
            view.ClearFocus();
            
            InputMethodManager imm = (InputMethodManager) GetSystemService(Context.InputMethodService);
            
            imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
        #endregion
        
        #region Sends request every 30 seconds
        
        /// <summary>
        /// Called from OnCreate; returns if a timer already exists, so only one timer is created
        /// per activity.
        /// </summary>
        private void InitializeTimer()
        {
            if (_timer != null)
            {
                return;
            }
            
            // 30000 ms, that is one tick every 30 seconds.
            _timer = new Timer {
                Interval = 30000 
            };
            
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
            _timer.Elapsed += (sender, args) =>
            {
                foreach (var dongle in Singleton<BLECommunication>.Instance.DonglesThatShouldBeConnected)
                {
                    // The flag is true once every 20 ticks: ticks read counts 0 to 19, the 21st
                    // tick sees 20 and passes true, then the count restarts, so later true reads
                    // come every 20 ticks, or 10 minutes.
                    dongle.ManualReadSignals(_timerFiredCounter >= 20);
                }
                
                // Reset before the increment, so the count becomes 1 after a true tick.
                if (_timerFiredCounter >= 20)
                {
                    _timerFiredCounter = 0;
                }

                _timerFiredCounter++;
            };
            
            _timer.Start();
        }
        
        #endregion
        
        /// <summary>
        /// Assigned when the instance is created, so it can already be used in OnCreate.
        /// </summary>
        private readonly ILogger log = DebugLogger.GetLogger(nameof(MainActivity));
    }
}
