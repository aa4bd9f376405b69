/*
 * Drives one gauge view from live signal values. SetGaugeType chooses the port and starboard
 * signals to watch, the scale maximum and the unit and tick labels. OnStart and OnStop attach and
 * detach handlers for BLE signal updates and the two unit-preference events. Each update or unit
 * change flows through DelegateDatabaseValues or ForceValueRefresh into UpdateNeedleAndText, which
 * converts the value, maps it to a 0–100 needle percentage and pushes needle and text to the view.
 * A gauge starts as Single and turns Twin once its starboard signal has a value; only SetGaugeType
 * sets it back to Single.
 */
using System;
using System.Collections.Generic;
using SelneVio.Android.Utilities;
using SelneVio.Platform.Android;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Android.GaugeView
{
    class GaugeViewPresenter : IPresenter
    {
        /// <summary>
        /// Value, in display units, that maps to a full (100%) needle; fixed at 6000 for engine
        /// speed, otherwise read from UnitsRepresentation.
        /// </summary>
        double _gaugeMaxValue;
        readonly IView _view;
        Signal _monitoredSignal;
        Signal _monitoredSignalStarboard;
        /// <summary>
        /// Needle used for the main signal: Single until a starboard value appears, then Port.
        /// </summary>
        NeedlePosition _needlePos;
        EngineInstallation _installation;
        GaugeContentType _contentType;

        public GaugeViewPresenter(IView view)
        {
            _view = view;
        }

        public void OnStart()
        {
            // Each OnStart adds another handler, so it must be balanced by OnStop or updates would
            // be handled twice.
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += SignalsUpdated;
            UserSettings.PreferenceSpeedMeasurementSystemChanged += SpeedUnitChanged;
            UserSettings.PreferenceOverallMeasurementSystemChanged += OverallUnitChanged;

            // A null list means every signal counts as updated, so the gauge draws from the
            // current values right away.
            DelegateDatabaseValues(null);
        }

        public void OnStop()
        {
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= SignalsUpdated;
            UserSettings.PreferenceSpeedMeasurementSystemChanged -= SpeedUnitChanged;
            UserSettings.PreferenceOverallMeasurementSystemChanged -= OverallUnitChanged;
        }

        public void SetGaugeType(GaugeContentType type)
        {
            // Returning before _contentType is stored leaves the previous configuration in place
            // when the view is detached.
            if (!_view.IsAddedToActivity()) return;

            _contentType = type;

            switch (type)
            {

                // Engine speed uses a fixed 6000 maximum and passes no tick labels to the view.
                case GaugeContentType.EngineSpeed:
                    _gaugeMaxValue = 6000;
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.EngineSpeedPort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.EngineSpeedStarboard;
                    _view.SetUnit(GetGaugeUnitText(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), null);
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;

                // Speed has no starboard signal, so it always stays a single-needle gauge.
                case GaugeContentType.Speed:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.BoatSpeedVessel;
                    _monitoredSignalStarboard = null;
                    _gaugeMaxValue = UnitsRepresentation.GetMaximumDisplayValue(_contentType);
                    // Seven ticks from 0 to the maximum; with a maximum of 60 the labels would be
                    // 0, 10, 20 … 60.
                    _view.SetUnit(GetGaugeUnitText(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), CalculatedGaugeValues(7, 0, (float)_gaugeMaxValue));
                    _needlePos = NeedlePosition.Single;
                    _installation = EngineInstallation.Single;
                    break;

                case GaugeContentType.Fuel:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.FuelLevelPort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.FuelLevelStarboard;
                    _gaugeMaxValue = UnitsRepresentation.GetMaximumDisplayValue(_contentType);
                    _view.SetUnit(GetGaugeUnitText(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), CalculatedGaugeValues(6, 0, (float)_gaugeMaxValue));
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;

                case GaugeContentType.Voltage:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.BatteryVoltagePort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.BatteryVoltageStarboard;
                    _gaugeMaxValue = UnitsRepresentation.GetMaximumDisplayValue(_contentType);
                    _view.SetUnit(GetGaugeUnitText(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), CalculatedGaugeValues(6, 0, (float)_gaugeMaxValue));
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;

                case GaugeContentType.OilPressure:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.EngineOilPressurePort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.EngineOilPressureStarboard;
                    _gaugeMaxValue = UnitsRepresentation.GetMaximumDisplayValue(_contentType);
                    _view.SetUnit(GetGaugeUnitText(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), CalculatedGaugeValues(6, 0, (float)_gaugeMaxValue));
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;

                case GaugeContentType.CoolantTemperature:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.EngineCoolantTemperaturePort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.EngineCoolantTemperatureStarboard;
                    _gaugeMaxValue = UnitsRepresentation.GetMaximumDisplayValue(_contentType);
                    _view.SetUnit(GetGaugeUnitText(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), CalculatedGaugeValues(6, 0, (float)_gaugeMaxValue));
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;

                // Rudder angle is single-needle and, like engine speed, gets no tick labels.
                case GaugeContentType.RudderAngle:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.RudderAngleAbsCombined;
                    _monitoredSignalStarboard = null;
                    _gaugeMaxValue = UnitsRepresentation.GetMaximumDisplayValue(_contentType);
                    _view.SetUnit(GetGaugeUnitText(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), null);
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;
            }

            // The view is first set up as Single; ForceValueRefresh may switch it to Twin if the
            // starboard signal already has a value.
            _view.SetGaugeType(type, _installation);

            ForceValueRefresh();
        }

        private void SignalsUpdated(object sender, SignalUpdatedEventArgs e)
        {
            DelegateDatabaseValues(e.UpdatedSignals);
        }

        /// <summary>
        /// The starboard side is handled first because it can switch _needlePos to Port before the
        /// main signal is drawn.
        /// </summary>
        private void DelegateDatabaseValues(List<Signal> updatedSignals)
        {
            if (!_view.IsAddedToActivity()) return;

            if (_monitoredSignalStarboard != null)
            {
                // Starboard is only redrawn when it is in the update list or on a full (null)
                // refresh.
                if (updatedSignals == null || updatedSignals.Contains(_monitoredSignalStarboard))
                {
                    if (_monitoredSignalStarboard?.SignalValue != null)
                    {
                        // The view's gauge type is set again on every starboard update that
                        // carries a value, not only on the first.
                        _installation = EngineInstallation.Twin;
                        _view.SetGaugeType(_contentType, _installation);

                        _needlePos = NeedlePosition.Port;

                        UpdateNeedleAndText(_monitoredSignalStarboard, NeedlePosition.Starboard);
                    }
                    else if (_installation == EngineInstallation.Twin)
                    {
                        // Starboard lost its value after the gauge went Twin; UpdateNeedleAndText
                        // then sees null and hides that needle and clears its text.
                        UpdateNeedleAndText(_monitoredSignalStarboard, NeedlePosition.Starboard);
                    }
                }
            }

            if (_monitoredSignal != null)
            {
                if (updatedSignals == null || updatedSignals.Contains(_monitoredSignal))
                {
                    // Drawn with _needlePos, which is Port after the starboard branch has detected
                    // a twin installation.
                    UpdateNeedleAndText(_monitoredSignal, _needlePos);
                }
            }
        }

        private void UpdateNeedleAndText(Signal signal, NeedlePosition needlePos)
        {
            if (!_view.IsAddedToActivity()) return;

            // For speed, the passed signal is ignored and the value comes from
            // SignalAbstractionsNative, which falls back to the phone's location speed when the
            // bus speed is null.
            var val = _contentType == GaugeContentType.Speed ? SignalAbstractionsNative.Instance.BoatSpeedVesselSignalValue : signal.SignalValue;
            // No value hides the needle and clears its text instead of showing a stale reading.
            if (val == null)
            {
                _view.SetNeedleVisible(needlePos, false);
                _view.SetTextValue(needlePos, null);
                return;
            }

            double? number = val;

            if (_contentType == GaugeContentType.Speed)
                number = UnitsRepresentation.GetConvertedSpeed(number, UserSettings.PreferenceSpeedMeasurementSystem);
            else if (_contentType == GaugeContentType.EngineSpeed)
                number = ((int)val.Value).RoundOff();
            else if (_contentType == GaugeContentType.CoolantTemperature)
                number = UnitsRepresentation.GetConvertedTemperature(number, UserSettings.PreferenceOverallMeasurementSystem);
            else if (_contentType == GaugeContentType.OilPressure)
                number = UnitsRepresentation.GetConvertedPressure(number, UserSettings.PreferenceOverallMeasurementSystem);

            // Percentage of the scale, computed from the converted value; e.g. 45 on a scale of
            // 120 gives 37.5.
            var needleValue = (float)(number / _gaugeMaxValue) * 100f;
            // Only the top is clamped: anything above the maximum pins at 100, nothing limits the
            // low end.
            needleValue = needleValue >= 100f ? 100f : needleValue;
            // Below 65 the percentage is rounded up to a whole number (37.5 becomes 38); from 65
            // upward fractions are kept.
            if (needleValue < 65f)
                needleValue = (float)Math.Ceiling(needleValue);

            _view.SetNeedleValue(needlePos, needleValue);
            _view.SetNeedleVisible(needlePos, true);
            // The text shows the converted value itself, not the needle percentage.
            _view.SetTextValue(needlePos, UnitsRepresentation.GetDisplayValue((float)number, _contentType));
        }

        /// <summary>
        /// Builds evenly spaced tick labels from min to max, both ends included.
        /// </summary>
        private string[] CalculatedGaugeValues(uint numberOfTicks, float minDisplayValue, float maxDisplayValue)
        {
            string[] values = new string[numberOfTicks];
            // Max(1, …) avoids a division by zero when only one tick is requested.
            uint numberOfIntervals = Math.Max(1, numberOfTicks - 1);
            var interval = maxDisplayValue - minDisplayValue;

            for (int i = 0; i < numberOfTicks; i++)
            {
                // Multiplied before dividing, so whole ticks stay whole (60, not 60.000004).
                var value = i * interval / numberOfIntervals + minDisplayValue;
                // ToString uses the current culture, so decimal separators follow the device
                // locale.
                values[i] = value.ToString();
            }

            return values;
        }

        /// <summary>
        /// Only a speed gauge reacts; its maximum and tick labels are re-read for the new speed
        /// unit and the needle is redrawn.
        /// </summary>
        private void SpeedUnitChanged(object sender, EventArgs e)
        {
            if (!_view.IsAddedToActivity()) return;

            if (_contentType == GaugeContentType.Speed)
            {
                _gaugeMaxValue = UnitsRepresentation.GetMaximumDisplayValue(_contentType);

                _view.SetUnit(GetGaugeUnitText(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), CalculatedGaugeValues(7, 0, (float)_gaugeMaxValue));

                ForceValueRefresh();
            }
        }

        /// <summary>
        /// Only oil pressure and coolant temperature gauges depend on this preference; other gauge
        /// types ignore it.
        /// </summary>
        private void OverallUnitChanged(object sender, EventArgs e)
        {
            if (!_view.IsAddedToActivity()) return;

            if (_contentType == GaugeContentType.OilPressure || _contentType == GaugeContentType.CoolantTemperature)
            {
                _gaugeMaxValue = UnitsRepresentation.GetMaximumDisplayValue(_contentType);

                // Here the label comes from GetGaugeUnitShortString rather than GetGaugeUnitText,
                // so it need not match the localized text set by SetGaugeType.
                _view.SetUnit(UnitsRepresentation.GetGaugeUnitShortString(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType)), CalculatedGaugeValues(6, 0, (float)_gaugeMaxValue));

                ForceValueRefresh();
            }
        }

        /// <summary>
        /// Maps a unit to its localized label; any unit not listed falls back to the literal
        /// "Unit".
        /// </summary>
        private string GetGaugeUnitText(GaugeValueUnit unit)
        {
            switch (unit)
            {
                case GaugeValueUnit.Rpm:
                    return Localization.Localized("rpm");

                case GaugeValueUnit.Knots:
                    return Localization.Localized("knots");

                case GaugeValueUnit.Kmph:
                    return Localization.Localized("kmh");

                case GaugeValueUnit.Mph:
                    return Localization.Localized("mph");

                case GaugeValueUnit.Degrees:
                    return Localization.Localized("degrees");

                case GaugeValueUnit.Volt:
                    return Localization.Localized("volt");

                case GaugeValueUnit.Percentage:
                    return Localization.Localized("percent");

                case GaugeValueUnit.Celcius:
                    return Localization.Localized("celcius");

                case GaugeValueUnit.Fahrenheit:
                    return Localization.Localized("fahrenheit");

                case GaugeValueUnit.Kpa:
                    return Localization.Localized("kpa");

                case GaugeValueUnit.Psi:
                    return Localization.Localized("psi");

                default:
                    return "Unit";
            }
        }

        /// <summary>
        /// Redraws both needles regardless of any update list, using the same twin detection as
        /// DelegateDatabaseValues.
        /// </summary>
        private void ForceValueRefresh()
        {
            if (_monitoredSignalStarboard?.SignalValue != null)
            {
                _installation = EngineInstallation.Twin;
                _view.SetGaugeType(_contentType,_installation);

                _needlePos = NeedlePosition.Port;

                UpdateNeedleAndText(_monitoredSignalStarboard, NeedlePosition.Starboard);
            }
            else if (_installation == EngineInstallation.Twin)
            {
                // Already Twin but starboard is now null, so that needle is hidden.
                UpdateNeedleAndText(_monitoredSignalStarboard, NeedlePosition.Starboard);
            }

            // Drawn last so it uses the needle position the twin check above may have just
            // changed.
            UpdateNeedleAndText(_monitoredSignal, _needlePos);
        }
    }
}
