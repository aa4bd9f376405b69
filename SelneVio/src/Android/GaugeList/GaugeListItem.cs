/*
 * Holds one row of the gauge list. Each row has the port and starboard value text already
 * formatted by the presenter, a localized unit label and a rudder arrow state. The unit label
 * comes from the content type through GetGaugeValueUnit and GetGaugeUnitText. It is recomputed
 * only when ContentType is assigned or UpdateUnit is called, and the presenter calls UpdateUnit
 * after a measurement-system change.
 */
using SelneVio.Shared;
using SelneVio.Platform.Android;

namespace SelneVio.Android.GaugeList
{
	//---------------------------------------------------------------
	// GaugeListItem data class.
	// holds data for gauge list items.
	// each item represents a gauge in the list UI
	//---------------------------------------------------------------
	public class GaugeListItem
	{
			/// <summary>
			/// Display text, not a number; null means no reading, and the row view shows "-" in its
			/// place.
			/// </summary>
			private string _portValue;
			/// <summary>
			/// Null whenever the presenter passes no starboard reading, as it always does for
			/// speed, rudder angle and depth; the row view then uses its single-value layout.
			/// </summary>
			private string _starboardValue;
			private string _unit;
			private GaugeContentType _contentType;

			public string PortValue { get => _portValue; set => _portValue = value; }
			public string StarboardValue { get => _starboardValue; set => _starboardValue = value; }
			public string Unit {
				get => _unit;
				set => _unit = value;
			}
			public RudderDirection Indicator { get => _indicator; set => _indicator = value; }
			/// <summary>
			/// Assigning a type also refreshes the unit label, so the two stay consistent; writing
			/// _contentType directly would skip that.
			/// </summary>
			public GaugeContentType ContentType {
				get => _contentType;
				set {
					_contentType = value;
					UpdateUnit ();
				}
			}

			/// <summary>
			/// Starts at Center, so a row shows no rudder arrow until a rudder reading arrives.
			/// </summary>
			private RudderDirection _indicator = RudderDirection.Center;

			public GaugeListItem (GaugeContentType type)
			{
					_portValue = null;
					_starboardValue = null;
					_contentType = type;
					_unit = GetGaugeUnitText (type.GetGaugeValueUnit ());
			}

			/// <summary>
			/// The stored label is not refreshed on its own, so callers must invoke this after the
			/// measurement system changes.
			/// </summary>
			public void UpdateUnit ()
			{
				_unit = GetGaugeUnitText (_contentType.GetGaugeValueUnit ());
			}

			/// <summary>
			/// Both sides are replaced together; a null starboard value is what selects the
			/// single-value layout when the row is bound.
			/// </summary>
			public void SetValues (string newPortValue, string newStarboardValue)
			{
					_portValue = newPortValue;
					_starboardValue = newStarboardValue;
			}

			/// <summary>
			/// Both percentage units share one key, and any unit not listed falls back to the
			/// literal text "Unit".
			/// </summary>
			private string GetGaugeUnitText (GaugeValueUnit unit)
			{
					switch (unit) {
							case GaugeValueUnit.Rpm:
									 return Localization.Localized ("rpm");
							case GaugeValueUnit.Knots:
									 return Localization.Localized ("knots");
							case GaugeValueUnit.Kmph:
									 return Localization.Localized ("kmh");
							case GaugeValueUnit.Mph:
									 return Localization.Localized ("mph");
							case GaugeValueUnit.Degrees:
									 return Localization.Localized ("degrees");
							case GaugeValueUnit.Volt:
									 return Localization.Localized ("volt");
							case GaugeValueUnit.Percentage:
									 return Localization.Localized ("percent_text");
							case GaugeValueUnit.PercentageFull:
									 return Localization.Localized ("percent_text");
							case GaugeValueUnit.Celcius:
									 return Localization.Localized ("celcius");
							case GaugeValueUnit.Fahrenheit:
									 return Localization.Localized ("fahrenheit");
							case GaugeValueUnit.Kpa:
									 return Localization.Localized ("kpa");
							case GaugeValueUnit.Psi:
									 return Localization.Localized ("psi");
							case GaugeValueUnit.Meters:
									 return Localization.Localized ("meters");
							case GaugeValueUnit.Feet:
									 return Localization.Localized ("feet");
							default:
									 return "Unit";
					}
			}
	}
}
