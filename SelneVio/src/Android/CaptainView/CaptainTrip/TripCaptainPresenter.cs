/*
 * When started, it asks the shared BLECommunication singleton for a connection and gives it the
 * list of characteristic UUIDs the trip gauges want subscribed. It also turns off fault-code
 * subscription on the FaultCodeHandlerGatherer singleton. The view passed in is not kept, and
 * stopping does nothing.
 */
using System.Collections.Generic;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.FaultCodes;

namespace SelneVio.Android.CaptainView.CaptainTrip
{
    class TripCaptainPresenter : IPresenter
    {
        public TripCaptainPresenter(IView view)
        {            
        }

        public void OnStart()
        {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            List<string> desiredUUids = new List<string>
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

            // The list is assigned as a whole on every start, not appended to.
            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = desiredUUids;

            Singleton<FaultCodeHandlerGatherer>.Instance.SubscribeToFaultCodes = false;
        }

        public void OnStop()
        {            
        }
    }
}
