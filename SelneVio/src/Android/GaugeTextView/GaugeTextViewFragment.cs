/*
 * Shows one text gauge for a screen position. The position arrives in the argument bundle and the
 * content type is read from user settings. A GaugeTextViewPresenter drives the values and calls
 * back into SetGaugeType and SetTextValue. Tapping the background opens a popup that stores a new
 * type and passes it to the presenter. After the first layout pass, icon and text sizes are scaled
 * from the background width and the presenter is given the type. The parent fragment starts the
 * presenter's subscriptions through OnResumeFromParent and stops them through OnPause.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Support.V4.App;
using Android.Widget;

using SelneVio.Shared.Diagnostics;
using SelneVio.Shared;
using Serilog;
using SelneVio.Shared.Settings;
using SelneVio.Platform.Helpers;

namespace SelneVio.Android.GaugeTextView
{
    /// <summary>
    /// Acts as the presenter's IView and listens once per start for global layout so it can size
    /// its children.
    /// </summary>
    public class GaugeTextViewFragment : global::Android.Support.V4.App.Fragment, IView, ViewTreeObserver.IOnGlobalLayoutListener, IChildFragment
    {
        ILogger log = DebugLogger.GetLogger(typeof(GaugeTextViewFragment).Name);

        IPresenter _presenter;
        global::Android.Views.View _view;
        ImageView _bg;
        ImageView _gaugeIcon;
        TextView _valueTextCenter;
        TextView _valueTextPort;
        TextView _valueTextStarboard;
        TextView _unitText;
        global::Android.Views.View _twinDivider;
        GaugePosition _gaugePosition;
        GaugeContentType _gaugeType;

        int _bgHeight;
        int _bgWidht;

        /// <summary>
        /// A type's index in this list is used as the popup menu item position, so the order must
        /// match the items in menu_gauge_type_popup.
        /// </summary>
        readonly List<GaugeContentType> _gaugeTypeList = new List<GaugeContentType>() { GaugeContentType.Depth, GaugeContentType.PowerTrim, GaugeContentType.PowerTrimRelative, GaugeContentType.Voltage };

        /// <summary>
        /// The position is stored in Arguments under "position" rather than in a field, and
        /// ReadBundle reads it back in OnCreateView.
        /// </summary>
        public static GaugeTextViewFragment NewInstance(GaugePosition position)
        {
            var bundle = new Bundle();
            bundle.PutInt("position", (int)position);
            var fragment = new GaugeTextViewFragment() { Arguments = bundle };
            return fragment;
        }

        void ReadBundle(Bundle bundle)
        {
            // With null Arguments, _gaugePosition keeps its default enum value (0).
            if (bundle != null)
            {
                _gaugePosition = (GaugePosition)bundle.GetInt("position");
            }
        }

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            ReadBundle(Arguments);
            // The type is read from settings on every view creation, so a type chosen in the popup
            // survives view recreation.
            _gaugeType = UserSettings.GetGaugeContentTypeForGaugePosition(_gaugePosition);
            _view = inflater.Inflate(Resource.Layout.frag_gauge_text, container, false);
            _gaugeIcon = _view.FindViewById<ImageView>(Resource.Id.icon);
            _unitText = _view.FindViewById<TextView>(Resource.Id.gauge_unit_text);
            _valueTextCenter = _view.FindViewById<TextView>(Resource.Id.gauge_value_text);
            _valueTextPort = _view.FindViewById<TextView>(Resource.Id.gauge_value_text_port);
            _valueTextStarboard = _view.FindViewById<TextView>(Resource.Id.gauge_value_text_starboard);
            _twinDivider = _view.FindViewById<global::Android.Views.View>(Resource.Id.twin_div);

            _bg = _view.FindViewById<ImageView>(Resource.Id.gauge_background);
            // The presenter is built on each view creation but does not subscribe to anything
            // until OnResumeFromParent calls its OnStart.
            _presenter = new GaugeTextViewPresenter(this);
            _bg.Click += OpenGaugeTypePopup;
            return _view;
        }

        void OpenGaugeTypePopup(object sender, EventArgs e)
        {
            // This assumes the hosting activity is a MainActivity, and the popup is anchored to
            // the gauge icon.
            PopupMenu dropDownMenu = new PopupMenu(((MainActivity)Activity).PopupSelectorStylewrapper, _gaugeIcon);
            MenuInflater menuInflater = dropDownMenu.MenuInflater;
            dropDownMenu.MenuItemClick += GaugeTypeClicked;
            menuInflater.Inflate(Resource.Menu.menu_gauge_type_popup, dropDownMenu.Menu);

            // Disable the displayed type from being selected
            var index = _gaugeTypeList.IndexOf(UserSettings.GetGaugeContentTypeForGaugePosition(_gaugePosition));
            // A stored type not in _gaugeTypeList (IndexOf -1) leaves every item enabled.
            if (index >= 0)
                dropDownMenu.Menu.GetItem(index).SetEnabled(false);

            dropDownMenu.Show();
        }

        /// <summary>
        /// Maps a menu item id to a content type, and any unknown id falls back to Voltage. The
        /// type is saved before the presenter is told, so the next popup disables the new type.
        /// </summary>
        void GaugeTypeClicked(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            GaugeContentType type;
            switch (e.Item.ItemId)
            {
                case Resource.Id.action_gauge_type_depth:
                    type = GaugeContentType.Depth;
                    break;
                case Resource.Id.action_gauge_type_engine_angle:
                    type = GaugeContentType.PowerTrim;
                    break;
                case Resource.Id.action_gauge_type_trim_angle:
                    type = GaugeContentType.PowerTrimRelative;
                    break;
                case Resource.Id.action_gauge_type_batery:
                    type = GaugeContentType.Voltage;
                    break;
                default:
                    type = GaugeContentType.Voltage;
                    break;
            }
            UserSettings.SetGaugeContentTypeForGaugePosition(type, _gaugePosition);
            _gaugeType = type;
            _presenter.SetGaugeType(type);
        }
        public override void OnStart()
        {
            base.OnStart();
            // OnGlobalLayout removes this listener at once, so the sizing runs once for each
            // OnStart.
            _bg.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }
        /// <summary>
        /// The presenter's subscriptions follow the parent's resume, not this fragment's own
        /// OnResume.
        /// </summary>
        public void OnResumeFromParent()
        {
            _presenter.OnStart();
        }
        public void OnPauseFromParent()
        {
            // This runs this fragment's OnPause, and with it base.OnPause and the presenter's
            // OnStop.
            OnPause();
        }

        public override void OnPause()
        {
            base.OnPause();
            _presenter.OnStop();
        }
        public void OnGlobalLayout()
        {
            // The listener is removed before the attach check, so a detached fragment is not sized
            // later either.
            _bg.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);

            if (!IsAddedToActivity()) return;

            _bgHeight = _bg.Height;
            _bgWidht = _bg.Width;

            // Text sizes come from the width in dp, rounded. For example, a width of 1080 px at
            // density 3 gives 360 dp, so the center text is 30, port and starboard are 27, and the
            // unit is 18. TextSize is in scaled pixels.
            var dpWidth = _bgWidht / Resources.DisplayMetrics.Density;
            var actualDpWidth = (int)(Math.Round((double)dpWidth));

            // The icon is sized from the raw pixel width, so 1080 px gives a 180 px square icon.
            int iconDiameter = _bgWidht / 6;
            int centerTextSize = actualDpWidth / 12;
            int portStarTextSize = actualDpWidth / 13;
            int unitTextSize = actualDpWidth / 19;

            _gaugeIcon.LayoutParameters.Height = iconDiameter;
            _gaugeIcon.LayoutParameters.Width = iconDiameter;
            _valueTextCenter.TextSize = centerTextSize;
            _unitText.TextSize = unitTextSize;
            _valueTextPort.TextSize = portStarTextSize;
            _valueTextStarboard.TextSize = portStarTextSize;
            // The presenter gets the type only after sizing, which is when it first picks signals
            // and shows values.
            _presenter.SetGaugeType(_gaugeType);
        }
        /// <summary>
        /// Picks the icon and label for the type, and an unlisted type keeps the engine drawable
        /// and label. Any installation other than Twin shows only the center value.
        /// </summary>
        public void SetGaugeType(GaugeContentType type, EngineInstallation installation)
        {
            int resId = Resource.Drawable.engine;
            string gaugeName = GetString(Resource.String.gaugetype_engine);
            switch (type)
            {
                case GaugeContentType.Voltage:
                    resId = Resource.Drawable.battery2;
                    gaugeName = GetString(Resource.String.gaugetype_voltage);
                    break;
                case GaugeContentType.Depth:
                    resId = Resource.Drawable.depth;
                    gaugeName = GetString(Resource.String.gaugetype_depth);
                    break;
                case GaugeContentType.PowerTrim:
                    resId = Resource.Drawable.gauge;
                    gaugeName = GetString(Resource.String.gaugetype_engineangle);
                    break;
                case GaugeContentType.PowerTrimRelative:
                    resId = Resource.Drawable.gauge;
                    gaugeName = GetString(Resource.String.gaugetype_trimangle);
                    break;
            }
 
            // Although default is written first, a Twin value still matches its own case.
            switch (installation)
            {
                default:
                    Activity.RunOnUiThread(() =>
                    {
                        _valueTextPort.Visibility = ViewStates.Gone;
                        _valueTextStarboard.Visibility = ViewStates.Gone;
                        _twinDivider.Visibility = ViewStates.Gone;
                        _valueTextCenter.Visibility = ViewStates.Visible;
                    });
                    break;
                case EngineInstallation.Twin:
                    Activity.RunOnUiThread(() =>
                    {
                        _valueTextCenter.Visibility = ViewStates.Gone;
                        _valueTextPort.Visibility = ViewStates.Visible;
                        _valueTextStarboard.Visibility = ViewStates.Visible;
                        _twinDivider.Visibility = ViewStates.Visible;
                    });
                    break;
            }

            // All view changes are posted with RunOnUiThread so the presenter can call this from
            // its signal event handler.
            Activity.RunOnUiThread(() =>
            {
                _gaugeIcon.SetImageResource(resId);
                _gaugeIcon.Visibility = ViewStates.Visible;
                // The unit text view shows the gauge name, which replaces whatever SetUnit last
                // wrote.
                _unitText.Text = gaugeName;
            });

        }

        /// <summary>
        /// Picks the field by needle position, and any unlisted position writes to the center
        /// field.
        /// </summary>
        public void SetTextValue(NeedlePosition engine, string valueText) {
            TextView textfield;
            switch (engine)
            {
                case NeedlePosition.Single:
                    textfield = _valueTextCenter;
                    break;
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
            // The lambda captures the chosen field and text, so a later call does not change what
            // this call posts.
            Activity.RunOnUiThread(()=>textfield.Text = valueText);
        }

        public void SetUnit(string unitName)
        {
            // This writes directly, without RunOnUiThread, so callers must already be on the UI
            // thread.
            _unitText.Text = unitName;
        }

        /// <summary>
        /// Used by OnGlobalLayout and by every presenter entry point to skip work while the
        /// fragment is not attached. It logs an error on each miss.
        /// </summary>
        public bool IsAddedToActivity()
        {
            if (IsAdded)
            {
                return true;
            }
            else
            {
                log.Error(" @InitNeedle        EXCEPTION CAUGHT             *** Fragment not attached to activity ***");
                return false;
            }
        }
    }
}
