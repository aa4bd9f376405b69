/*
 * Shows the home dashboard: engine hours, fuel levels, the active boat image and, on tablets, the
 * latest journey with a static map. OnCreateView inflates the layout, looks up a different set of
 * widgets for tablet and phone, and creates the presenter, which then pushes values back through
 * the IView setters. The presenter starts from OnResume or from the UserVisibleHint setter. It
 * stops from OnPause or when the hint turns false. The same start or stop is passed on to attached
 * child fragments such as the map. Most setters post their work through Activity.RunOnUiThread, so
 * they do nothing once the fragment has no activity.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Signature;
using Serilog;
using System;
using System.Linq;
using SelneVio.Android.MapView;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;
using Fragment = Android.Support.V4.App.Fragment;

namespace SelneVio.Android.HomeView.HomeDashboard {
    public class DashboardHomeFragment : Fragment, IView {
        /// <summary>
        /// Created at the end of OnCreateView and null before that, which is why StartPresenter
        /// reaches it through the null-conditional operator.
        /// </summary>
        private IPresenter _presenter;

        private ImageView _userImage;

        private Button _allJourneys;

        /// <summary>
        /// Phone-only rows, looked up only in the phone branch and null on tablets.
        /// </summary>
        private LinearLayout _singleSetupEngineHours, _singleSetupEngineFuel,
            _twinSetupEngineHours, _twinSetupEngineFuel;

        /// <summary>
        /// Looked up on both device types, but only shown or hidden in the tablet branches of the
        /// setters.
        /// </summary>
        private RelativeLayout _multipleEngineFuel, _multipleEngineHours;

        /// <summary>
        /// The single-engine texts, _journeyName and _journeyDate are looked up only on tablets and
        /// stay null on phones; the port and starboard texts are looked up on both.
        /// </summary>
        private TextView _singleEngineHours, _singleEngineFuelLevel, _portEngineFuelLevel, _portEngineHours,
            _starboardEngineFuelLevel, _starboardEngineHours, _journeyName, _journeyDate;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState) {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.fragment_dashboard_home, container, false);

            _userImage = (ImageView)view.FindViewById(Resource.Id.userImage);

            _portEngineFuelLevel = (TextView)view.FindViewById(Resource.Id.portEngineFuelLevel);
            _portEngineHours = (TextView)view.FindViewById(Resource.Id.portEngineHours);
            _starboardEngineFuelLevel = (TextView)view.FindViewById(Resource.Id.starboardEngineFuelLevel);
            _starboardEngineHours = (TextView)view.FindViewById(Resource.Id.starboardEngineHours);

            _multipleEngineFuel = view.FindViewById<RelativeLayout>(Resource.Id.multipleEngineFuel);
            _multipleEngineHours = view.FindViewById<RelativeLayout>(Resource.Id.multipleEngineHours);

            // Each branch looks up only its own set of widgets, and the fields of the other branch
            // stay null. Every setter below therefore branches on App.IsTablet in the same way
            // before touching them.
            if (App.IsTablet) {
                _singleEngineFuelLevel = (TextView)view.FindViewById(Resource.Id.singleEngineFuelLevel);
                _singleEngineHours = (TextView)view.FindViewById(Resource.Id.singleEngineHours);
                _allJourneys = (Button)view.FindViewById(Resource.Id.allJourneys);

                // Casts the host to MainActivity; the button switches the app to the journey
                // screen.
                _allJourneys.Click += (sender, e) => {
                    ((MainActivity)Activity).NavigateToView(Resource.Id.navigation_actionbar_journey);
                };

                _journeyName = view.FindViewById<TextView>(Resource.Id.journeyName);
                _journeyDate = view.FindViewById<TextView>(Resource.Id.journeyDate);

                // Only the tablet layout gets the static map, added as a child fragment so that
                // StartPresenter walks it with the other children.
                SetMapFragment();
            }
            else {
                _singleSetupEngineHours = view.FindViewById<LinearLayout>(Resource.Id.singleSetupEngineHours);
                _singleSetupEngineFuel = view.FindViewById<LinearLayout>(Resource.Id.singleSetupEngineFuel);

                _twinSetupEngineHours = view.FindViewById<LinearLayout>(Resource.Id.twinSetupEngineHours);
                _twinSetupEngineFuel = view.FindViewById<LinearLayout>(Resource.Id.twinSetupEngineFuel);

                var boatName = view.FindViewById<TextView>(Resource.Id.boatName);
                // Read once at creation; when no boat is active, the null-conditional operator
                // leaves the text null.
                boatName.Text = UserSettings.ActiveBoat?.Name;
            }

            // Created last, after every field the presenter may write to has been assigned.
            _presenter = new DashboardHomePresenter(this);

            return view;
        }

        /// <summary>
        /// Replace swaps out whatever occupies the mapFragment container. Commit is asynchronous,
        /// so the child may not be in ChildFragmentManager right after this call.
        /// </summary>
        private void SetMapFragment() {
            var googleMapFragment = GoogleMapFragment.NewInstance(GoogleMapFragment.MapMode.Static);
            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.mapFragment, googleMapFragment);
            transaction.Commit();
        }

        public override void OnResume() {
            base.OnResume();
            // OnResume also runs for pages that are not visible, for example in a pager, so only
            // the visible one starts its presenter.
            if (UserVisibleHint) {
                StartPresenter(true);
            }
        }

        /// <summary>
        /// The host can set this before OnCreateView. In that case the presenter is still null, and
        /// only the IsAdded check in StartPresenter guards the children.
        /// </summary>
        public override bool UserVisibleHint {
            get => base.UserVisibleHint;
            set {
                base.UserVisibleHint = value;
                StartPresenter(value);
            }
        }

        /// <summary>
        /// Stops regardless of visibility; stopping an already stopped presenter only removes its
        /// handlers again.
        /// </summary>
        public override void OnPause() {
            base.OnPause();
            StartPresenter(false);
        }

        /// <summary>
        /// The presenter is started or stopped before the IsAdded check, so it runs even while the
        /// fragment is detached. Only the loop over children needs the fragment added, because it
        /// uses ChildFragmentManager.
        /// </summary>
        private void StartPresenter(bool start) {
            if (start) {
                _presenter?.OnStart();
            }
            else {
                _presenter?.OnStop();
            }
            if (!IsAdded)
                return;

            foreach (var childFragment in ChildFragmentManager.Fragments.OfType<IChildFragment>()) {
                // A child that is not attached is skipped; the children after it are still reached.
                if (!childFragment.IsAddedToActivity()) continue;
                if (start)
                    childFragment.OnResumeFromParent();
                else
                    childFragment.OnPauseFromParent();
            }
        }

        /// <summary>
        /// Skipping the memory cache and disabling the disk cache makes Glide load the image again
        /// on each call. The signature key from the current millisecond (0 to 999) also changes the
        /// request key between most calls, so a replaced image at the same URI is shown.
        /// </summary>
        public void SetActiveBoatImage(string imgUri) {
            var options = new RequestOptions()
                .Apply(RequestOptions.CenterCropTransform())
                .Apply(RequestOptions.SkipMemoryCacheOf(true))
                .Apply(RequestOptions.DiskCacheStrategyOf(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.None))
                .Apply(RequestOptions.SignatureOf(new ObjectKey(DateTime.Now.Millisecond)));

            // A null URI shows the bundled default boat image instead.
            if (imgUri != null) {
                Glide.With(this)
                    .Load(imgUri)
                    .Apply(options)
                    .Into(_userImage);
            }
            else {
                Glide.With(this)
                    .Load(Resource.Drawable.defaultBoatImage)
                    .Apply(options)
                    .Into(_userImage);
            }
        }

        /// <summary>
        /// Switches between the single layout and the twin layout the fragment starts with.
        /// </summary>
        public void SetSingleFuelTank(bool isSingleFuelTank) {
            // On tablets, Gone removes the hidden block from the layout. On phones, the single
            // setup hides the twin row with Invisible, so it keeps its space, while the twin setup
            // makes the single row Gone.
            Activity?.RunOnUiThread(() => {
                if (isSingleFuelTank) {
                    if (App.IsTablet) {
                        _multipleEngineFuel.Visibility = ViewStates.Gone;
                        _singleEngineFuelLevel.Visibility = ViewStates.Visible;
                    }
                    else {
                        _singleSetupEngineFuel.Visibility = ViewStates.Visible;
                        _twinSetupEngineFuel.Visibility = ViewStates.Invisible;
                        _portEngineFuelLevel.Visibility = ViewStates.Invisible;
                    }
                }
                else if (App.IsTablet) {
                    _multipleEngineFuel.Visibility = ViewStates.Visible;
                    _singleEngineFuelLevel.Visibility = ViewStates.Gone;
                }
                else {
                    _singleSetupEngineFuel.Visibility = ViewStates.Gone;
                    _twinSetupEngineFuel.Visibility = ViewStates.Visible;
                    _portEngineFuelLevel.Visibility = ViewStates.Visible;
                }
            });
        }

        /// <summary>
        /// Same scheme as SetSingleFuelTank, applied to the engine hours rows.
        /// </summary>
        public void SetSingleEngineHours(bool isSingleEngine) {
            Activity?.RunOnUiThread(() => {
                if (isSingleEngine) {
                    if (App.IsTablet) {
                        _multipleEngineHours.Visibility = ViewStates.Gone;
                        _singleEngineHours.Visibility = ViewStates.Visible;
                    }
                    else {
                        _singleSetupEngineHours.Visibility = ViewStates.Visible;
                        _twinSetupEngineHours.Visibility = ViewStates.Invisible;
                        _portEngineHours.Visibility = ViewStates.Invisible;
                    }
                }
                else if (App.IsTablet) {
                    _multipleEngineHours.Visibility = ViewStates.Visible;
                    _singleEngineHours.Visibility = ViewStates.Gone;
                }
                else {
                    _singleSetupEngineHours.Visibility = ViewStates.Gone;
                    _twinSetupEngineHours.Visibility = ViewStates.Visible;
                    _portEngineHours.Visibility = ViewStates.Visible;
                }
            });
        }

        /// <summary>
        /// Single goes to _singleEngineHours on tablets but to the starboard text on phones, which
        /// has no separate single text here. The presenter sends Single whenever one side is
        /// missing.
        /// </summary>
        public void SetEngineHours(string engineHours, EnginePosition enginePosition) {
            Activity?.RunOnUiThread(() => {
                switch (enginePosition) {
                    case EnginePosition.Single:
                        if (App.IsTablet) {
                            _singleEngineHours.Text = engineHours;
                        }
                        else {
                            _starboardEngineHours.Text = engineHours;
                        }
                        break;

                    case EnginePosition.Port:
                        _portEngineHours.Text = engineHours;
                        break;

                    case EnginePosition.Starboard:
                        _starboardEngineHours.Text = engineHours;
                        break;
                }
            });
        }

        /// <summary>
        /// Same routing as SetEngineHours: on phones, a single tank value lands in the starboard
        /// fuel text.
        /// </summary>
        public void SetFuelLevel(string fuelLevel, EnginePosition enginePosition) {
            Activity?.RunOnUiThread(() => {
                switch (enginePosition) {
                    case EnginePosition.Single:
                        if (App.IsTablet) {
                            _singleEngineFuelLevel.Text = fuelLevel;
                        }
                        else {
                            _starboardEngineFuelLevel.Text = fuelLevel;
                        }
                        break;

                    case EnginePosition.Port:
                        _portEngineFuelLevel.Text = fuelLevel;
                        break;

                    case EnginePosition.Starboard:
                        _starboardEngineFuelLevel.Text = fuelLevel;
                        break;
                }
            });
        }

        /// <summary>
        /// Tablet only, since _journeyName is null on phones; the presenter reaches this only
        /// through its tablet-only journey path.
        /// </summary>
        public void SetJourneyName(string name) {
            Activity?.RunOnUiThread(() => {
                _journeyName.Text = name;
            });
        }

        /// <summary>
        /// Checks attachment first because GetString needs the fragment attached. Today and
        /// Yesterday come from string resources and ignore date, while DateTime shows date as
        /// passed, including null.
        /// </summary>
        public void SetJourneyDate(DateType dateType, string date) {
            if (!IsAddedToActivity()) {
                return;
            }
            var journeyDateText = string.Empty;
            switch (dateType) {
                case DateType.Today:
                    journeyDateText = GetString(Resource.String.dashboardDownloadToday);
                    break;
                case DateType.Yesterday:
                    journeyDateText = GetString(Resource.String.dashboardDownloadYesterday);
                    break;
                case DateType.DateTime:
                    journeyDateText = date;
                    break;
                default:
                    // Any value outside the three cases throws.
                    throw new ArgumentOutOfRangeException(nameof(dateType), dateType, null);
            }

            Activity?.RunOnUiThread(() => {
                _journeyDate.Text = journeyDateText;
            });
        }

        /// <summary>
        /// Returns IsAdded and logs an error when it is false. The presenter uses this as a guard
        /// before and after its awaited journey query.
        /// </summary>
        public bool IsAddedToActivity() {
            if (IsAdded) {
                return true;
            }
            else {
                log.Error(" @InitNeedle        EXCEPTION CAUGHT             *** Fragment not attached to activity ***");
                return false;
            }
        }

        /// <summary>
        /// The field initialiser runs at construction, so the logger exists before any lifecycle
        /// callback.
        /// </summary>
        ILogger log = DebugLogger.GetLogger(nameof(DashboardHomeFragment));
    }
}
