/*
 * Keeps the gauge rows in step with live signals and user settings. The constructor builds one row
 * per GaugeContentType value, reads each position's chosen type from UserSettings, and records in
 * _indexForType which positions show which type. Signal updates are filtered per gauge, converted
 * to display units, formatted and written into every row that shows that type, and each written
 * row is reported to the view. The adapter's bind then copies that row state into a row view.
 * OnStart subscribes and forces a full refresh, OnStop must be called to unsubscribe, and
 * SetGaugeType reassigns a position and persists the choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

using SelneVio.Android.Utilities;
using SelneVio.Platform.Android;
using SelneVio.Platform.Helpers;

namespace SelneVio.Android.GaugeList
{
	internal class GaugeListPresenter : IPresenter
	{
			private IView _view;

			// each element of ItemsArray is a rows value. ie textViews left[0] and right[0] will be 1st row.
			private List<GaugeListItem> _listItems;

			/// <summary>
			/// Maps each content type to the positions showing it. One type may sit at several
			/// positions, but a position should appear under only one key; SetGaugeType keeps this
			/// by removing the position before adding it.
			/// </summary>
			private Dictionary<GaugeContentType, List<int>> _indexForType = new Dictionary<GaugeContentType, List<int>>();

			public GaugeListPresenter (IView view)
			{
					_view = view;

					var listItems = new List<GaugeListItem> ();

					// The row count equals the number of enum values, and the loop variable only
					// counts. The type shown at position i comes from settings: if settings return
					// EngineSpeed for positions 0 and 3, _indexForType[EngineSpeed] ends up as [0,
					// 3].
					int i = 0;
					foreach (GaugeContentType type in Enum.GetValues (typeof (GaugeContentType))) {
							var contentType = UserSettings.GetCompactGaugeContentTypeForPosition (i);
							if (_indexForType.ContainsKey (contentType)) {
								_indexForType [contentType].Add (i);
							} else {
								_indexForType.Add (contentType, new List<int> { i });
							}
							listItems.Add (new GaugeListItem (contentType));
							i++;
					}

					_listItems = listItems;
			}

			public void OnStart ()
			{
					// Subscribe
	        Singleton<BLECommunication>.Instance.SignalsWereUpdated += SignalsUpdated;
					// Both measurement-system events share one handler, which refreshes every unit
					// label and then re-reads all signals.
					UserSettings.PreferenceOverallMeasurementSystemChanged += SpeedUnitChanged;
					UserSettings.PreferenceSpeedMeasurementSystemChanged += SpeedUnitChanged;

					// Run initial update
					SpeedUnitChanged (null, null);
			}

			public void OnStop ()
			{
					// Unsubscribe
					Singleton<BLECommunication>.Instance.SignalsWereUpdated -= SignalsUpdated;
					// Must mirror OnStart; otherwise the singleton's event keeps a reference to
					// this presenter and keeps calling into its view after it stops.
					UserSettings.PreferenceOverallMeasurementSystemChanged -= SpeedUnitChanged;
					UserSettings.PreferenceSpeedMeasurementSystemChanged -= SpeedUnitChanged;
			}

			public void SetGaugeType (int listPosition, GaugeContentType type)
			{
					// Order matters. The position is first removed from every key so it never sits
					// under two types. It is then added under the new type and the choice is
					// persisted. Setting ContentType last also refreshes the row's unit label.
					foreach (GaugeContentType key in _indexForType.Keys) {
							if (_indexForType [key].Contains (listPosition)) {
								_indexForType [key].Remove (listPosition);
							}
					}

					if (_indexForType.ContainsKey (type)) {
							_indexForType [type].Add (listPosition);
						} else {
							_indexForType.Add (type, new List<int> { listPosition });
					}

					UserSettings.SetCompactGaugeContentTypeForPosition (type, listPosition);
					_listItems [listPosition].ContentType = type;
					_view.AdapterNotifyItemChanged (listPosition);
					// A full refresh gives the reassigned row its value at once, instead of
					// keeping the old gauge's text until the next signal.
					SignalsUpdated (null, null);
			}

			// Event Delegators
			private void SignalsUpdated (object sender, SignalUpdatedEventArgs e)
			{
					// A null event, as sent by OnStart, SetGaugeType and SpeedUnitChanged,
					// refreshes every gauge; otherwise a gauge refreshes only when one of its own
					// signals is in UpdatedSignals. Single-source gauges pass null as the
					// starboard value, which selects their single-value layout.
					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.EngineSpeedPort) || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.EngineSpeedStarboard)) {
							DelegateValue (
								GaugeContentType.EngineSpeed,
								ConvertValue (GaugeContentType.EngineSpeed, Singleton<SignalDatabase>.Instance.EngineSpeedPort.SignalValue),
								ConvertValue (GaugeContentType.EngineSpeed, Singleton<SignalDatabase>.Instance.EngineSpeedStarboard.SignalValue)
							);
					}

					// The trigger test checks the database's BoatSpeedVessel signal, but the value
					// is read from SignalAbstractionsNative.
					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.BoatSpeedVessel)) {
						DelegateValue (
							GaugeContentType.Speed,
							ConvertValue (GaugeContentType.Speed, Singleton<SignalAbstractionsNative>.Instance.BoatSpeedVesselSignalValue),
							null
						);
					}

					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.EngineCoolantTemperaturePort) || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.EngineCoolantTemperatureStarboard)) {
							DelegateValue (
								GaugeContentType.CoolantTemperature,
								ConvertValue (GaugeContentType.CoolantTemperature, Singleton<SignalDatabase>.Instance.EngineCoolantTemperaturePort.SignalValue),
								ConvertValue (GaugeContentType.CoolantTemperature, Singleton<SignalDatabase>.Instance.EngineCoolantTemperatureStarboard.SignalValue)
							);
					}

					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.FuelLevelPort) || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.FuelLevelStarboard)) {
							DelegateValue (
								GaugeContentType.Fuel,
								ConvertValue (GaugeContentType.Fuel, Singleton<SignalDatabase>.Instance.FuelLevelPort.SignalValue),
								ConvertValue (GaugeContentType.Fuel, Singleton<SignalDatabase>.Instance.FuelLevelStarboard.SignalValue)
							);
					}

					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.EngineOilPressurePort) || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.EngineOilPressureStarboard)) {
							DelegateValue (
								GaugeContentType.OilPressure,
								ConvertValue (GaugeContentType.OilPressure, Singleton<SignalDatabase>.Instance.EngineOilPressurePort.SignalValue),
								ConvertValue (GaugeContentType.OilPressure, Singleton<SignalDatabase>.Instance.EngineOilPressureStarboard.SignalValue)
							);
					}

					// The one combined rudder value also sets the arrow direction in
					// DelegateValue.
					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.RudderAngleAbsCombined)) {
							DelegateValue (
								GaugeContentType.RudderAngle,
								ConvertValue (GaugeContentType.RudderAngle, Singleton<SignalDatabase>.Instance.RudderAngleAbsCombined.SignalValue),
								null
							);
					}

					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.BatteryVoltagePort) || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.BatteryVoltageStarboard)) {
							DelegateValue (
								GaugeContentType.Voltage,
								ConvertValue (GaugeContentType.Voltage, Singleton<SignalDatabase>.Instance.BatteryVoltagePort.SignalValue),
								ConvertValue (GaugeContentType.Voltage, Singleton<SignalDatabase>.Instance.BatteryVoltageStarboard.SignalValue)
							);
					}

					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.PowerTrimAnglePort) || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.PowerTrimAngleStarboard)) {
							DelegateValue (
								GaugeContentType.PowerTrim,
								ConvertValue (GaugeContentType.PowerTrim, Singleton<SignalDatabase>.Instance.PowerTrimAnglePort.SignalValue),
								ConvertValue (GaugeContentType.PowerTrim, Singleton<SignalDatabase>.Instance.PowerTrimAngleStarboard.SignalValue)
							);
					}

					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.PowerTrimRelPort) || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.PowerTrimRelStarboard)) {
							DelegateValue (
								GaugeContentType.PowerTrimRelative,
								ConvertValue (GaugeContentType.PowerTrimRelative, Singleton<SignalDatabase>.Instance.PowerTrimRelPort.SignalValue),
								ConvertValue (GaugeContentType.PowerTrimRelative, Singleton<SignalDatabase>.Instance.PowerTrimRelStarboard.SignalValue)
							);
					}

					if (e?.UpdatedSignals == null || e.UpdatedSignals.Contains (Singleton<SignalDatabase>.Instance.CurrentDepthVessel)) {
							DelegateValue (
								GaugeContentType.Depth,
								ConvertValue (GaugeContentType.Depth, Singleton<SignalDatabase>.Instance.CurrentDepthVessel.SignalValue),
								null
							);
					}
			}

			private float? ConvertValue (GaugeContentType type, double? value)
			{
					// A missing reading stays null, which leaves "-" on the row. Speed, coolant
					// temperature, oil pressure and depth are converted to the user's preferred
					// system, and every other type except engine speed passes through unchanged.
					if (!value.HasValue) return null;

					double? convertedValue = value;

					if (type == GaugeContentType.Speed) {
						convertedValue = UnitsRepresentation.GetConvertedSpeed (value, UserSettings.PreferenceSpeedMeasurementSystem);
					} else if (type == GaugeContentType.EngineSpeed) {
						// The int cast truncates toward zero, so 1234.7 reaches RoundOff as 1234.
						convertedValue = ((int) value.Value).RoundOff ();
					} else if (type == GaugeContentType.CoolantTemperature) {
						convertedValue = UnitsRepresentation.GetConvertedTemperature (value, UserSettings.PreferenceOverallMeasurementSystem);
					} else if (type == GaugeContentType.OilPressure) {
						convertedValue = UnitsRepresentation.GetConvertedPressure (value, UserSettings.PreferenceOverallMeasurementSystem);
					} else if (type == GaugeContentType.Depth) {
						// Depth picks its target unit here: feet when the overall system is
						// Imperial, meters for any other setting.
						UnitsRepresentation.Unit displayUnit = UserSettings.PreferenceOverallMeasurementSystem == UserSettings.OverallMeasurementSystem.Imperial ?
						 	UnitsRepresentation.Unit.Feet : UnitsRepresentation.Unit.Meters;

						convertedValue = UnitsRepresentation.GetConvertedDistance (value, displayUnit);
					}

					return (float?) convertedValue;
			}

			private void DelegateValue (GaugeContentType type, double? portVal, double? starboardVal)
			{
					// Each side is formatted once, then the same text is written into every
					// position showing this type, and the view is notified for each position.
					string portText = null;
					string starboardText = null;

					if (portVal.HasValue) {
							portText = UnitsRepresentation.GetDisplayValue ((float?) portVal, type);
					}

					if (starboardVal.HasValue) {
							starboardText = UnitsRepresentation.GetDisplayValue ((float?) starboardVal, type);
					}

					// No row currently shows this type, so the formatted text is discarded.
					if (!_indexForType.ContainsKey (type)) return;

					foreach (int position in _indexForType [type]) {
							_listItems [position].SetValues (portText, starboardText);

							// The arrow follows the port value with a dead band of half a unit:
							// 0.5 or more gives Port, -0.5 or less gives Starboard, and a value
							// between them, such as 0.3, gives Center. A null reading resets to
							// Center, and the continue only avoids a second notification for that
							// row.
							if (_listItems [position].ContentType == GaugeContentType.RudderAngle) {
									if (portVal == null) {
										_listItems [position].Indicator = RudderDirection.Center;
										_view.AdapterNotifyItemChanged (position);
										continue;
									} else if (portVal >= 0.5) {
										_listItems [position].Indicator = RudderDirection.Port;
									} else if (portVal <= -0.5) {
										_listItems [position].Indicator = RudderDirection.Starboard;
									} else {
										_listItems [position].Indicator = RudderDirection.Center;
									}
							}
							_view.AdapterNotifyItemChanged (position);
					}
			}

			// IPresenter
			public void OnBindGaugeRowViewAtPosition (IRecyclerRowView rowView, int position)
			{
					// Called by the adapter on every bind, so a row view only shows what was last
					// stored in the item. The position must be below GetGaugeRowsCount, or the
					// list indexer throws.
					var item = _listItems [position];

					// Update row
					rowView.SetUnit (item.Unit);
					rowView.SetValues (item.PortValue, item.StarboardValue);
					rowView.SetIcon (item.ContentType);

					// Only rows mapped to RudderAngle show an arrow. Every other row is forced to
					// Center, because a recycled row view may still hold the arrow from its
					// previous binding.
					if (_indexForType.ContainsKey (GaugeContentType.RudderAngle) && _indexForType [GaugeContentType.RudderAngle].Contains (position) ) {
						rowView.SetRudderIndicator (item.Indicator);
					} else {
						rowView.SetRudderIndicator (RudderDirection.Center);
					}
			}

			public int GetGaugeRowsCount ()
			{
					return _listItems.Count;
			}

			private void SpeedUnitChanged (object sender, EventArgs args)
			{
					// Handles both measurement-system events. Every mapped row gets its unit label
					// refreshed and is reported to the view; the null-event rerun then reconverts
					// the values into the new system.
					foreach (GaugeContentType type in _indexForType.Keys) {
						foreach (int position in _indexForType [type]) {
							_listItems [position].UpdateUnit ();
							_view.AdapterNotifyItemChanged (position);
						}
					}

					// rerun signal updates.
					SignalsUpdated (null, null);
			}
	}
}
