/*
 * Shows one trip-computer value as text, with a title and a unit, for the slot position read from
 * its arguments. On creation it looks up the content type stored for that position, builds a
 * GaugeTextViewTripPresenter and defers SetGaugeType until the first global layout after each
 * OnStart. The presenter then calls back SetUnit, SetGaugeType and SetTextValue. Tapping the gauge
 * opens a popup menu whose choice is saved to UserSettings for the position and sent to the
 * presenter. Presenter start and stop come from the parent through OnResumeFromParent and
 * OnPauseFromParent, and stop also runs on the fragment's own OnPause.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.Constraints;
using Android.Views;
using Android.Widget;
using Serilog;
using SelneVio.Shared;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Android.GaugeTextViewTrip
{
    public class GaugeTextViewTripFragment : global::Android.Support.V4.App.Fragment, IView, ViewTreeObserver.IOnGlobalLayoutListener, IChildFragment
    {
        private ILogger log = DebugLogger.GetLogger(nameof(GaugeTextViewTripFragment));
        
        private IPresenter _presenter;
        private View _view;
        private TextView _valueTextCenter;
        private TextView _valueTextPort;
        private TextView _valueTextStarboard;
        private TextView _unitText;
        private TextView _gaugeTitle;
        private View _twinDivider;
        private ImageView _bg;

        private TripComputerContentType _gaugeType;
        private TripComputerPosition _gaugePosition;


        /// <summary>
        /// Index order must follow the item order in TripComputerTypeMenu, because
        /// OpenGaugeTypePopup uses an index from this list as a menu item position.
        /// </summary>
        private readonly List<TripComputerContentType> _gaugeTypeList = new List<TripComputerContentType>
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

        /// <summary>
        /// The position travels as an int in the arguments bundle, which ReadBundle turns back into
        /// the enum when the view is created.
        /// </summary>
        public static GaugeTextViewTripFragment NewInstance(TripComputerPosition position)
        {
            var args = new Bundle();
            args.PutInt("position", (int) position);
            return new GaugeTextViewTripFragment { Arguments = args };
        }

        /// <summary>
        /// With no bundle, _gaugePosition keeps its default enum value.
        /// </summary>
        private void ReadBundle(Bundle bundle)
        {
            if (bundle != null)
            {
                _gaugePosition = (TripComputerPosition)bundle.GetInt("position");
            }
        }

        /// <summary>
        /// The listener is added on every start and removes itself in OnGlobalLayout, so
        /// SetGaugeType runs once per start, after the layout has been measured.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            _bg.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        public void OnResumeFromParent()
        {
            _presenter.OnStart();
        }

        /// <summary>
        /// Routes through OnPause so a pause from the parent and the fragment's own pause stop the
        /// presenter the same way.
        /// </summary>
        public void OnPauseFromParent()
        {
            OnPause();
        }

        public override void OnPause()
        {
            base.OnPause();
            _presenter.OnStop();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ReadBundle(Arguments);
            // The stored content type must be read after ReadBundle, since it is keyed by the
            // position just read.
            _gaugeType = UserSettings.GetTripComputerContentTypeForTripComputerPosition(_gaugePosition);

            _view = inflater.Inflate(Resource.Layout.TestView, container, false);

            _unitText = _view.FindViewById<TextView>(Resource.Id.gauge_textview_footertext);
            _gaugeTitle = _view.FindViewById<TextView>(Resource.Id.gauge_textview_header);
            _valueTextCenter = _view.FindViewById<TextView>(Resource.Id.gauge_textview_text);

            _valueTextPort = _view.FindViewById<TextView>(Resource.Id.gauge_onlyport_text);
            _valueTextStarboard = _view.FindViewById<TextView>(Resource.Id.gauge_onlystarboard_text);
            _twinDivider = _view.FindViewById<View>(Resource.Id.gauge_twindivider);

            _bg = _view.FindViewById<ImageView>(Resource.Id.gauge_textview_container);

            ConstraintLayout content = _view.FindViewById<ConstraintLayout>(Resource.Id.gauge_textview_content);

            // OnStart, OnGlobalLayout, the menu handler and the parent callbacks all dereference
            // _presenter without a null check, so it is set here, before the view is returned.
            _presenter = new GaugeTextViewTripPresenter(this);
            content.Click += OpenGaugeTypePopup;

            return _view;
        }

        // Triggered after finished inflating layout
        public void OnGlobalLayout()
        {
            _bg.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _presenter.SetGaugeType( _gaugeType );
        }

        private void OpenGaugeTypePopup(object sender, EventArgs e)
        {
            // The cast requires the host activity to be MainActivity; the popup is anchored to the
            // unit text and gets a new click handler each time it is built.
            var popupMenuSelector = new PopupMenu(((MainActivity)Activity).PopupSelectorStylewrapper, _unitText);
            MenuInflater menuInflater = popupMenuSelector.MenuInflater;
            popupMenuSelector.MenuItemClick += GaugeTypeClicked;
            menuInflater.Inflate(Resource.Menu.TripComputerTypeMenu, popupMenuSelector.Menu);

            // A stored type missing from _gaugeTypeList (IndexOf -1) leaves every item enabled.
            var indexOf = _gaugeTypeList.IndexOf(UserSettings.GetTripComputerContentTypeForTripComputerPosition(_gaugePosition));
            // Example: if the stored type is FuelEconomy, IndexOf gives 2 and the third menu item
            // is disabled, so the current choice can't be picked again.
            if (indexOf >= 0)
                popupMenuSelector.Menu.GetItem(indexOf).SetEnabled(false);

            popupMenuSelector.Show();
        }

        private void GaugeTypeClicked( object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            TripComputerContentType type;

            switch (e.Item.ItemId)
            {
                case Resource.Id.gauge_type_menu_fuel_average:
                    type = TripComputerContentType.AverageFuelEconomy;
                    break;
                case Resource.Id.gauge_type_menu_distance:
                    type = TripComputerContentType.DistanceToEmpty;
                    break;
                case Resource.Id.gauge_type_menu_fuel_now:
                    type = TripComputerContentType.FuelEconomy;
                    break;
                case Resource.Id.gauge_type_menu_time:
                    type = TripComputerContentType.TimeToEmpty;
                    break;
                case Resource.Id.gauge_type_menu_trip:
                    type = TripComputerContentType.TripDistance;
                    break;
                case Resource.Id.gauge_type_menu_fuel_used:
                    type = TripComputerContentType.FuelUsed;
                    break;
                case Resource.Id.gauge_type_menu_fuel_rate:
                    type = TripComputerContentType.FuelRate;
                    break;
                case Resource.Id.gauge_type_menu_fuel_average_rate:
                    type = TripComputerContentType.AverageFuelRate;
                    break;
                // An unknown item id falls back to AverageFuelRate.
                default:
                    type = TripComputerContentType.AverageFuelRate;
                    break;
            }

            // Saved before the presenter is told, so the next popup disables the new choice and a
            // recreated fragment starts with it.
            UserSettings.SetTripComputerContentTypeForTripComputerPosition(type, _gaugePosition);
            _presenter.SetGaugeType( type );
        }

        public void SetGaugeType( TripComputerContentType type, EngineInstallation installation )
        {
            // The title starts as average fuel economy, which is what a type outside the switch
            // shows.
            String gaugeName = GetString(Resource.String.gauge_fueleconomy_average);
            
            switch (type)
            {
                case TripComputerContentType.AverageFuelEconomy:
                    gaugeName = GetString(Resource.String.gauge_fueleconomy_average);
                    break;
                case TripComputerContentType.DistanceToEmpty:
                    gaugeName = GetString(Resource.String.gauge_distance_empty);
                    break;
                case TripComputerContentType.FuelEconomy:
                    gaugeName = GetString(Resource.String.gauge_fueleconomy_now);
                    break;
                case TripComputerContentType.TimeToEmpty:
                    gaugeName = GetString(Resource.String.gauge_time_empty);
                    break;
                case TripComputerContentType.TripDistance:
                    gaugeName = GetString(Resource.String.gauge_distance_trip);
                    break;
                case TripComputerContentType.FuelUsed:
                    gaugeName = GetString(Resource.String.gauge_fuel_used);
                    break;
                case TripComputerContentType.FuelRate:
                    gaugeName = GetString(Resource.String.gauge_fuelrate_rate);
                    break;
                case TripComputerContentType.AverageFuelRate:
                    gaugeName = GetString(Resource.String.gauge_fuelrate_average);
                    break;
            }

            // Twin shows separate port and starboard values split by the divider; any other
            // installation shows only the center value. Views are changed through RunOnUiThread so
            // the method can be called off the UI thread.
            if (installation == EngineInstallation.Twin)
            {
                Activity.RunOnUiThread(() =>
                {
                    _valueTextCenter.Visibility = ViewStates.Gone;
                    _valueTextPort.Visibility = ViewStates.Visible;
                    _valueTextStarboard.Visibility = ViewStates.Visible;
                    _twinDivider.Visibility = ViewStates.Visible;
                });
            }
            else
            {

                Activity.RunOnUiThread(() =>
                {
                    _valueTextPort.Visibility = ViewStates.Gone;
                    _valueTextStarboard.Visibility = ViewStates.Gone;
                    _twinDivider.Visibility = ViewStates.Gone;

                    _valueTextCenter.Visibility = ViewStates.Visible;
                });
            }

            Activity.RunOnUiThread(() =>
            {
                _gaugeTitle.Text = gaugeName;
            });
        }

        public void SetTextValue(NeedlePosition engine, String valueText)
        {
            // Returns before touching Activity, which is null once the fragment is detached.
            if ( !IsAddedToActivity() ) return;

            TextView textfield;
            // Port and Starboard go to their own fields; every other position, including Single,
            // writes the center field.
            switch (engine)
            {
                case NeedlePosition.Port:
                    textfield = _valueTextPort;
                    break;
                case NeedlePosition.Starboard:
                    textfield = _valueTextStarboard;
                    break;
                default:
                    textfield = _valueTextCenter;
                    break;
            }

            Activity.RunOnUiThread( () =>
            {
                textfield.Text = valueText;
            }) ;
        }

        /// <summary>
        /// Unlike the other setters this writes the view directly, so it relies on being called on
        /// the UI thread.
        /// </summary>
        public void SetUnit(String unitName)
        {
            _unitText.Text = unitName;
        }

        /// <summary>
        /// The presenter uses this as its guard too; a detached fragment is logged as an error and
        /// reported false.
        /// </summary>
        public bool IsAddedToActivity()
        {
            if (IsAdded) return true;
        
            log.Error(" @InitNeedle        EXCEPTION CAUGHT             *** Fragment not attached to activity ***");
        
            return false;
        }
    }
}
