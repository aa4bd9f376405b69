/*
 * Feeds the captain dashboard from shared singletons. OnStart asks the BLE layer for a connection
 * and a set of characteristic subscriptions, turns on fault-code subscription, and hooks
 * fault-code, signal, BLE state and dongle-version events. Fault-code and dongle-version changes
 * recompute the status badge. Every BLE state change, and each signal update that touches either
 * fuel level, publishes both fuel levels through the static ValuesUpdated event and may ask the
 * view to redraw the RPM gauge. OnStop removes the four handlers but leaves the connection request
 * and the subscriptions set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using SelneVio.Android.GaugeView;
using SelneVio.Android.HorizontalFuelView;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.FaultCodes;
using SelneVio.Shared.Settings;

namespace SelneVio.Android.CaptainView.CaptainDashboard
{
    class DashboardCaptainPresenter : IPresenter
    {
        private readonly IView _view;

        /// <summary>
        /// Records whether the starboard fuel level last had a value, so the gauge is redrawn only
        /// when that changes.
        /// </summary>
        private bool _isTwin;

        /// <summary>
        /// Static, so a listener gets values from whichever presenter instance is running and must
        /// remove its own handler.
        /// </summary>
        public static event EventHandler<FuelBarEventArgs> ValuesUpdated;

        public DashboardCaptainPresenter(IView view) { _view = view; }

        public void OnStart()
        {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            // Sets the badge at once from the current list, before the change handler is attached.
            UpdateCaptainDashboardStatusView(Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.ToList().Count);
            Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.CollectionChanged += FaultCodesList_CollectionChanged;
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += SignalsWereUpdated;
            Singleton<BLECommunication>.Instance.StateMachineChanged += BleCommunicationStatusChanged;
            DongleSoftwareVersionMemory.DongleSoftwareVersionChanged += DongleSoftwareVersionChanged;
            StartSubscription();
            
            StartSubscription();

            // Aligns _isTwin with the current starboard value; on the first start with a value
            // present this triggers one redraw.
            RedrawEngineSpeedGaugeWhenNeeded(Singleton<SignalDatabase>.Instance.FuelLevelStarboard.SignalValue);
            // The handler ignores its arguments, so passing null forces one recount after all
            // handlers are attached.
            FaultCodesList_CollectionChanged(null, null);
        }

        private void StartSubscription()
        {
            var characteristics = new List<string>()
            {
                "fb3d8140-605e-408c-95d9-3cfdad60d82f",
                "fb3d8090-605e-408c-95d9-3cfdad60d82f",
                "fb3d8010-605e-408c-95d9-3cfdad60d82f",
                "fb3d80b0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8170-605e-408c-95d9-3cfdad60d82f",
                "fb3d80c0-605e-408c-95d9-3cfdad60d82f",
                "fb3d80f0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8100-605e-408c-95d9-3cfdad60d82f",
                "fb3d8130-605e-408c-95d9-3cfdad60d82f",
                "fb3d8110-605e-408c-95d9-3cfdad60d82f",
                "fb3d8120-605e-408c-95d9-3cfdad60d82f",
                "fb3d8150-605e-408c-95d9-3cfdad60d82f",
                "fb3d8160-605e-408c-95d9-3cfdad60d82f",
                "fb3d8040-605e-408c-95d9-3cfdad60d82f",
                "fb3d80d0-605e-408c-95d9-3cfdad60d82f"
            };
            
            // Replaces the BLE layer's wanted list with these UUIDs; a new list is built on each
            // call.
            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = characteristics;
            Singleton<FaultCodeHandlerGatherer>.Instance.SubscribeToFaultCodes = true;
        }

        private void BleCommunicationStatusChanged(object sender, EventArgs e)
        {
            // Null means no signal filter, so a state change always republishes both fuel levels.
            DelegateDatabaseValues(null);
        }

        private void DongleSoftwareVersionChanged(object sender, EventArgs e)
        {
            UpdateCaptainDashboardStatusView(Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.ToList().Count);
        }

        private void SignalsWereUpdated(object sender, SignalUpdatedEventArgs e)
        {
            DelegateDatabaseValues(e.UpdatedSignals);
        }

        private void DelegateDatabaseValues(List<Signal> updatedSignals)
        {
            // Example: an update holding only engine speed does nothing here; an update holding
            // the port fuel signal publishes both the port and the starboard values.
            if ((updatedSignals == null) || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelLevelPort) ||
                updatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelLevelStarboard))
            {
                var fuelLevelPort = Singleton<SignalDatabase>.Instance.FuelLevelPort.SignalValue;
                var fuelLevelStarboard = Singleton<SignalDatabase>.Instance.FuelLevelStarboard.SignalValue;
                ValuesUpdated?.Invoke(this, new FuelBarEventArgs(fuelLevelPort, fuelLevelStarboard));
                RedrawEngineSpeedGaugeWhenNeeded(fuelLevelStarboard);
            }
        }

        private void RedrawEngineSpeedGaugeWhenNeeded(double? fuelLevelStarboard)
        {
            // Example: with _isTwin false, a starboard reading of 42 sets it true and redraws; a
            // later 40 does nothing; a later null sets it false and redraws again.
            if (fuelLevelStarboard.HasValue && !_isTwin)
            {
                // Casts to the concrete fragment, so this presenter works only with
                // DashboardCaptainFragment as its view.
                _isTwin = true;
                ((DashboardCaptainFragment)_view).RedrawEngineSpeedGauge();
            }
            else if (!fuelLevelStarboard.HasValue && _isTwin)
            {
                _isTwin = false;
                ((DashboardCaptainFragment)_view).RedrawEngineSpeedGauge();
            }
        }

        private void FaultCodesList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateCaptainDashboardStatusView(Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.ToList().Count);
        }

        private void UpdateCaptainDashboardStatusView(int count)
        {
            int sum = count;
            // Example: 3 fault codes plus a new dongle version shows "4"; 0 codes and no new
            // version shows "0".
            if (DongleSoftwareVersionMemory.IsNewDongleSoftwareVersionAvaiable)
                sum++;
            _view.SetStatusView(sum.ToString());
        }

        public void OnStop()
        {
            // Only the handlers are removed; ConnectionWanted and the subscription settings made
            // in OnStart stay as they were.
            Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.CollectionChanged -= FaultCodesList_CollectionChanged;
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= SignalsWereUpdated;
            Singleton<BLECommunication>.Instance.StateMachineChanged -= BleCommunicationStatusChanged;
            DongleSoftwareVersionMemory.DongleSoftwareVersionChanged -= DongleSoftwareVersionChanged;
        }
    }
}
