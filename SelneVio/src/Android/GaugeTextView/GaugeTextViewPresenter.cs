/*
 * Feeds values to the text gauge view. It picks a main signal and an optional starboard signal for
 * the content type, and formats their values for the view. Between OnStart and OnStop it listens
 * for BLE signal updates and measurement-system changes. SetGaugeType always resets to a single
 * layout. The layout switches to twin once the starboard signal has a value, and after that the
 * main signal is written to the port field. Each entry point returns early when the view is not
 * attached.
 */
using System;
using System.Linq;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Android.GaugeTextView
{
    public class GaugeTextViewPresenter : IPresenter
    {
        readonly IView _view;
        /// <summary>
        /// The main signal is shown at _needlePos, which is Single until twin mode starts and Port
        /// after that.
        /// </summary>
        private Signal _monitoredSignal;
        private NeedlePosition _needlePos;
        /// <summary>
        /// Null for Depth, which has only one signal.
        /// </summary>
        private Signal _monitoredSignalStarboard;
        private EngineInstallation _installation;
        private GaugeContentType _contentType;

        public GaugeTextViewPresenter(IView view)
        {
            _view = view;
        }

        public void OnStart()
        {
            // These subscriptions must be undone in OnStop. ForceValueRefresh shows the current
            // values at once instead of waiting for the next update.
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += SignalsUpdated;
            UserSettings.PreferenceOverallMeasurementSystemChanged += OverallUnitChanged;
            ForceValueRefresh();
        }

        public void OnStop()
        {
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= SignalsUpdated;
            UserSettings.PreferenceOverallMeasurementSystemChanged -= OverallUnitChanged;
        }
        /// <summary>
        /// Every listed type resets the gauge to Single. An unlisted type still sets _contentType
        /// but keeps the previous signals.
        /// </summary>
        public void SetGaugeType(GaugeContentType type)
        {
            if (!_view.IsAddedToActivity()) return;

            _contentType = type;
            switch (type)
            {
                case GaugeContentType.Voltage:
                    {
                        _monitoredSignal = Singleton<SignalDatabase>.Instance.BatteryVoltagePort;
                        _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.BatteryVoltageStarboard;
                        _installation = EngineInstallation.Single;
                        _needlePos = NeedlePosition.Single;
                        break;
                    }
                case GaugeContentType.Depth:
                    {
                        _monitoredSignal = Singleton<SignalDatabase>.Instance.CurrentDepthVessel;
                        _monitoredSignalStarboard = null;
                        _installation = EngineInstallation.Single;
                        _needlePos = NeedlePosition.Single;
                        break;
                    }
                case GaugeContentType.PowerTrim:
                    {
                        _monitoredSignal = Singleton<SignalDatabase>.Instance.PowerTrimAnglePort;
                        _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.PowerTrimAngleStarboard;
                        _installation = EngineInstallation.Single;
                        _needlePos = NeedlePosition.Single;
                        break;
                    }
                case GaugeContentType.PowerTrimRelative:
                    {
                        _monitoredSignal = Singleton<SignalDatabase>.Instance.PowerTrimRelPort;
                        _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.PowerTrimRelStarboard;
                        _installation = EngineInstallation.Single;
                        _needlePos = NeedlePosition.Single;
                        break;
                    }
            }
            // The view gets the single layout first, and ForceValueRefresh switches it to twin if
            // the starboard signal already has a value.
            _view.SetGaugeType(type, _installation);
            ForceValueRefresh();
        }

        /// <summary>
        /// A null update list means refresh both monitored signals. That branch writes values but
        /// never switches the layout to twin.
        /// </summary>
        void SignalsUpdated(object sender, SignalUpdatedEventArgs e)
        {
            if (!_view.IsAddedToActivity()) return;
            if (e.UpdatedSignals==null)
            {
                if (_monitoredSignal != null) updateTextValue(_monitoredSignal, _needlePos);
                if (_monitoredSignalStarboard != null) updateTextValue(_monitoredSignalStarboard, NeedlePosition.Starboard);
                return;
            }
            //Update the STARBOARD values first so that we can set
            if (_monitoredSignalStarboard != null && e.UpdatedSignals.Contains(_monitoredSignalStarboard))
            {
                // A starboard value turns on twin mode and moves the main signal to the port
                // field. The view's SetGaugeType is called again on each such update.
                if (_monitoredSignalStarboard.SignalValue != null)
                {
                    //force update to draw twin

                    _installation = EngineInstallation.Twin;
                    _view.SetGaugeType(_contentType, _installation);
                    _needlePos = NeedlePosition.Port;

                    updateTextValue(_monitoredSignalStarboard, NeedlePosition.Starboard);
                }
                else
                {
                    // If the starboard signal lost its value while in twin mode, the gauge stays
                    // twin and updateTextValue shows "--" there.
                    if (_installation == EngineInstallation.Twin)
                    {
                        updateTextValue(_monitoredSignalStarboard, NeedlePosition.Starboard);
                    }
                }
            }

            // This runs after the starboard step, so a switch to twin in the same update already
            // sends the main value to the port field.
            if (e.UpdatedSignals.Contains(_monitoredSignal))
            {
                updateTextValue(_monitoredSignal, _needlePos);
            }
        }

        /// <summary>
        /// A missing value shows "--". Depth is converted to feet under the Imperial setting and to
        /// meters otherwise, while other types are shown unconverted. The unit's short string is
        /// appended to the value.
        /// </summary>
        private void updateTextValue(Signal signal, NeedlePosition needlePos)
        {
            if (!_view.IsAddedToActivity()) return;
            var meas = signal.SignalValue;
            if (!meas.HasValue)
            {
                _view.SetTextValue(needlePos, "--");
                return;
            }

            double? convertedValue;
            string displayValueText;
            if (_contentType == GaugeContentType.Depth)
            {
                UnitsRepresentation.Unit systemUnit;
                UserSettings.OverallMeasurementSystem overallMeasurementSystem = UserSettings.PreferenceOverallMeasurementSystem;
                switch (overallMeasurementSystem)
                {
                    case UserSettings.OverallMeasurementSystem.Imperial:
                        systemUnit = UnitsRepresentation.Unit.Feet;
                        break;
                    default:
                        systemUnit = UnitsRepresentation.Unit.Meters;
                        break;
                }

                convertedValue = UnitsRepresentation.GetConvertedDistance(meas, systemUnit);
                // GetConvertedDistance returns a nullable double, which is cast to float for
                // formatting.
                displayValueText = UnitsRepresentation.GetDisplayValue((float)convertedValue, _contentType);
                
            }
            else
            {
                convertedValue = meas;
                displayValueText = UnitsRepresentation.GetDisplayValue((float)convertedValue, _contentType);
            }

            // The unit suffix depends only on the content type, not on the measurement system
            // chosen above.
            var unit = UnitsRepresentation.GetGaugeUnitShortString(GaugeValueUnitUtil.GetGaugeValueUnit(_contentType));
            string text = displayValueText + unit;
            _view.SetTextValue(needlePos, text);
        }
        /// <summary>
        /// Uses the same twin logic as SignalsUpdated, but with the current signal values instead
        /// of an update list. Starboard is handled first so _needlePos is already Port before the
        /// main signal is written.
        /// </summary>
        private void ForceValueRefresh()
        {
            if (!_view.IsAddedToActivity()) return;
            if (_monitoredSignalStarboard != null && _monitoredSignalStarboard.SignalValue != null)
            {
                _installation = EngineInstallation.Twin;
                _view.SetGaugeType(_contentType, _installation);
                _needlePos = NeedlePosition.Port;
                updateTextValue(_monitoredSignalStarboard, NeedlePosition.Starboard);
            }
            else
            {
                if (_installation == EngineInstallation.Twin)
                {
                    updateTextValue(_monitoredSignalStarboard, NeedlePosition.Starboard);
                }
            }
            if (_monitoredSignal != null)
            {
                updateTextValue(_monitoredSignal, _needlePos);
            }
        }
        /// <summary>
        /// Only depth values depend on the measurement system, so other types are not redrawn.
        /// </summary>
        private void OverallUnitChanged(object sender, EventArgs e)
        {
            if (_contentType == GaugeContentType.Depth)
            {
                ForceValueRefresh();
            }
        }

    }
}
