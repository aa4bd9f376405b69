/*
 * Hosts the trip-computer list, where each row shows one gauge type's icon, value and unit. In
 * interactive mode, tapping a row opens a popup menu for choosing another gauge type for that
 * slot, and the choice goes to the presenter. In static mode, rows are not selectable, and a
 * completed tap raises TripListViewPressedEvent instead. The presenter is created in OnCreateView
 * and calls back through the IView methods, which update the adapter and refresh the list. The
 * parent fragment starts the presenter through OnResumeFromParent, and pausing stops it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using Fragment = Android.Support.V4.App.Fragment;

namespace SelneVio.Android.GaugeListTrip
{
    public class GaugeListTripFragment : Fragment, IView, IChildFragment, ITripListViewTouchInterceptor
    {
        private IPresenter _presenter;
        private TripListView _listView;
        private View view;

        /// <summary>
        /// Bundle key for the static/interactive flag.
        /// </summary>
        private const string IsStatic = "is_static";

        /// <summary>
        /// A type's index in this list is used as a menu item index, so this order is assumed to
        /// match the item order in menu_tripcomputer.
        /// </summary>
        private List<TripComputerContentType> GaugeTypeList = new List<TripComputerContentType>()
        {
            TripComputerContentType.AverageFuelEconomy,
            TripComputerContentType.DistanceToEmpty,
            TripComputerContentType.FuelEconomy,
            TripComputerContentType.TimeToEmpty,
            TripComputerContentType.TripDistance,
            TripComputerContentType.FuelUsed,
            TripComputerContentType.FuelRate,
            TripComputerContentType.AverageFuelRate,
        };

        private TripListAdapter _mAdapter;

        /// <summary>
        /// Static, so subscribers are shared across all instances; it is raised with a null sender.
        /// </summary>
        public static event EventHandler TripListViewPressedEvent;

        /// <summary>
        /// Row tapped most recently, read again when the popup menu reports the chosen type.
        /// </summary>
        private int _lastClickedIndex;

        private bool _isStatic;

        /// <summary>
        /// The flag goes into Arguments, which Android restores when it re-creates the fragment.
        /// </summary>
        public static GaugeListTripFragment NewInstance(bool isStatic)
        {
            var bundle = new Bundle();
            bundle.PutBoolean(IsStatic, isStatic);

            var fragment = new GaugeListTripFragment {Arguments = bundle};
            return fragment;
        }

        private void ReadBundle(Bundle bundle)
        {
            // With no arguments, _isStatic stays false, so the list is interactive.
            if (bundle != null)
            {
                _isStatic = bundle.GetBoolean(IsStatic);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ReadBundle(Arguments);

            view = inflater.Inflate(Resource.Layout.fragment_gaugelisttrip, container, false);

            _listView = view.FindViewById<TripListView>(Resource.Id.listTrip);

            _mAdapter = new TripListAdapter(Activity);
            _listView.Adapter = _mAdapter;

            // Interactive lists turn interception off and open the type menu on click; static
            // lists report completed taps to this fragment through ListViewTouched.
            if (!_isStatic)
            {
                _listView.InterceptTouch(null, false);
                _listView.ItemClick += _listView_ItemClick;
            }
            else
            {
                _listView.InterceptTouch(this, true);
            }

            // The presenter constructor calls AddTripItemList straight away, so the adapter must
            // be set before this line.
            _presenter = new GaugeListTripPresenter(this);
            

            return view;
        }

        public void OnResumeFromParent()
        {
            // Presenter subscriptions start only here, not in OnCreateView.
            _presenter.OnStart();
        }

        public void OnPauseFromParent()
        {
            OnPause();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Null-conditional because a pause can come before OnCreateView has created the
            // presenter.
            _presenter?.OnStop();
        }

        private void _listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            _lastClickedIndex = e.Position;

            var activity = Activity as MainActivity;
            // Assumes the host activity is MainActivity and uses its popup style wrapper.
            var menu = new PopupMenu(activity.PopupSelectorStylewrapper, e.View);
            var inflater = menu.MenuInflater;

            // A new menu and handler are created for every tap.
            menu.MenuItemClick += GaugeTypeClicked;

            inflater.Inflate(Resource.Menu.menu_tripcomputer, menu.Menu);

            // A stored type missing from GaugeTypeList (IndexOf -1) leaves every item enabled.
            int pos = GaugeTypeList.IndexOf(UserSettings.GetCompactTripComputerContentTypeForPosition(_lastClickedIndex));

            // Greys out the slot's current type so that it cannot be chosen again.
            if (pos >= 0)
                menu.Menu.GetItem(pos).SetEnabled(false);

            menu.Show();
        }

        private void GaugeTypeClicked(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            TripComputerContentType type;

            switch (e.Item.ItemId)
            {
                case Resource.Id.menu_averagefuel:
                    type = TripComputerContentType.AverageFuelEconomy;
                    break;
                case Resource.Id.distanceRemaining:
                    type = TripComputerContentType.DistanceToEmpty;
                    break;
                case Resource.Id.menu_fuel:
                    type = TripComputerContentType.FuelEconomy;
                    break;
                case Resource.Id.menu_timeremaining:
                    type = TripComputerContentType.TimeToEmpty;
                    break;
                case Resource.Id.menu_trip:
                    type = TripComputerContentType.TripDistance;
                    break;
                case Resource.Id.menu_fuelused:
                    type = TripComputerContentType.FuelUsed;
                    break;
                case Resource.Id.menu_fuelrate:
                    type = TripComputerContentType.FuelRate;
                    break;
                case Resource.Id.menu_averagefuelrate:
                    type = TripComputerContentType.AverageFuelRate;
                    break;
                // An unrecognised menu id falls back to AverageFuelRate.
                default:
                    type = TripComputerContentType.AverageFuelRate;
                    break;
            }

            // The presenter persists the choice and then updates this row's type, unit and value.
            _presenter.SetGaugeType(_lastClickedIndex, type);
        }

        public void SetUnit(int listIndex, string unitName)
        {
            // These view callbacks can be reached from signal-update events, so adapter changes
            // are marshalled onto the UI thread.
            Activity.RunOnUiThread(() =>
            {
                _mAdapter.UpdateUnit(listIndex, unitName);
                _mAdapter.NotifyDataSetChanged();
            });
        }

        public void AddTripItemList(List<TripItem> itemList)
        {
            // Called from the presenter constructor during OnCreateView, already on the UI thread,
            // so no marshalling is done here.
            foreach (var item in itemList)
            {
                _mAdapter.Add(item);
            }

            _mAdapter.NotifyDataSetChanged();
        }

        public void SetTextValue(int listPosition, string value)
        {
            Activity.RunOnUiThread(() =>
            {
                _mAdapter.UpdateValue(listPosition, value);
                _mAdapter.NotifyDataSetChanged();
            });
        }

        public void SetGaugeType(int listPosition, TripComputerContentType type)
        {
            Activity.RunOnUiThread(() =>
            {
                _mAdapter.UpdateType(listPosition, type);
                _mAdapter.NotifyDataSetChanged();
            });
        }

        public bool IsAddedToActivity()
        {
            return IsAdded;
        }

        public void ListViewTouched()
        {
            // Called by TripListView when a static-mode tap completes, and forwarded to the static
            // event.
            TripListViewPressedEvent?.Invoke(null, EventArgs.Empty);
        }
    }
}
