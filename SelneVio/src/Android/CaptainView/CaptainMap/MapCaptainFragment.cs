/*
 * Hosts the captain's full map. It embeds an interactive GoogleMapFragment and offers an
 * options-menu item that shows or hides the trail through MapCaptainPresenter. It starts or stops
 * the presenter and child fragments as visibility and lifecycle change. The menu title doubles as
 * the toggle state: ToggleMenu reads it to choose the next action, and _hideTrail keeps the choice
 * across menu rebuilds. StartPresenter also keeps at most one subscription to the static
 * journey-change event, whose handler briefly stops and restarts everything.
 */
using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using SelneVio.Android.MapView;

namespace SelneVio.Android.CaptainView.CaptainMap
{
    public class MapCaptainFragment : Fragment, IView
    {
        private IPresenter _presenter;
        private IMenu _menu;
        /// <summary>
        /// Survives menu recreation; OnCreateOptionsMenu rebuilds the item's title from it.
        /// </summary>
        private bool _hideTrail;
        /// <summary>
        /// Set through EnableToggleTrailButton; while false, menu taps go to the base handler and
        /// the trail stays as it is.
        /// </summary>
        private bool _trailButtonShouldBeEnabled = true;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this flag the fragment's options menu is not shown and OnCreateOptionsMenu
            // is not called.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.main_trip_menu, menu);
            _menu = menu;
            var trailButton = _menu.FindItem(Resource.Id.trailHidden);
            // The title is set to the opposite of _hideTrail's state, and ToggleMenu flips it, so a
            // rebuilt menu ends with the stored trail state and the label of the next action.
            trailButton.SetTitle(_hideTrail ? Resource.String.captain_hide_trail : Resource.String.captain_show_trail);
            ToggleMenu(trailButton);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.captain_map, container, false);
            _presenter = new MapCaptainPresenter(this);
            SetMapFragment();
            return view;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (!_trailButtonShouldBeEnabled)
            {
                return base.OnOptionsItemSelected(item);
            }
            // Returns true for any item while enabled. ToggleMenu ignores ids other than
            // trailHidden, but the tap is still reported as handled.
            ToggleMenu(item);
            return true;
        }

        private void ToggleMenu(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Resource.Id.trailHidden)
            {
                var title = item.TitleFormatted.ToString();
                // Compares the displayed text with the localized show-trail string; any other
                // title, the hide-trail one included, takes the else branch and hides the trail.
                if (title.Equals(GetString(Resource.String.captain_show_trail)))
                {
                    item.SetTitle(Resource.String.captain_hide_trail);
                    _presenter.ToggleTrailVisibility(true);
                    _hideTrail = false;
                }
                else
                {
                    item.SetTitle(Resource.String.captain_show_trail);
                    _presenter.ToggleTrailVisibility(false);
                    _hideTrail = true;
                }
            }
        }

        public void EnableToggleTrailButton(bool enable)
        {
            _trailButtonShouldBeEnabled = enable;
        }

        public override void OnPause()
        {
            base.OnPause();
            StartPresenter(false);
        }

        public override void OnResume()
        {
            base.OnResume();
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
                // The setter does not check IsResumed, so every hint change starts or stops the
                // presenter; _presenter?. covers a call before OnCreateView.
                StartPresenter(value);
            }
        }

        private void StartPresenter(bool start)
        {
            if (start)
            {
                _presenter?.OnStart();
            }
            else
            {
                _presenter?.OnStop();
            }

            // Unsubscribing first on every call means repeated starts never stack handlers, and a
            // stop leaves none behind.
            PopupMessageActivity.ReloadMapFragmentForActiveJourneyHasChanged -= ReloadMapFragmentForActiveJourneyHasChanged;

            if (!IsAdded)
            {
                return;
            }

            // Resubscribes only when attached, so the event never reloads a detached fragment.
            if (start)
            {
                PopupMessageActivity.ReloadMapFragmentForActiveJourneyHasChanged += ReloadMapFragmentForActiveJourneyHasChanged;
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
        
        /// <summary>
        /// Stops, waits 1000 ms and restarts so the presenter and the map child start over after
        /// the active journey changes; skipped while the hint is false.
        /// </summary>
        private async void ReloadMapFragmentForActiveJourneyHasChanged(object sender, System.EventArgs e)
        {
            if (!UserVisibleHint)
            {
                return;
            }
            StartPresenter(false);
            await System.Threading.Tasks.Task.Delay(1000);
            StartPresenter(true);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the menu flag so this destroyed fragment no longer adds menu items.
            HasOptionsMenu = false;
        }

        private void SetMapFragment()
        {
            // Replace puts the map into map_captain_fragment, removing any fragment already there;
            // Commit schedules the transaction.
            var captainMapFragment = GoogleMapFragment.NewInstance(GoogleMapFragment.MapMode.InteractiveWithMarker, null);
            var fragmentTx = ChildFragmentManager.BeginTransaction();
            fragmentTx.Replace(Resource.Id.map_captain_fragment, captainMapFragment);
            fragmentTx.Commit();
        }
    }
}
