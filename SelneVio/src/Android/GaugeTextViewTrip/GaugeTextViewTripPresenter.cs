/*
 * Supplies one text gauge with its value. SetGaugeType picks the port and starboard signals from
 * SignalDatabase for the chosen content type, sends the unit and title to the view and draws the
 * value at once. Between OnStart and OnStop it is subscribed to BLE signal updates and to both
 * unit-preference events. Each of these re-renders by formatting the two current signal values
 * through UnitsRepresentation. OnStart and OnStop must stay paired, since each OnStart adds one
 * more subscription per event, and every entry point returns early while the view is not attached.
 */
using System;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Android.GaugeTextViewTrip
{
    public class GaugeTextViewTripPresenter : IPresenter
    {
        readonly IView _view;
        /// <summary>
        /// Port-side signal; the starboard one below is passed along with it to the formatter in
        /// SignalsUpdated.
        /// </summary>
        Signal _monitoredSignal;
        Signal _monitoredSignalStarboard;
        /// <summary>
        /// Decides which text field of the view receives the formatted value.
        /// </summary>
        private NeedlePosition _needlePos;
        private EngineInstallation _installation;
        private TripComputerContentType _contentType;
        

        public GaugeTextViewTripPresenter(IView view)
        {
            _view = view;
        }

        public void OnStart()
        {
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += SignalsUpdated;
            UserSettings.PreferenceDistanceMeasurementSystemChanged += DistanceUnitChanged;
            UserSettings.PreferenceOverallMeasurementSystemChanged += OverallUnitChanged;

            // Refreshes unit and value right away instead of waiting for the next event; before
            // SetGaugeType has run, _contentType is its default and both signals are null.
            DistanceUnitChanged(null, null);
            
        }

        public void OnStop()
        {
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= SignalsUpdated;
            UserSettings.PreferenceDistanceMeasurementSystemChanged -= DistanceUnitChanged;
            UserSettings.PreferenceOverallMeasurementSystemChanged -= OverallUnitChanged;
        }

        public void SetGaugeType(TripComputerContentType type)
        {
            // A call while detached changes nothing, so the previous signals and type stay in
            // effect.
            if (!_view.IsAddedToActivity()) return;
            
            _contentType = type;
            
            // Each listed case sets a Single installation and Single needle, so the value lands in
            // the center field with both engines' signals handed over for one formatted string; a
            // type not listed keeps the previous signals.
            switch (type)
            {
                case TripComputerContentType.AverageFuelEconomy:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.AverageFuelEconomyPort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.AverageFuelEconomyStarboard;
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;
                case TripComputerContentType.DistanceToEmpty:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.DistanceToEmptyPort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.DistanceToEmptyStarboard;
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;
                case TripComputerContentType.FuelEconomy:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.FuelEconomyPort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.FuelEconomyStarboard;
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;
                case TripComputerContentType.TimeToEmpty:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.TimeToEmptyFuelPort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.TimeToEmptyFuelStarboard;
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;
                case TripComputerContentType.TripDistance:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.TripDistancePort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.TripDistanceStarboard;
                    _installation = EngineInstallation.Single;                    
                    _needlePos = NeedlePosition.Single;
                    break;
                case TripComputerContentType.FuelUsed:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.FuelUsedPort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.FuelUsedStarboard;
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;
                case TripComputerContentType.FuelRate:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.FuelRatePort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.FuelRateStarboard;
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;
                case TripComputerContentType.AverageFuelRate:
                    _monitoredSignal = Singleton<SignalDatabase>.Instance.AverageFuelRatePort;
                    _monitoredSignalStarboard = Singleton<SignalDatabase>.Instance.AverageFuelRateStarboard;
                    _installation = EngineInstallation.Single;
                    _needlePos = NeedlePosition.Single;
                    break;
            }
            
            _view.SetUnit(UnitsRepresentation.GetTripComputerUnitFor(type));
            _view.SetGaugeType(type, _installation);
            
            // Draws the value immediately with the new signals rather than after the next BLE
            // update.
            SignalsUpdated(null, null);
        }

        /// <summary>
        /// The event arguments are ignored: it reads the current SignalValue of both stored
        /// signals, and a signal not yet chosen becomes null through ?. instead of throwing here.
        /// </summary>
        void SignalsUpdated(object sender, SignalUpdatedEventArgs e)
        {
            if ( !_view.IsAddedToActivity() ) return;

            String text = UnitsRepresentation.GetTripComputerValueFor(_contentType, (float?)_monitoredSignal?.SignalValue, (float?)_monitoredSignalStarboard?.SignalValue );
            
            _view.SetTextValue(_needlePos, text);
        }
        
        /// <summary>
        /// Both unit handlers do the same work: they fetch the unit label for the current type
        /// again and re-render the value, so label and value are produced again after the
        /// preference changes.
        /// </summary>
        void DistanceUnitChanged(object sender, EventArgs args)
        {
            if ( !_view.IsAddedToActivity() ) return;

            _view.SetUnit(UnitsRepresentation.GetTripComputerUnitFor(_contentType));
            SignalsUpdated(null, null);
        }

        void OverallUnitChanged(object sender, EventArgs args)
        {
            if ( !_view.IsAddedToActivity() ) return;
            
            _view.SetUnit(UnitsRepresentation.GetTripComputerUnitFor(_contentType));
            SignalsUpdated(null, null);
        }
    }
}
