/*
 * Builds the captain dashboard screen: it inflates the layout, embeds four child fragments (RPM
 * gauge, fuel bar, map and trip list) and routes taps on its tiles, the map and the trip list to
 * MainActivity navigation. A DashboardCaptainPresenter, created in OnCreateView, sends the status
 * count and gauge redraw requests back through SetStatusView and RedrawEngineSpeedGauge.
 * StartPresenter is the one switch for running state: starting subscribes three static events,
 * starts the presenter and resumes the children, and stopping reverses each step. It is driven
 * from OnResume, OnPause and the UserVisibleHint setter.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using SelneVio.Android.GaugeListTrip;
using SelneVio.Android.GaugeView;
using SelneVio.Android.HorizontalFuelView;
using SelneVio.Android.MapView;
using SelneVio.Shared;

namespace SelneVio.Android.CaptainView.CaptainDashboard
{
    public class DashboardCaptainFragment : Fragment, IView, View.IOnClickListener
    {
        /// <summary>
        /// Created in OnCreateView, so it is null before then; StartPresenter uses ?. because of
        /// that.
        /// </summary>
        private IPresenter _presenter;

        private TextView _statusTextView;

        /// <summary>
        /// Kept so RedrawEngineSpeedGauge can restart the same gauge instance that InitFragments
        /// placed in the layout.
        /// </summary>
        private GaugeViewFragment _rpmGaugeFragment;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.captain_dashboard, container, false);
            _statusTextView = view.FindViewById<TextView>(Resource.Id.captain_status_count);

            _presenter = new DashboardCaptainPresenter(this);
            view.FindViewById<View>(Resource.Id.captain_status).SetOnClickListener(this);
            view.FindViewById<View>(Resource.Id.captain_trip).SetOnClickListener(this);
            view.FindViewById<View>(Resource.Id.captain_settings).SetOnClickListener(this);

            InitFragments();
            return view;
        }

        private void InitFragments()
        {
            _rpmGaugeFragment = GaugeViewFragment.NewInstance(GaugeViewFragment.GaugeSegments.Six, true, GaugeContentType.EngineSpeed);
            SetFragment(Resource.Id.captain_rpm, _rpmGaugeFragment);
            SetFragment(Resource.Id.captain_fuel_bar, FuelBarFragment.NewInstance());
            SetFragment(Resource.Id.captain_map, GoogleMapFragment.NewInstance(GoogleMapFragment.MapMode.CaptainDashboard, null));
            SetFragment(Resource.Id.captain_trip_list, GaugeListTripFragment.NewInstance(true));
        }

        public override void OnResume()
        {
            base.OnResume();
            // A fragment resumed while its hint is false stays stopped until the UserVisibleHint
            // setter turns it on.
            if (UserVisibleHint)
            {
                StartPresenter(true);
            }
        }

        public override bool UserVisibleHint
        {
            get => base.UserVisibleHint;
            set
            {
                base.UserVisibleHint = value;
                // Acts only while resumed, so a hint change before OnResume or after OnPause
                // starts nothing; OnResume picks up a true hint later.
                if (IsResumed)
                {
                    StartPresenter(value);
                }
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stops whatever the hint is; removing a handler that is not subscribed does nothing,
            // so stopping twice is harmless for these events.
            StartPresenter(false);
        }

        private void StartPresenter(bool start)
        {
            if (start)
            {
                // These events are static, so each += must be matched by the -= below, or the
                // event keeps calling into this fragment after it stops.
                PopupMessageActivity.ReloadMapFragmentForActiveJourneyHasChanged += ReloadMapFragmentForActiveJourneyHasChanged;
                GaugeListTripFragment.TripListViewPressedEvent += GaugeListTripFragment_TripListViewPressedEvent;
                GoogleMapFragment.CaptainDashBoardMapViewPressedEvent += GoogleMapFragment_CaptainDashBoardMapViewPressedEvent;
                _presenter?.OnStart();
            }
            else
            {
                PopupMessageActivity.ReloadMapFragmentForActiveJourneyHasChanged -= ReloadMapFragmentForActiveJourneyHasChanged;
                GaugeListTripFragment.TripListViewPressedEvent -= GaugeListTripFragment_TripListViewPressedEvent;
                GoogleMapFragment.CaptainDashBoardMapViewPressedEvent -= GoogleMapFragment_CaptainDashBoardMapViewPressedEvent;
                _presenter?.OnStop();
            }

            // The subscriptions and the presenter are switched even when the fragment is not
            // added; only the pass over children needs an attached ChildFragmentManager.
            if (!IsAdded)
            {
                return;
            }

            foreach (var fragment in ChildFragmentManager.Fragments.OfType<IChildFragment>())
            {
                if (!fragment.IsAddedToActivity())
                {
                    // An unattached child is skipped; the children after it are still resumed or
                    // paused.
                    continue;
                }
                if (start)
                {
                    fragment.OnResumeFromParent();
                }
                else
                {
                    fragment.OnPauseFromParent();
                }
            }
        }

        private void GoogleMapFragment_CaptainDashBoardMapViewPressedEvent(object sender, EventArgs e) { NavigateToView(Resource.Id.navigation_actionbar_captain_map); }

        private void GaugeListTripFragment_TripListViewPressedEvent(object sender, EventArgs e) { NavigateToView(Resource.Id.navigation_actionbar_captain_trip); }

        /// <summary>
        /// Is async void because it is an event handler. It stops, waits 1000 ms and restarts so
        /// the presenter and the child fragments, map included, resubscribe from scratch. It
        /// returns at once when the hint is false.
        /// </summary>
        private async void ReloadMapFragmentForActiveJourneyHasChanged(object sender, System.EventArgs e)
        {
            if (!UserVisibleHint)
            {
                return;
            }
            StartPresenter(false);
            await Task.Delay(1000);
            StartPresenter(true);
        }

        /// <summary>
        /// Replace removes whatever fragment already fills the container, so a repeated
        /// InitFragments swaps in fresh children; Commit schedules the transaction rather than
        /// running it at once.
        /// </summary>
        private void SetFragment(int resourceId, Fragment fragment)
        {
            var fragmentTx = ChildFragmentManager.BeginTransaction();
            fragmentTx.Replace(resourceId, fragment);
            fragmentTx.Commit();
        }

        /// <summary>
        /// Called by the presenter with the fault-code count, plus one when a new dongle software
        /// version is available.
        /// </summary>
        public void SetStatusView(string count) { _statusTextView.Text = count; }

        /// <summary>
        /// Called by the presenter when the starboard fuel level gains or loses a value, so the RPM
        /// gauge is rebuilt for the new state.
        /// </summary>
        public void RedrawEngineSpeedGauge()
        {
            _rpmGaugeFragment.RestartFragment(GaugeContentType.EngineSpeed);
        }

        /// <summary>
        /// Maps each tile's view id to a navigation target; ids not listed are ignored.
        /// </summary>
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.captain_settings:
                    NavigateToView(Resource.Id.navigation_actionbar_captain_my_view);
                    break;
                case Resource.Id.captain_map_touchview:
                    NavigateToView(Resource.Id.navigation_actionbar_captain_map);
                    break;
                case Resource.Id.captain_trip:
                    NavigateToView(Resource.Id.navigation_actionbar_captain_trip);
                    break;
                case Resource.Id.captain_status:
                    NavigateToView(Resource.Id.navigation_actionbar_captain_status);
                    break;
            }
        }

        // note UI thread
        private void NavigateToView(int viewId) { Activity?.RunOnUiThread(() => ((MainActivity)Activity).NavigateToView(viewId, 0)); }
    }
}
