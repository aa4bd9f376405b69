/*
 * Feeds the captain's status page. OnStart asks the shared BLE link to connect and replaces the
 * subscription list with nine UUIDs. It also enables fault-code gathering and attaches handlers
 * for link-state changes, signal updates and fault-list changes. It then runs those handlers once,
 * so the page shows current state before any event arrives. Fault codes are copied into a private
 * snapshot that backs the adapter's count, row binding and clicks. OnStop detaches the three
 * handlers but leaves the connection request and subscriptions in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneVio.Android.Utilities;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.FaultCodes;
using SelneVio.Shared.Settings;

namespace SelneVio.Android.CaptainView.CaptainStatus
{
    internal class StatusCaptainPresenter : IPresenter
    {
        private readonly IView _view;
        /// <summary>
        /// Starts empty so the adapter can ask for a count before the first snapshot is taken.
        /// </summary>
        private List<FaultCode> _faultCodes = new List<FaultCode>();

        public StatusCaptainPresenter(IView view)
        {
            _view = view;
        }

        public void OnStart()
        {
            SubscribeSignals();
            // Called directly to take the initial snapshot; the handler ignores its sender and
            // arguments.
            FaultCodesList_CollectionChanged(this, EventArgs.Empty);
            // Null arguments are fine because the handler reads the link state straight from the
            // BLE singleton.
            HandleBleCommunicationStatusChanged(null, null);
            _view.ShowInterfaceUpdateSection(DongleSoftwareVersionMemory.IsNewDongleSoftwareVersionAvaiable);
        }

        public void OnStop()
        {
            UnsubscribeSignals();
        }

        private void SubscribeSignals()
        {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;

            var sampleSignals = new List<string>() {
                "fb3d80d0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8040-605e-408c-95d9-3cfdad60d82f",
                "fb3d8140-605e-408c-95d9-3cfdad60d82f",
                "fb3d8090-605e-408c-95d9-3cfdad60d82f",
                "fb3d8010-605e-408c-95d9-3cfdad60d82f",
                "fb3d80b0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8170-605e-408c-95d9-3cfdad60d82f",
                "fb3d80c0-605e-408c-95d9-3cfdad60d82f",
                "fb3d5000-605e-408c-95d9-3cfdad60d82f",
            };

            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = sampleSignals;
            Singleton<BLECommunication>.Instance.StateMachineChanged += HandleBleCommunicationStatusChanged;
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += HandleSignalsWereUpdated;
            Singleton<FaultCodeHandlerGatherer>.Instance.SubscribeToFaultCodes = true;
            Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.CollectionChanged +=
                FaultCodesList_CollectionChanged;
        }

        private void HandleSignalsWereUpdated(object sender, SignalUpdatedEventArgs e)
        {
            UpdateStatusValues(e.UpdatedSignals);
        }

        private void HandleBleCommunicationStatusChanged(object sender, EventArgs e)
        {
            // Any state other than Connected, such as one still connecting, counts as unavailable.
            var show = Singleton<BLECommunication>.Instance.StateMachine != BLECommunication.BLEHandlerStates.Connected;
            _view.ShowStatusNotAvailable(show);
            // Null makes UpdateStatusValues refresh unconditionally, so the Bluetooth icon follows
            // the new state even when no signal changed.
            UpdateStatusValues(null);
        }

        private void UpdateStatusValues(List<Signal> updatedSignals)
        {
            // A signal update refreshes the icons only when it includes the multilink status
            // signal; an update carrying only other signals leaves them unchanged.
            if (updatedSignals == null || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.DongleStatusMultilink))
            {
                var rawDongleStatusMultilink = Singleton<SignalDatabase>.Instance.DongleStatusMultilink.SignalValue;
                var rawStatusNMEA2000 = Singleton<SignalDatabase>.Instance.DongleStatusNMEA2000.SignalValue;

                bool dongleStatusMultilink = MapDouble(rawDongleStatusMultilink);
                bool dongleStatusNMEA2000 = MapDouble(rawStatusNMEA2000);
                bool bluetoothIsConnected = Singleton<BLECommunication>.Instance.StateMachine == BLECommunication.BLEHandlerStates.Connected;
                _view.SetConnectionStatus(bluetoothIsConnected, dongleStatusMultilink, dongleStatusNMEA2000);
            }
        }

        /// <summary>
        /// A link counts as healthy only when its value is exactly 1; null, 0 or 2 all map to
        /// false.
        /// </summary>
        private bool MapDouble(double? value)
        {
            if (value == null)
                return false;

            if (!value.Value.Equals(1))
                return false;
            return true;
        }

        private void FaultCodesList_CollectionChanged(object sender, EventArgs e)
        {
            // ToList copies the shared collection, so adapter positions stay stable until the next
            // change event replaces the snapshot.
            _faultCodes =
                   Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.ToList();
            _view.NotifyAdapterDataSetChanged();
        }

        private void UnsubscribeSignals()
        {
            Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.CollectionChanged -=
                FaultCodesList_CollectionChanged;
            Singleton<BLECommunication>.Instance.StateMachineChanged -= HandleBleCommunicationStatusChanged;
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= HandleSignalsWereUpdated;
        }

        public void OnBindFaultCodeRowViewAtPosition(IFaultCodeViewRow faultCodeViewRow, int position)
        {
            // Position must be below GetFaulCodeRowsCount; it indexes the snapshot, not the live
            // shared list.
            faultCodeViewRow.SetTitle(_faultCodes[position].HeaderText);
            faultCodeViewRow.SetIcon(_faultCodes[position].FaultIcon);
            faultCodeViewRow.SetEngineHoursWhenActivated(_faultCodes[position].EngineHoursWhenActivatedAsString);
        }

        public int GetFaulCodeRowsCount()
        {
            return _faultCodes.Count;
        }

        public void OnFaultCodeClick(int position)
        {
            _view.OpenDetailedFaultCode(_faultCodes[position]);
        }

        public void ComposeEmail()
        {
            // Falls back to an empty address when no preferred dealer is set.
            var dealer = UserSettings.PreferedDealerEmail ?? "";
            var subject = MailComposer.GetSubject(MailComposer.FaultCodeMail.Active, null);
            var body = MailComposer.GetBody(MailComposer.FaultCodeMail.Active, null, true);
            _view.SendEmail(dealer, subject, body);
        }
    }
}
