/*
 * Shows one dashboard gauge. Its layout (six-segment, five-segment or rudder) and its content type
 * come from the fragment arguments and from UserSettings for its gauge position. OnCreateView
 * inflates the layout and creates the presenter. OnStart waits for the first global layout, sizes
 * needles, icons and text from the measured background width, and then passes the stored type to
 * the presenter. Needle values arrive through SetNeedleValue and are animated on the UI thread,
 * while text values arrive through SetTextValue, are cached under a static mutex and are drawn by
 * a 600 ms timer. Tapping the background opens a popup that stores a new type and either updates
 * in place or rebuilds the view.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Animation;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using SelneVio.Android.AnimatorListener;
using SelneVio.Shared;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;
using Math = System.Math;

namespace SelneVio.Android.GaugeView
{
	public class GaugeViewFragment : Fragment, IView, global::Android.Views.ViewTreeObserver.IOnGlobalLayoutListener, IChildFragment
	{
		private Serilog.ILogger log = DebugLogger.GetLogger(typeof(GaugeViewFragment).Name);

		private View _view;
		private IPresenter _presenter;

		/// <summary>
		/// One animator listener per needle. SetNeedlePosition creates each one on first use, its
		/// AnimationEnd drives the catch-up animation, and OnPause unsubscribes it and sets it to
		/// null.
		/// </summary>
		private NeedleAnimatorListener _singleNeedleAnimator;
		private NeedleAnimatorListener _portNeedleAnimator;
		private NeedleAnimatorListener _starboardNeedleAnimator;
		
		private ImageView _needleGreen;
		private ImageView _needleRed;
		private ImageView _needleBlack;
		private ImageView _needleCenter;
		private ImageView _gaugeIcon;
		private ImageView _bg;
		private ImageView _portArrow;
		private ImageView _starboardArrow;
		private ImageView _dotPort;
		private ImageView _dotStarboard;
		/// <summary>
		/// These alias the black, red and green needle views chosen by GetNeedleResource.
		/// </summary>
		private ImageView _singleNeedle;
		private ImageView _portNeedle;
		private ImageView _starboardNeedle;

		/// <summary>
		/// Scale labels in the order SetUnit fills them: seven for six segments, six for five
		/// segments, and an empty list for the rudder layout.
		/// </summary>
		private List<TextView> _gaugeValues;
		private TextView _gaugeValue0;
		private TextView _gaugeValue1;
		private TextView _gaugeValue2;
		private TextView _gaugeValue3;
		private TextView _gaugeValue4;
		private TextView _gaugeValue5;
		private TextView _gaugeValue6;
		private TextView _rpmText;
		private TextView _rpmTextStarboard;
		private TextView _rpmTextPort;
		private TextView _unitText;
		private TextView _x100Text;

		/// <summary>
		/// Calls AnimateText on a thread-pool thread every 600 ms. It is created in
		/// OnResumeFromParent and disposed in OnPause.
		/// </summary>
		private System.Threading.Timer _textValueTimer;

		/// <summary>
		/// Rudder values are cached raw and multiplied only when turned into a rotation. A value of
		/// 10 becomes 40, which NeedleAngle turns into 36 degrees.
		/// </summary>
		private static int RUDDER_MULTIPLIER = 4;

		/// <summary>
		/// Latest needle value per needle. SetNeedleValue writes it under MutexNeedleDict, and the
		/// AnimationEnd handlers read it for their catch-up animation.
		/// </summary>
		private IDictionary<NeedlePosition, float> _lastNeedlevalueDict = new Dictionary<NeedlePosition, float>();

		/// <summary>
		/// True when a needle got a new value after its last animation started. AnimateNeedle
		/// clears it, and the AnimationEnd handlers check it before animating again.
		/// ClearDictionaries seeds all three keys so those lookups find an entry.
		/// </summary>
		private IDictionary<NeedlePosition, bool> _previousNeedleValueUpdated = new Dictionary<NeedlePosition, bool>(3);

		/// <summary>
		/// Latest display string per needle. SetTextValue writes it under MutexTextDict and
		/// AnimateText copies it.
		/// </summary>
		private IDictionary<NeedlePosition, string> _lastTextValueDict = new Dictionary<NeedlePosition, string>();

		private GaugeContentType _gaugeType;
		private GaugeSegments _segments;
		private GaugePosition _gaugePosition;
		private int _bgHeight;
		private int _bgWidht;

		private Boolean _isStatic;

		/// <summary>
		/// Set when the type change rebuilds the view, so the next OnResume restarts the presenter
		/// and timer itself instead of waiting for OnResumeFromParent.
		/// </summary>
		private Boolean _gaugeTypeChanged = false;

		/// <summary>
		/// The order must match the items of popup_menu_six, because OpenGaugeTypePopup disables
		/// the menu item at the index found in this list.
		/// </summary>
		private readonly List<GaugeContentType> _gaugeTypeListSixSegments = new List<GaugeContentType>()
		{
			global::SelneVio.Shared.GaugeContentType.Speed,
			global::SelneVio.Shared.GaugeContentType.EngineSpeed
		};

		/// <summary>
		/// The order must match the items of popup_menu_five, which is used for both five-segment
		/// and rudder gauges.
		/// </summary>
		private readonly List<GaugeContentType> _gaugeTypeListFiveSegments = new List<GaugeContentType>()
		{
			global::SelneVio.Shared.GaugeContentType.CoolantTemperature,
			global::SelneVio.Shared.GaugeContentType.Fuel,
			global::SelneVio.Shared.GaugeContentType.OilPressure,
			global::SelneVio.Shared.GaugeContentType.RudderAngle,
			global::SelneVio.Shared.GaugeContentType.Voltage
		};

		/// <summary>
		/// Both locks are static, so every instance of this fragment shares them.
		/// </summary>
		private static readonly Mutex MutexNeedleDict = new Mutex();
		private static readonly Mutex MutexTextDict = new Mutex();
		public enum GaugeSegments
		{
			Six,
			Five,
			Two
		}

		/// <summary>
		/// Packs the settings into Arguments so ReadBundle can read them in OnCreateView. When no
		/// type is given, the type stored in UserSettings for this position is used.
		/// </summary>
		public static GaugeViewFragment NewInstance(GaugeSegments segments, GaugePosition position, Boolean isStatic = false, GaugeContentType? type = null)
		{
			var bundle = new Bundle();
			bundle.PutInt("segments", (int)segments);
			bundle.PutInt("position", (int)position);
			bundle.PutBoolean("isStatic", isStatic);
				
			if(type != null) {
				bundle.PutInt("type", (int) type);
			} else {
				bundle.PutInt("type", (int)UserSettings.GetGaugeContentTypeForGaugePosition(position));
			}

			var fragment = new GaugeViewFragment();
			fragment.Arguments = bundle;
			return fragment;
		}

		/// <summary>
		/// Variant without a gauge position. No position is stored, and without a type no type is
		/// stored either, so ReadBundle reads each missing key back as 0.
		/// </summary>
		public static GaugeViewFragment NewInstance(GaugeSegments segments, Boolean isStatic = false, GaugeContentType? type = null)
		{
			var bundle = new Bundle();
			bundle.PutInt("segments", (int)segments);
			bundle.PutBoolean("isStatic", isStatic);

			if (type != null)
			{
				bundle.PutInt("type", (int)type);
			}

			var fragment = new GaugeViewFragment();
			fragment.Arguments = bundle;
			return fragment;
		}
		
		/// <summary>
		/// A rudder type forces the two-segment layout whatever segment count was passed in. A null
		/// bundle leaves every field unchanged.
		/// </summary>
		private void ReadBundle(Bundle bundle)
		{
			if (bundle != null)
			{
				_gaugeType = (GaugeContentType) bundle.GetInt("type");
				if (_gaugeType == GaugeContentType.RudderAngle) {
					_segments = GaugeSegments.Two;
				} else {
					_segments = (GaugeSegments)bundle.GetInt("segments");
				}
				
				
				_gaugePosition = (GaugePosition) bundle.GetInt("position");
				_isStatic = bundle.GetBoolean("isStatic");
				
			}
		}

		/// <summary>
		/// Stores new arguments and drops the presenter, then detaches and reattaches the fragment
		/// so its view is destroyed and rebuilt. OnCreateView then reads the new type and creates a
		/// new presenter. The flag makes the following OnResume restart the presenter and timer.
		/// </summary>
		public void RestartFragment(GaugeContentType type)
		{
			var bundle = new Bundle();
			bundle.PutInt("segments", (int)_segments);
			bundle.PutInt("position", (int)_gaugePosition);
			bundle.PutBoolean("isStatic", _isStatic);
			bundle.PutInt("type", (int) type);
			Arguments = bundle;
			_presenter?.OnStop();
			_presenter = null;
			
			FragmentManager.BeginTransaction()
				.Detach(this)
				.Attach(this)
				.Commit();
			
			_gaugeTypeChanged = true;
		}

		/// <summary>
		/// Chooses the layout from _segments. The rudder layout holds only the black needle, the
		/// centre, the icon, the unit and main texts, and the two arrows, so it returns early with
		/// an empty _gaugeValues list.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			ReadBundle(Arguments);

			if (_presenter == null)
			{
				_presenter = new GaugeViewPresenter(this);
			}

			if (_segments == GaugeSegments.Five)
			{
				_view = inflater.Inflate(Resource.Layout.gauge_five_segments, container, false);
			} else if (_segments == GaugeSegments.Two) {
				_view = inflater.Inflate(Resource.Layout.gauge_rudder, container, false);
				_needleBlack = _view.FindViewById<ImageView>(Resource.Id.needle_black);
				_needleCenter = _view.FindViewById<ImageView>(Resource.Id.needle_center);
				_gaugeIcon = _view.FindViewById<ImageView>(Resource.Id.gauge_icon);
				_unitText = _view.FindViewById<TextView>(Resource.Id.unit_text);
				_rpmText = _view.FindViewById<TextView>(Resource.Id.rpm_text);
				_bg = _view.FindViewById<ImageView>(Resource.Id.bg);
				_portArrow = _view.FindViewById<ImageView>(Resource.Id.rudder_arrow_port);
				_starboardArrow = _view.FindViewById<ImageView>(Resource.Id.rudder_arrow_starboard);
				_gaugeValues = new List<TextView>();

				_singleNeedle = GetNeedleResource(NeedlePosition.Single);
				if (!_isStatic)
				{
					_bg.Click += OpenGaugeTypePopup;
				}
				return _view;
			}
			else
			{	
				_view = inflater.Inflate(Resource.Layout.gauge_six_segments, container, false);
			}

			_needleGreen = _view.FindViewById<ImageView>(Resource.Id.needle_green);
			_needleRed = _view.FindViewById<ImageView>(Resource.Id.needle_red);
			_needleBlack = _view.FindViewById<ImageView>(Resource.Id.needle_black);
			_needleCenter = _view.FindViewById<ImageView>(Resource.Id.needle_center);
			_gaugeIcon = _view.FindViewById<ImageView>(Resource.Id.gauge_icon);
			_unitText = _view.FindViewById<TextView>(Resource.Id.unit_text);
			_rpmText = _view.FindViewById<TextView>(Resource.Id.rpm_text);
			_rpmTextStarboard = _view.FindViewById<TextView>(Resource.Id.rpm_text_starboard);
			_rpmTextPort = _view.FindViewById<TextView>(Resource.Id.rpm_text_port);
			_dotPort = _view.FindViewById<ImageView>(Resource.Id.dot_port);
			_dotStarboard = _view.FindViewById<ImageView>(Resource.Id.dot_starboard);
			_bg = _view.FindViewById<ImageView>(Resource.Id.bg);
			_gaugeValue0 = _view.FindViewById<TextView>(Resource.Id.gauge_value_0);
			_gaugeValue1 = _view.FindViewById<TextView>(Resource.Id.gauge_value_1);
			_gaugeValue2 = _view.FindViewById<TextView>(Resource.Id.gauge_value_2);
			_gaugeValue3 = _view.FindViewById<TextView>(Resource.Id.gauge_value_3);
			_gaugeValue4 = _view.FindViewById<TextView>(Resource.Id.gauge_value_4);
			_gaugeValue5 = _view.FindViewById<TextView>(Resource.Id.gauge_value_5);

			// The aliases must be taken after the FindViewById calls above, because
			// GetNeedleResource returns the needle fields those calls fill.
			_singleNeedle = GetNeedleResource(NeedlePosition.Single);
			_portNeedle = GetNeedleResource(NeedlePosition.Port);
			_starboardNeedle = GetNeedleResource(NeedlePosition.Starboard);

			if (_segments == GaugeSegments.Six)
			{
				_gaugeValue6 = _view.FindViewById<TextView>(Resource.Id.gauge_value_6);
				_gaugeValues = new List<TextView>
				{
					_gaugeValue0,
					_gaugeValue1,
					_gaugeValue2,
					_gaugeValue3,
					_gaugeValue4,
					_gaugeValue5,
					_gaugeValue6
				};
				// Only the six-segment layout has the x100 label, so later code checks _x100Text
				// for null.
				_x100Text = _view.FindViewById<TextView>(Resource.Id.display_x100);
			}
			else
			{
				_gaugeValues = new List<TextView>
				{
					_gaugeValue0,
					_gaugeValue1,
					_gaugeValue2,
					_gaugeValue3,
					_gaugeValue4,
					_gaugeValue5
				};
			}

			// A static gauge ignores taps. Otherwise, tapping the background opens the type popup.
			if (!_isStatic)
			{
				_bg.Click += OpenGaugeTypePopup;
			}
			
			return _view;
		}

		/// <summary>
		/// Builds a popup anchored on the needle centre: the six-type menu for six segments, and
		/// the five-type menu for five or two segments. The type currently stored for this position
		/// is disabled. The host Activity must be a MainActivity, because its popup style wrapper
		/// is used.
		/// </summary>
		private void OpenGaugeTypePopup(object sender, EventArgs e)
		{		
			var menu = new PopupMenu(((MainActivity)Activity).PopupSelectorStylewrapper, _needleCenter);
			var menuInflater = menu.MenuInflater;
			menu.MenuItemClick += GaugeTypeClicked;
			int indexToDisable = 0;
			if (_segments == GaugeSegments.Six)
			{
				menuInflater.Inflate(Resource.Menu.popup_menu_six, menu.Menu);
				indexToDisable = _gaugeTypeListSixSegments.IndexOf(UserSettings.GetGaugeContentTypeForGaugePosition(_gaugePosition));
			}
			else if (_segments == GaugeSegments.Five || _segments == GaugeSegments.Two)
			{
				menuInflater.Inflate(Resource.Menu.popup_menu_five, menu.Menu);
				indexToDisable = _gaugeTypeListFiveSegments.IndexOf(UserSettings.GetGaugeContentTypeForGaugePosition(_gaugePosition));
			}

			// A stored type not in this popup's list (IndexOf -1) leaves every item enabled.
			if (indexToDisable >= 0)
				menu.Menu.GetItem(indexToDisable).SetEnabled(false);
			menu.Show();
		}

		private void GaugeTypeClicked(object sender, PopupMenu.MenuItemClickEventArgs e)
		{
			// Switching to or from the rudder type needs a new view, since the rudder uses its own
			// layout file. Other changes keep the current view and only update _segments, which
			// NeedleAngle and the popup read.
			var recreateView = _gaugeType == GaugeContentType.RudderAngle;
			GaugeContentType selectedType;
			switch (e.Item.ItemId)
			{
				case Resource.Id.gauge_popup_speed:
					selectedType = GaugeContentType.Speed;
					_segments = GaugeSegments.Six;
					break;
				case Resource.Id.gauge_popup_engine_speed:
					selectedType = GaugeContentType.EngineSpeed;
					_segments = GaugeSegments.Six;
					break;
				case Resource.Id.gauge_popup_coolant_temperature:
					selectedType = GaugeContentType.CoolantTemperature;
					_segments = GaugeSegments.Five;
					break;
				case Resource.Id.gauge_popup_fuel:
					selectedType = GaugeContentType.Fuel;
					_segments = GaugeSegments.Five;
					break;
				case Resource.Id.gauge_popup_oil_pressure:
					selectedType = GaugeContentType.OilPressure;
					_segments = GaugeSegments.Five;
					break;
				case Resource.Id.gauge_popup_rudder:
					selectedType = GaugeContentType.RudderAngle;
					_segments = GaugeSegments.Two;
					recreateView = true;
					break;
				case Resource.Id.gauge_popup_voltage:
					selectedType = GaugeContentType.Voltage;
					_segments = GaugeSegments.Five;
					break;
				// An unknown item id falls back to the speed gauge.
				default:
					selectedType = GaugeContentType.Speed;
					_segments = GaugeSegments.Six;
					break;
			}

			// The choice is stored first, so the next popup disables the newly chosen type.
			UserSettings.SetGaugeContentTypeForGaugePosition(selectedType, _gaugePosition);
			
			if (recreateView)
			{
				_gaugeTypeChanged = true;
				RestartFragment(selectedType);	
			}
			else
			{
				_presenter.SetGaugeType(selectedType);
			}
		}

    	/// <summary>
    	/// Replaces all three caches. The update-flag map gets all three needle keys set to false,
    	/// so a value from before the restart never triggers a catch-up animation.
    	/// </summary>
    	private void ClearDictionaries()
		{
			_previousNeedleValueUpdated = new Dictionary<NeedlePosition, bool>(new Dictionary<NeedlePosition, bool>
			{
				{
					NeedlePosition.Single,
					false
				},
				{
					NeedlePosition.Port,
					false
				},
				{
					NeedlePosition.Starboard,
					false
				}
			});

			_lastNeedlevalueDict = new Dictionary<NeedlePosition, float>();
			_lastTextValueDict = new Dictionary<NeedlePosition, string>();
		}

		public override void OnStart()
		{
			base.OnStart();
			// Sizing must wait for a layout pass, because the background has no width until then.
			// OnGlobalLayout removes this listener after its first call.
			_bg.ViewTreeObserver.AddOnGlobalLayoutListener(this);
		}

		public override void OnResume()
		{
			base.OnResume();

			// After a type change the fragment restarts itself here. Otherwise the presenter and
			// timer start only when OnResumeFromParent is called from outside.
			if (_gaugeTypeChanged)
			{
				_gaugeTypeChanged = false;
				OnResumeFromParent();
			}
		}

		public void OnResumeFromParent()
		{
			ClearDictionaries();
			_presenter?.OnStart();
			// Each tick copies the text cache and posts the strings to the views.
			_textValueTimer = new Timer(AnimateText, "Some state", TimeSpan.FromMilliseconds(600.0), TimeSpan.FromMilliseconds(600.0));
		}

		public void OnPauseFromParent()
		{
			// Runs the parent's pause through the same cleanup as the lifecycle pause.
			OnPause();
		}

		/// <summary>
		/// Stops the timer and presenter and clears the cached values. It also detaches the
		/// animation-end handlers, so a later resume starts with fresh listeners created by
		/// SetNeedlePosition.
		/// </summary>
		public override void OnPause()
		{
			base.OnPause();
			_textValueTimer?.Dispose();
			_presenter?.OnStop();
			ClearDictionaries();
			if (_singleNeedleAnimator != null)
			{
				_singleNeedleAnimator.AnimationEnd -= SingleAnimationEnd;
				_singleNeedleAnimator = null;
			}

			if (_portNeedleAnimator != null)
			{
				_portNeedleAnimator.AnimationEnd -= PortAnimationEnd;
				_portNeedleAnimator = null;
			}

			if (_starboardNeedleAnimator != null)
			{
				_starboardNeedleAnimator.AnimationEnd -= StarboardAnimationEnd;
				_starboardNeedleAnimator = null;
			}
		}

		public override void OnDetach()
		{
			base.OnDetach();
			// The next OnCreateView then builds a new presenter.
			_presenter = null;
		}

		/// <summary>
		/// Runs once per OnStart. It derives every size from the measured background width, then
		/// hands the stored type to the presenter. Example: a width of 660 px at density 2 gives
		/// 330 dp, a 60 px needle centre, a 73 px icon, centre text 33, unit text 13, scale text
		/// 22, side texts 19 and 19 px dots.
		/// </summary>
		public void OnGlobalLayout()
		{
			_bg.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
			log.Debug("GaugeFragment: ", "OnGlobalLayout()");
			if (!IsAddedToActivity())
			{
				return;
            }

			_bgHeight = _bg.Height;
			_bgWidht = _bg.Width;
			var dpWidth = (float) _bgWidht / Resources.DisplayMetrics.Density;
			var roundedDpWidth = (int) Math.Round(dpWidth);
			
		
			var centerNeedleWidht= _bgWidht / 11;
			var icongWidht = _bgWidht / 9;
			// The integer division happens before the float cast, so a width of 335 dp gives 33,
			// not 33.5.
			var centerTextSize = (float) (roundedDpWidth / 10);
			var portStarboardTextSize = roundedDpWidth / 17;
			var unitSize = roundedDpWidth / 24;
			var scaleTextSize = roundedDpWidth / 15;
			var dotHeight = _bgWidht / 34;

			_needleCenter.LayoutParameters.Width = centerNeedleWidht;
			_needleCenter.LayoutParameters.Height = centerNeedleWidht;
			
			_gaugeIcon.LayoutParameters.Height = icongWidht;
			_gaugeIcon.LayoutParameters.Width = icongWidht;
			_rpmText.TextSize = centerTextSize;
			_unitText.TextSize = unitSize;
			
			if (_x100Text != null)
			{
				_x100Text.TextSize = unitSize;
			}
			
			foreach (var item in _gaugeValues)
			{
				item.TextSize = scaleTextSize;	
			}

			// Runs only when both side texts were found in the inflated layout.
			if (_rpmTextPort != null && _rpmTextStarboard != null)
			{
				_rpmTextPort.TextSize = portStarboardTextSize;
				_rpmTextStarboard.TextSize = portStarboardTextSize;
				_dotPort.LayoutParameters.Height = dotHeight;
				_dotPort.LayoutParameters.Width = dotHeight;
				_dotStarboard.LayoutParameters.Height = dotHeight;
				_dotStarboard.LayoutParameters.Width = dotHeight;
			}

			// SetGaugeType and InitNeedle depend on _bgWidht, so the presenter gets the type only
			// after the width is known.
			_presenter.SetGaugeType(_gaugeType);
		}

		/// <summary>
		/// Maps a value to a rotation in degrees. Five segments: 0 gives 60, 50 gives 180, 100
		/// gives 300. Six segments: 0 gives 63, 50 gives 180, 100 gives 297. Rudder values arrive
		/// already multiplied by RUDDER_MULTIPLIER, so a raw 25 becomes 100 and then 90 degrees,
		/// and negative values give negative angles.
		/// </summary>
		private float NeedleAngle(GaugeContentType type, float pct)
		{
			float angle;
			if (type == GaugeContentType.RudderAngle)
			{
				angle = pct * 0.9f;
			}
			else if (_segments == GaugeSegments.Five)
			{
				angle = pct * 2.4f + 60f;
			}
			else
			{
				angle = pct * 2.34f + 63f;
			}

			return angle;
		}

		/// <summary>
		/// Sets the needle length to half the background width minus 10 px, so 660 px gives 320 px.
		/// The pivot is 28 dp from the left on the top edge, and the needle rotates about that
		/// point.
		/// </summary>
		private void InitNeedle(ImageView needle)
		{
			if (!IsAdded)
			{
				log.Error(" @InitNeedle        EXCEPTION CAUGHT             *** Fragment not attached to activity ***");
				return;
			}

			var needleLength = _bgWidht / 2 - 10;

			needle.LayoutParameters.Height = needleLength;
			var displayMetrics = Resources.DisplayMetrics;
			var pivotX = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 28f, displayMetrics);
			needle.PivotX = pivotX;
			needle.PivotY = 0f;
		}

		/// <summary>
		/// Visibility changes are posted to the UI thread. Hiding the needle of a rudder gauge also
		/// hides both rudder arrows.
		/// </summary>
		public void SetNeedleVisible(NeedlePosition position, bool isVisible)
		{
			var needle = GetNeedleResource(position);
			if (isVisible)
			{
				Activity?.RunOnUiThread(() => { needle.Visibility = ViewStates.Visible; });
			}
			else
			{
				Activity?.RunOnUiThread(() => { needle.Visibility = ViewStates.Invisible; });

				if (_gaugeType == GaugeContentType.RudderAngle)
				{
					SetRudderIndicator(0);
				}
			}
		}

		/// <summary>
		/// Port maps to the red needle, Starboard to the green one, and any other position,
		/// including Single, to the black one.
		/// </summary>
		private ImageView GetNeedleResource(NeedlePosition needlePos)
		{
			switch (needlePos)
			{
				case NeedlePosition.Port:
					return _needleRed;
				case NeedlePosition.Starboard:
					return _needleGreen;
				default:
					return _needleBlack;
			}
		}

		/// <summary>
		/// Caches the value and marks it as new before starting an animation. If the needle is
		/// still moving, its AnimationEnd handler picks up the value when the current animation
		/// finishes. Several updates during one animation collapse into the last one.
		/// </summary>
		public void SetNeedleValue(NeedlePosition needlePos, float percentOfMax)
		{
			MutexNeedleDict.WaitOne();
			_lastNeedlevalueDict[needlePos] = percentOfMax;
			MutexNeedleDict.ReleaseMutex();
			_previousNeedleValueUpdated[needlePos] = true;
			SetNeedlePosition(needlePos, percentOfMax);
		}

		/// <summary>
		/// Only caches the string. The timer shows it on its next tick, so text refreshes at most
		/// every 600 ms.
		/// </summary>
		public void SetTextValue(NeedlePosition needlePos, string value)
		{
			MutexTextDict.WaitOne();
			_lastTextValueDict[needlePos] = value;
			MutexTextDict.ReleaseMutex();
		}
		
		/// <summary>
		/// On rudder gauges the arrows use the raw value and the needle uses the multiplied one. On
		/// the UI thread each needle gets its listener on first use. If that needle is still
		/// animating the call returns, and a value cached by SetNeedleValue waits for AnimationEnd.
		/// </summary>
		public void SetNeedlePosition(NeedlePosition needlePos, float percentOfMax)
		{
			if (_gaugeType == GaugeContentType.RudderAngle)
			{
				if (_singleNeedle == null)
				{
					_singleNeedle = GetNeedleResource(NeedlePosition.Single);
				}
				SetRudderIndicator(percentOfMax);
				
				percentOfMax *= RUDDER_MULTIPLIER;
			}
				
			Activity?.RunOnUiThread(() =>
			{
				switch (needlePos)
				{
					case NeedlePosition.Port:
						if (_portNeedleAnimator == null)
						{
							_portNeedleAnimator = new NeedleAnimatorListener();
							_portNeedleAnimator.AnimationEnd += PortAnimationEnd;
						}

						if (_portNeedleAnimator.IsAnimating)
						{
							return;
						}
						AnimateNeedle(_portNeedleAnimator, NeedlePosition.Port, _portNeedle, percentOfMax);
						break;
					case NeedlePosition.Starboard:
						if (_starboardNeedleAnimator == null)
						{
							_starboardNeedleAnimator = new NeedleAnimatorListener();
							_starboardNeedleAnimator.AnimationEnd += StarboardAnimationEnd;
						}

						if (_starboardNeedleAnimator.IsAnimating)
						{
							return;
						}
						AnimateNeedle(_starboardNeedleAnimator, NeedlePosition.Starboard, _starboardNeedle, percentOfMax);
						break;
					case NeedlePosition.Single:
						if (_singleNeedleAnimator == null)
						{
							_singleNeedleAnimator = new NeedleAnimatorListener();
							_singleNeedleAnimator.AnimationEnd += SingleAnimationEnd;
						}

						if (_singleNeedleAnimator.IsAnimating)
						{
							return;
						}
						AnimateNeedle(_singleNeedleAnimator, NeedlePosition.Single, _singleNeedle, percentOfMax);
						break;
					// Positions other than the three handled above are rejected with an exception.
					default:
						throw new ArgumentOutOfRangeException(nameof(needlePos), needlePos, null);
				}
			});
		}

		/// <summary>
		/// Animates again only if a value arrived during the last animation. The cache holds raw
		/// rudder values, so the rudder factor is applied here just as SetNeedlePosition applies
		/// it.
		/// </summary>
		private void SingleAnimationEnd(object sender, EventArgs e)
		{
			if (!_previousNeedleValueUpdated[NeedlePosition.Single])
			{
				return;
			}

			float needleValue = _gaugeType == GaugeContentType.RudderAngle
				? RUDDER_MULTIPLIER * _lastNeedlevalueDict[NeedlePosition.Single]
				: _lastNeedlevalueDict[NeedlePosition.Single];
			AnimateNeedle(_singleNeedleAnimator, NeedlePosition.Single, _singleNeedle, needleValue);
		}

		/// <summary>
		/// Same catch-up rule as SingleAnimationEnd, for the port needle. The cached value is used
		/// unscaled.
		/// </summary>
		private void PortAnimationEnd(object sender, EventArgs e)
		{
			if (!_previousNeedleValueUpdated[NeedlePosition.Port])
			{
				return;
			}

			AnimateNeedle(_portNeedleAnimator, NeedlePosition.Port, _portNeedle, _lastNeedlevalueDict[NeedlePosition.Port]);
		}

		/// <summary>
		/// Same catch-up rule for the starboard needle, with the cached value used unscaled.
		/// </summary>
		private void StarboardAnimationEnd(object sender, EventArgs e)
		{
			if (!_previousNeedleValueUpdated[NeedlePosition.Starboard])
			{
				return;
			}

			AnimateNeedle(_starboardNeedleAnimator, NeedlePosition.Starboard, _starboardNeedle, _lastNeedlevalueDict[NeedlePosition.Starboard]);
		}

		/// <summary>
		/// The flag is cleared first, so only values set after this point cause a follow-up
		/// animation. The rotation runs linearly, 150 ms for rudder and 500 ms otherwise, with the
		/// listener attached so AnimationEnd fires when it finishes.
		/// </summary>
		private void AnimateNeedle(Animator.IAnimatorListener animator, NeedlePosition needlePosition, ImageView needle, float percentOfMax)
		{
			_previousNeedleValueUpdated[needlePosition] = false;
			Int32 animationDuration = _gaugeType == GaugeContentType.RudderAngle ? 150 : 500;
			needle.Animate().SetDuration(animationDuration).Rotation(NeedleAngle(_gaugeType, percentOfMax)).SetInterpolator(new LinearInterpolator()).SetListener(animator);
		}

		/// <summary>
		/// Copies the needle cache under the lock, then replays each value through
		/// SetNeedlePosition after releasing it, so the lock is never held across the UI calls.
		/// </summary>
		private void AnimateNeedles(object state)
		{
			MutexNeedleDict.WaitOne();
			var values = new Dictionary<NeedlePosition, float>(this._lastNeedlevalueDict);
			MutexNeedleDict.ReleaseMutex();
			
			foreach (var value in values)
			{
				SetNeedlePosition(value.Key, value.Value);
			}
		}
	
		/// <summary>
		/// Runs on the timer thread. It copies the text cache under the lock and passes each string
		/// to ShowTextValue, which switches to the UI thread.
		/// </summary>
		private void AnimateText(object state)
		{
			MutexTextDict.WaitOne();
			var values = new Dictionary<NeedlePosition, string>(this._lastTextValueDict);
			MutexTextDict.ReleaseMutex();
			
			foreach (var value in values)
			{
				ShowTextValue(value.Key, value.Value);
			}
		}
		
		/// <summary>
		/// A value of -1 or below shows the starboard arrow, 1 or above shows the port arrow, and
		/// anything in between, such as 0 or 0.5, hides both. Requires Activity to be non-null.
		/// </summary>
		private void SetRudderIndicator(float rudderRelAngle)
		{
			ViewStates newStarboardState = ViewStates.Invisible;
			ViewStates newPortState = ViewStates.Invisible;
			if (rudderRelAngle <= -1)
			{
				newStarboardState = ViewStates.Visible;
			}
			else if (rudderRelAngle >= 1)
			{
				newPortState = ViewStates.Visible;
			}

			Activity.RunOnUiThread(() =>
			{
				_starboardArrow.Visibility = newStarboardState;
				_portArrow.Visibility = newPortState;
			});
		}
		
		/// <summary>
		/// Picks the icon and the x100 visibility for the type, then sets up the needles and texts
		/// for a twin or single installation. A rudder gauge returns early after preparing the
		/// single needle and showing the centre parts. Those changes are made directly rather than
		/// posted, and the icon keeps the image from its layout.
		/// </summary>
		public void SetGaugeType(GaugeContentType type, EngineInstallation installation)
		{
			ViewStates x100NewVisibility = ViewStates.Invisible;
			Int32 resId = Resource.Drawable.ic_helm_rpm;
				
			switch (type)
			{
				case GaugeContentType.EngineSpeed:
					resId = Resource.Drawable.ic_helm_rpm;
					x100NewVisibility = ViewStates.Visible;
					break;
				case GaugeContentType.Speed:
					resId = Resource.Drawable.ic_helm_speed;
					break;
				case GaugeContentType.Fuel:
					resId = Resource.Drawable.ic_helm_fuel;
					break;
				case GaugeContentType.Voltage:
					resId = Resource.Drawable.ic_helm_voltage;
					break;
				case GaugeContentType.OilPressure:
					resId = Resource.Drawable.ic_helm_oil;
					break;
				case GaugeContentType.CoolantTemperature:
					resId = Resource.Drawable.ic_helm_temperature;
					break;
				case GaugeContentType.RudderAngle:
					InitNeedle(GetNeedleResource(NeedlePosition.Single));
					_rpmText.Visibility = ViewStates.Visible;
					_needleCenter.Visibility = ViewStates.Visible;
					_gaugeIcon.Visibility = ViewStates.Visible;
					return;
			}

			// Twin installations use the port and starboard needles, side texts and dots, and hide
			// the single needle and main text. Every other installation does the reverse.
			if (installation == EngineInstallation.Twin)
			{
				Activity?.RunOnUiThread(() =>
				{
					InitNeedle(GetNeedleResource(NeedlePosition.Port));
					InitNeedle(GetNeedleResource(NeedlePosition.Starboard));
					SetNeedleVisible(NeedlePosition.Single, false);
					_rpmText.Visibility = ViewStates.Gone;
					_rpmTextPort.Visibility = ViewStates.Visible;
					_rpmTextStarboard.Visibility = ViewStates.Visible;
					_dotPort.Visibility = ViewStates.Visible;
					_dotStarboard.Visibility = ViewStates.Visible;
				});
			}
			else
			{
				Activity?.RunOnUiThread(() =>
				{
					InitNeedle(GetNeedleResource(NeedlePosition.Single));
					SetNeedleVisible(NeedlePosition.Port, false);
					SetNeedleVisible(NeedlePosition.Starboard, false);
					_rpmTextPort.Visibility = ViewStates.Gone;
					_rpmTextStarboard.Visibility = ViewStates.Gone;
					_dotPort.Visibility = ViewStates.Gone;
					_dotStarboard.Visibility = ViewStates.Gone;
					_rpmText.Visibility = ViewStates.Visible;
				});
			}

			// Every type that reaches this point shows the centre and its icon. The x100 label is
			// visible only for engine speed.
			Activity?.RunOnUiThread(() =>
			{
				_needleCenter.Visibility = ViewStates.Visible;
				_gaugeIcon.SetImageResource(resId);
				_gaugeIcon.Visibility = ViewStates.Visible;
				if (_x100Text != null)
				{
					_x100Text.Visibility = x100NewVisibility;
				}
			});
		}

		/// <summary>
		/// A null value shows the placeholder string. When the fragment is not added, no resource
		/// is read and the text is set to an empty string. Port and Starboard go to the side texts,
		/// and every other position goes to the main text.
		/// </summary>
		public void ShowTextValue(NeedlePosition engine, string value)
		{
			TextView textfield;

			string valueText = string.Empty;
			if (IsAdded)
			{
				valueText = value == null ? GetString(Resource.String.placeholder_no_value) : value;
			}

			switch (engine)
			{
				case NeedlePosition.Port:
					textfield = _rpmTextPort;
					break;
				case NeedlePosition.Starboard:
					textfield = _rpmTextStarboard;
					break;
				default:
					textfield = _rpmText;
					break;
			}

			Activity?.RunOnUiThread(() =>
			{
				textfield.Text = valueText;
			});
		}

		/// <summary>
		/// Runs on the caller's thread without posting to the UI thread. newValues needs at least
		/// one entry per scale label, and a null array updates only the unit.
		/// </summary>
		public void SetUnit(string unitName, string[] newValues)
		{
			_unitText.Text = unitName;
			if (newValues == null)
			{
				return;
			}

			for (var i = 0; i < _gaugeValues.Count; i++)
			{
				_gaugeValues[i].Text = newValues[i];
			}
		}

		/// <summary>
		/// Logs and returns false when the fragment is not added, so OnGlobalLayout can skip
		/// sizing.
		/// </summary>
		public Boolean IsAddedToActivity()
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
