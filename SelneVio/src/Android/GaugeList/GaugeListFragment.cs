/*
 * Shows a vertical list of compact gauges in a RecyclerView; its adapter and GaugeListPresenter
 * are created together in OnCreateView. Tapping a gauge opens a popup menu of gauge types, and the
 * chosen type goes to the presenter for that list position. The presenter reports changes back
 * through the AdapterNotify methods, which move the work to the UI thread. As an IChildFragment it
 * is started by its parent through OnResumeFromParent; both the parent's pause call and its own
 * OnPause stop the presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.Support.V7.Widget.PopupMenu;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Support.V7.Widget;
using SelneVio.Shared.Settings;
using SelneVio.Shared;

namespace SelneVio.Android.GaugeList
{
    public class GaugeListFragment : Fragment, IView, IChildFragment
    {
        private IPresenter _presenter;

        private View view;

        private RecyclerView.Adapter _adapter;

        /// <summary>
        /// Holds all enum values in declaration order. ShowPopupMenu uses a type's position here as
        /// a menu item index, so the available_gauge_types menu must list its items in the same
        /// order.
        /// </summary>
        private List<GaugeContentType> GaugeTypeList = Enum.GetValues(typeof(GaugeContentType)).Cast<GaugeContentType>().ToList();

        /// <summary>
        /// Set by ShowPopupMenu and read by GaugeTypeClicked, so it names the list position the
        /// open popup belongs to.
        /// </summary>
        private int _lastClickedIndex;

        private const string IS_STATIC = "is_static";

        private bool _isStatic;

        /// <summary>
        /// Stores the flag in Arguments so it is restored with the fragment; readBundle reads it
        /// back in OnCreateView.
        /// </summary>
        public static GaugeListFragment NewInstance(bool isStatic)
        {
            var args = new Bundle();
            args.PutBoolean(IS_STATIC, isStatic);
            var fragment = new GaugeListFragment();
            fragment.Arguments = args;
            return fragment;
        }

        private void readBundle(Bundle bundle)
        {
            if (bundle != null)
            {
                _isStatic = bundle.GetBoolean(IS_STATIC);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            readBundle(Arguments);

            // establish layout for gauge List Dashboard Fragment
            view = inflater.Inflate(Resource.Layout.gauge_list_dashboard, container, false);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            var layoutManager = new LinearLayoutManager(Activity);
            ((SimpleItemAnimator)recyclerView.GetItemAnimator()).SupportsChangeAnimations = false;
            recyclerView.SetLayoutManager(layoutManager);

            _presenter = new GaugeListPresenter(this);

            // inflate recycler view
            _adapter = new GaugeListRecyclerAdapter(this, _presenter);
            recyclerView.SetAdapter(_adapter);
            _adapter.NotifyDataSetChanged();
            return view;
        }

        public void ShowPopupMenu(int index, View view)
        {
            _lastClickedIndex = index;

            // A new PopupMenu is built on each tap, so the MenuItemClick handler attached below
            // belongs only to this popup.
            var popup = new PopupMenu(((MainActivity)Activity).PopupSelectorStylewrapper, view);

            var inflater = popup.MenuInflater;
            popup.MenuItemClick += GaugeTypeClicked;
            inflater.Inflate(Resource.Menu.available_gauge_types, popup.Menu);
            // Example: if position 2 shows the enum's fourth value, selectedIndex is 3 and the
            // fourth menu item is disabled; a type not in the list gives -1 and nothing is
            // disabled.
            var selectedIndex = GaugeTypeList.IndexOf(UserSettings.GetCompactGaugeContentTypeForPosition(_lastClickedIndex));
            if (selectedIndex >= 0)
                popup.Menu.GetItem(selectedIndex).SetEnabled(false);

            popup.Show();
        }

        /// <summary>
        /// Starts the presenter on the parent's request; the fragment's own resume does not start
        /// it.
        /// </summary>
        public void OnResumeFromParent() { _presenter.OnStart(); }

        /// <summary>
        /// Goes through OnPause so base.OnPause also runs and the presenter stops the same way as
        /// on a real pause.
        /// </summary>
        public void OnPauseFromParent() { OnPause(); }

        public override void OnPause()
        {
            base.OnPause();
            _presenter?.OnStop();
        }

        private void GaugeTypeClicked(object sender, MenuItemClickEventArgs e)
        {
            var gaugeType = GaugeContentType.EngineSpeed;

            // Unknown ids fall back to EngineSpeed, the same value the variable starts with.
            switch (e.Item.ItemId)
            {
                case Resource.Id.gauge_type_rpm:
                    gaugeType = GaugeContentType.EngineSpeed;
                    break;
                case Resource.Id.gauge_type_fuel:
                    gaugeType = GaugeContentType.Fuel;
                    break;
                case Resource.Id.gauge_type_oilpress:
                    gaugeType = GaugeContentType.OilPressure;
                    break;
                case Resource.Id.gauge_type_cooltemp:
                    gaugeType = GaugeContentType.CoolantTemperature;
                    break;
                case Resource.Id.gauge_type_powertrim:
                    gaugeType = GaugeContentType.PowerTrim;
                    break;
                case Resource.Id.gauge_type_powertrimrel:
                    gaugeType = GaugeContentType.PowerTrimRelative;
                    break;
                case Resource.Id.gauge_type_volt:
                    gaugeType = GaugeContentType.Voltage;
                    break;
                case Resource.Id.gauge_type_depth:
                    gaugeType = GaugeContentType.Depth;
                    break;
                case Resource.Id.gauge_type_speed:
                    gaugeType = GaugeContentType.Speed;
                    break;
                case Resource.Id.gauge_type_rudder:
                    gaugeType = GaugeContentType.RudderAngle;
                    break;
                default:
                    gaugeType = GaugeContentType.EngineSpeed;
                    break;


            }
            // Applies the choice to the position saved when the popup opened.
            _presenter.SetGaugeType(_lastClickedIndex, gaugeType);
        }

        // notify UI thread
        public void AdapterNotifyDataSetChanged() { Activity?.RunOnUiThread(() => { _adapter.NotifyDataSetChanged(); }); }
        /// <summary>
        /// Each notify is posted to the UI thread and dropped when the fragment has no Activity.
        /// </summary>
        public void AdapterNotifyItemRemoved(int position) { Activity?.RunOnUiThread(() => { _adapter.NotifyItemRemoved(position); }); }
        public void AdapterNotifyItemChanged(int position) { Activity?.RunOnUiThread(() => { _adapter.NotifyItemChanged(position); }); }

        /// <summary>
        /// Lets a parent skip this child while it is not attached.
        /// </summary>
        public bool IsAddedToActivity() { return IsAdded; }
    }
}
