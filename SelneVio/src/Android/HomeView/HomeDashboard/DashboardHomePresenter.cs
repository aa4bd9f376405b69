/*
 * Feeds the dashboard view with engine hours, fuel levels, the active boat image and, on tablets,
 * the latest journey. OnStart pushes the current values at once, then subscribes to active boat
 * changes, signal updates and, on tablets, journey updates; OnStop removes the same handlers.
 * Values come from SignalDatabase: live values while BLE is connected and last valid values
 * otherwise. Whether both sides of each port and starboard pair have values decides if the view
 * shows a single or a twin layout.
 */
using Serilog;
using System;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.FaultCodes;
using SelneVio.Shared.Settings;
using SelneVio.Shared.SignalLogsDatabase;
using SelneVio.Shared.Units;

namespace SelneVio.Android.HomeView.HomeDashboard {
    internal class DashboardHomePresenter : IPresenter {
        private readonly IView _view;
        /// <summary>
        /// Latest journey fetched by PopulateJourney.
        /// </summary>
        private Journey _journey;

        public DashboardHomePresenter(IView view) {
            _view = view;
        }

        /// <summary>
        /// Calls the handlers directly with null arguments so the view is filled before the first
        /// event arrives; null args make HandleUpdatedSignals refresh both fuel and hours.
        /// </summary>
        public void OnStart() {
            ActiveBoatChanged(null, null);
            UserSettings.PreferenceActiveBoatChanged += ActiveBoatChanged;
            SubscribeSignals();
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += HandleUpdatedSignals;

            // Journeys appear only in the tablet layout, so phones neither subscribe nor query the
            // database.
            if (App.IsTablet) {
                Singleton<DatabaseController>.Instance.JourneysUpdated += JourneysUpdated;
                PopulateJourney();
            }

            HandleUpdatedSignals(null, null);
        }

        /// <summary>
        /// With no active boat there is nothing to look up.
        /// </summary>
        private void JourneysUpdated(object sender, EventArgs e) {
            if (UserSettings.ActiveBoat == null) {
                return;
            }
            else {
                PopulateJourney();
            }
        }

        /// <summary>
        /// async void: exceptions are not returned to the caller. The view is checked both before
        /// and after the await.
        /// </summary>
        private async void PopulateJourney() {
            if (!_view.IsAddedToActivity()) {
                return;
            }
            else {
                _journey = await Singleton<DatabaseController>.Instance.GetLatestJourneyWithPositionLogAsync(UserSettings.ActiveBoat?.ID);

                if (_journey == null || !_view.IsAddedToActivity()) {
                    return;
                }
                else {
                    _view.SetJourneyName(_journey.Name);
                }
                // Compares whole dates only. For example, a start at 23:50 yesterday gives a
                // difference of exactly one day and shows Yesterday, while a start two days back
                // shows the long date. A null StartTime gives a null difference, which matches
                // neither case, so DateTime is sent with a null string.
                DateTime? startTime = _journey.StartTime;
                var lastJourneyDate = startTime?.Date;
                if (lastJourneyDate == DateTime.Today) {
                    _view.SetJourneyDate(DateType.Today, null);
                }
                else {
                    var now = DateTime.Today;
                    lastJourneyDate = startTime?.Date;
                    var difference = now - lastJourneyDate;
                    if (difference == TimeSpan.FromDays(1)) {
                        _view.SetJourneyDate(DateType.Yesterday, null);
                    }
                    else {
                        _view.SetJourneyDate(DateType.DateTime, startTime?.ToLongDateString());
                    }
                }
            }
        }

        /// <summary>
        /// Removing a handler that was never added, as for JourneysUpdated on phones, has no
        /// effect. The flags set by SubscribeSignals are left as they are.
        /// </summary>
        public void OnStop() {
            UserSettings.PreferenceActiveBoatChanged -= ActiveBoatChanged;
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= HandleUpdatedSignals;
            Singleton<DatabaseController>.Instance.JourneysUpdated -= JourneysUpdated;
        }

        /// <summary>
        /// Without an active boat the current image stays. Neither argument is read, so OnStart can
        /// call this with nulls.
        /// </summary>
        private void ActiveBoatChanged(object sender, EventArgs e) {
            if (UserSettings.ActiveBoat != null) {
                var imgUri = ImageHandler.GetBoatImageUri(UserSettings.ActiveBoat);
                _view.SetActiveBoatImage(imgUri);
            }
        }

        /// <summary>
        /// Static, because it only sets shared flags on the singletons: it asks BLE to connect and
        /// turns fault-code subscription off.
        /// </summary>
        private static void SubscribeSignals() {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;

            Singleton<FaultCodeHandlerGatherer>.Instance.SubscribeToFaultCodes = false;
        }

        private void HandleUpdatedSignals(object sender, SignalUpdatedEventArgs args) {
            // args is null on the direct call from OnStart, which makes both checks below pass.
            var updatedSignals = args?.UpdatedSignals;

            // When not connected, both pairs are redrawn from LastValidValue on every call,
            // whatever signals were listed.
            if (Singleton<BLECommunication>.Instance.StateMachine != BLECommunication.BLEHandlerStates.Connected) {
                double? engineHoursPort = Singleton<SignalDatabase>.Instance.EngineHoursPort.LastValidValue;
                double? engineHoursStarboard = Singleton<SignalDatabase>.Instance.EngineHoursStarboard.LastValidValue;
                SetValues(engineHoursPort, engineHoursStarboard, VesselStatusContentType.EngineHours);

                var fuelLevePort = Singleton<SignalDatabase>.Instance.FuelLevelPort.LastValidValue;
                var fuelLevelStarboard = Singleton<SignalDatabase>.Instance.FuelLevelStarboard.LastValidValue;
                SetValues(fuelLevePort, fuelLevelStarboard, VesselStatusContentType.Fuel);

                return;
            }

            // While connected, each pair is redrawn from the live SignalValue only if one of its
            // two signals is in the update, or on the initial null call.
            if (updatedSignals == null || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.EngineHoursPort) ||
                updatedSignals.Contains(Singleton<SignalDatabase>.Instance.EngineHoursStarboard)) {
                double? engineHoursPort = Singleton<SignalDatabase>.Instance.EngineHoursPort.SignalValue;
                double? engineHoursStarboard = Singleton<SignalDatabase>.Instance.EngineHoursStarboard.SignalValue;
                SetValues(engineHoursPort, engineHoursStarboard, VesselStatusContentType.EngineHours);
            }

            if (updatedSignals == null || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelLevelPort) ||
                updatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelLevelStarboard)) {
                var fuelLevePort = Singleton<SignalDatabase>.Instance.FuelLevelPort.SignalValue;
                var fuelLevelStarboard = Singleton<SignalDatabase>.Instance.FuelLevelStarboard.SignalValue;
                SetValues(fuelLevePort, fuelLevelStarboard, VesselStatusContentType.Fuel);
            }
        }

        /// <summary>
        /// Formats each side with its unit, then picks the layout, which is single if either side
        /// is null. For example, port 12.5 and starboard null give single showing the port text;
        /// port 3 and starboard 4 give twin with both texts. When both are null, the starboard
        /// text, formatted from null, is shown.
        /// </summary>
        public void SetValues(double? portValue, double? starboardValue, VesselStatusContentType contentType) {
            string sPortValue = UnitsRepresentation.GetValueAndUnit((float?)portValue, contentType);
            string sStarboardValue = UnitsRepresentation.GetValueAndUnit((float?)starboardValue, contentType);

            bool isSingleFuelOrEngine = portValue == null || starboardValue == null;

            switch (contentType) {
                case VesselStatusContentType.Fuel:
                    _view.SetSingleFuelTank(isSingleFuelOrEngine);
                    if (isSingleFuelOrEngine) {
                        var resultSingleValue = starboardValue == null ? sPortValue : sStarboardValue;
                        _view.SetFuelLevel(resultSingleValue, EnginePosition.Single);
                    }
                    else {
                        _view.SetFuelLevel(sPortValue, EnginePosition.Port);
                        _view.SetFuelLevel(sStarboardValue, EnginePosition.Starboard);
                    }
                    break;

                case VesselStatusContentType.EngineHours:
                    _view.SetSingleEngineHours(isSingleFuelOrEngine);
                    if (isSingleFuelOrEngine) {
                        var resultSingleValue = starboardValue == null ? sPortValue : sStarboardValue;
                        _view.SetEngineHours(resultSingleValue, EnginePosition.Single);
                    }
                    else {
                        _view.SetEngineHours(sPortValue, EnginePosition.Port);
                        _view.SetEngineHours(sStarboardValue, EnginePosition.Starboard);
                    }
                    break;
            }
        }
    }
}
