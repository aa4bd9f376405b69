/*
 * Configures BLE for the map screen. On start it asks for a connection, sets the seven
 * characteristic UUIDs to subscribe to and turns fault-code subscription off. OnStop does nothing,
 * so these settings stay in place after the screen stops.
 */
using System.Collections.Generic;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.FaultCodes;

namespace SelneVio.Android.HomeView.HomeMap {
    internal class MapHomePresenter : IPresenter {
        public void OnStart() {
            SubscribeSignals();
        }

        private static void SubscribeSignals() {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            var whatUuidsInterested = new List<string>() {
                "fb3d80d0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8040-605e-408c-95d9-3cfdad60d82f",
                "fb3d8140-605e-408c-95d9-3cfdad60d82f",
                "fb3d8090-605e-408c-95d9-3cfdad60d82f",
                "fb3d8010-605e-408c-95d9-3cfdad60d82f",
                "fb3d80b0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8170-605e-408c-95d9-3cfdad60d82f"
            };
            // Assigns a new list, replacing whatever list the property held before.
            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = whatUuidsInterested;

            Singleton<FaultCodeHandlerGatherer>.Instance.SubscribeToFaultCodes = false;
        }

        public void OnStop() {
        }
    }
}
