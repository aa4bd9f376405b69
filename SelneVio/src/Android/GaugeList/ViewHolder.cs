/*
 * Shows one gauge row. The constructor looks up the child views once, and the presenter calls the
 * setters during bind. SetValues switches between a single-value layout and a two-value layout by
 * toggling the left value and the left and center icon groups. Row clicks go to the adapter with
 * the current AdapterPosition and the left icon as the popup anchor.
 */
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;

using SelneVio.Shared;

namespace SelneVio.Android.GaugeList
{
	public class ViewHolder : RecyclerView.ViewHolder, IRecyclerRowView, View.IOnClickListener
	{
			private readonly IViewHolderToAdapterInteraction _adapter;

			public ViewHolder (View view, IViewHolderToAdapterInteraction adapter) : base (view)
			{
					// Every lookup result is cached here, so the setters depend on the inflated
					// layout containing all these ids; a missing id leaves its property null until
					// a setter uses it.
					_adapter = adapter;

					RightValueText = view.FindViewById<TextView> (Resource.Id.gauge_right_value_text);
					LeftValueText = view.FindViewById<TextView> (Resource.Id.gauge_left_value_text);

					LeftIconUnit = view.FindViewById<LinearLayout> (Resource.Id.gauge_left_icon_content);
					LeftIcon = view.FindViewById<ImageView> (Resource.Id.gauge_left_icon);
					LeftUnitText = view.FindViewById<TextView> (Resource.Id.gauge_left_unit_text);

					CenterIconUnit = view.FindViewById<LinearLayout> (Resource.Id.gauge_center_icon_content);
					CenterIcon = view.FindViewById<ImageView> (Resource.Id.gauge_center_icon);
					CenterUnitText = view.FindViewById<TextView> (Resource.Id.gauge_center_unit_text);

					RudderPortIcon = view.FindViewById<ImageView> (Resource.Id.rudder_icon_port);
					RudderStarboardIcon = view.FindViewById<ImageView> (Resource.Id.rudder_icon_starboard);

					// The whole row view is the click target, so a tap anywhere on the row reaches
					// OnClick.
					view.SetOnClickListener (this);
			}

			//---------------------------------------------------------------
			// Mark:- IRecyclerRowView
			//---------------------------------------------------------------
			public TextView RightValueText { get; }
			public TextView LeftValueText { get; }

			public ImageView LeftIcon { get; }
			public ImageView CenterIcon { get; }

			public TextView LeftUnitText { get; }
			public TextView CenterUnitText { get; }
			public LinearLayout CenterIconUnit { get; }
			public LinearLayout LeftIconUnit { get; }

			public ImageView RudderPortIcon { get;  }
			public ImageView RudderStarboardIcon { get;  }

			public void SetValues (string portVal, string starboardVal)
			{
					// A null starboard value selects the single-value layout: the left icon group
					// shows, the left value and center group hide, and the port text goes into the
					// right slot. Otherwise the port text goes left, the starboard text goes
					// right, and the center group shows. A null port value is shown as "-".
					if (starboardVal == null) {
						LeftIconUnit.Visibility = ViewStates.Visible;
						LeftValueText.Visibility = ViewStates.Gone;
						CenterIconUnit.Visibility = ViewStates.Gone;
						RightValueText.Text = portVal == null ? "-" : portVal;
					} else {
						LeftValueText.Visibility = ViewStates.Visible;
						LeftIconUnit.Visibility = ViewStates.Gone;
						CenterIconUnit.Visibility = ViewStates.Visible;
						RightValueText.Text = starboardVal == null ? "-" : starboardVal;
						LeftValueText.Text = portVal == null ? "-" : portVal;
					}
			}

			public void SetUnit (string unit)
			{
					// Both labels are written because only one group is visible at a time, and a
					// later SetValues call may switch layouts without setting the unit again.
					LeftUnitText.Text = unit;
					CenterUnitText.Text = unit;
			}

			public void SetIcon (GaugeContentType type)
			{
					// Any type not listed keeps the engine speed icon; both trim types share one
					// icon, and both icon slots are always set together.
					int iconResourceId = Resource.Drawable.Engine_Speed_48;

					switch (type) {
							case GaugeContentType.EngineSpeed:
									 iconResourceId = Resource.Drawable.Engine_Speed_48;
									 break;
							case GaugeContentType.Speed:
									 iconResourceId = Resource.Drawable.Speed_48;
									 break;
							case GaugeContentType.CoolantTemperature:
									 iconResourceId = Resource.Drawable.Coolant_Temperature_48;
									 break;
							case GaugeContentType.Depth:
									 iconResourceId = Resource.Drawable.Depth_48;
									 break;
							case GaugeContentType.Fuel:
									 iconResourceId = Resource.Drawable.Fuel_Level_48;
									 break;
							case GaugeContentType.OilPressure:
									 iconResourceId = Resource.Drawable.Oil_Pressure_48;
									 break;
							case GaugeContentType.PowerTrim:
									 iconResourceId = Resource.Drawable.Trim_Angle_48;
									 break;
							case GaugeContentType.PowerTrimRelative:
									 iconResourceId = Resource.Drawable.Trim_Angle_48;
									 break;
							case GaugeContentType.RudderAngle:
									 iconResourceId = Resource.Drawable.Rudder_48;
									 break;
							case GaugeContentType.Voltage:
									 iconResourceId = Resource.Drawable.Battery_48;
									 break;
					}

					LeftIcon.SetImageResource (iconResourceId);
					CenterIcon.SetImageResource (iconResourceId);
			}

			public void SetRudderIndicator (RudderDirection direction)
			{
					// Port or Starboard shows exactly one arrow, and Center hides both; any other
					// value leaves the current visibility unchanged.
					switch (direction)	 {
							case RudderDirection.Port:
									RudderPortIcon.Visibility = ViewStates.Visible;
									RudderStarboardIcon.Visibility = ViewStates.Gone;
									break;
							case RudderDirection.Center:
									RudderPortIcon.Visibility = ViewStates.Gone;
									RudderStarboardIcon.Visibility = ViewStates.Gone;
									break;
							case RudderDirection.Starboard:
									RudderStarboardIcon.Visibility = ViewStates.Visible;
									RudderPortIcon.Visibility = ViewStates.Gone;
									break;
					}
			}

			//---------------------------------------------------------------
			// Mark:- View.IOnClickListener
			//---------------------------------------------------------------
			public void OnClick (View v)
			{
					// handle row click
					_adapter.OnItemClick (AdapterPosition, LeftIcon);
			}
	}
}
