/*
 * Presenter for the "my view" page. On start it asks the shared BLE link to connect, replaces the
 * characteristic subscription list with sixteen UUIDs, and turns fault-code gathering off. Both
 * settings live on singletons shared with the other captain presenters. Starting this page
 * therefore overrides what the status page requested, and the status page turns fault codes back
 * on when it starts. Stopping does nothing, so the settings stay until another presenter changes
 * them.
 */
using System.Collections.Generic;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.FaultCodes;

namespace SelneVio.Android.CaptainView.CaptainMyView
{
    internal class MyViewCaptainPresenter : IPresenter
    {
        private IView _view;

        public MyViewCaptainPresenter(IView view)
        {
            _view = view;
        }

        public void OnStart()
        {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            StartSubscribtion();
        }

        private void StartSubscribtion()
        {
            var sampleSignals = new List<string>() {
                "fb3d8140-605e-408c-95d9-3cfdad60d82f",
                "fb3d8090-605e-408c-95d9-3cfdad60d82f",
                "fb3d8010-605e-408c-95d9-3cfdad60d82f",
                "fb3d80b0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8170-605e-408c-95d9-3cfdad60d82f",
                "fb3d80c0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8080-605e-408c-95d9-3cfdad60d82f",
                "fb3d8020-605e-408c-95d9-3cfdad60d82f",
                "fb3d8030-605e-408c-95d9-3cfdad60d82f",
                "fb3d8060-605e-408c-95d9-3cfdad60d82f",
                "fb3d8180-605e-408c-95d9-3cfdad60d82f",
                "fb3d80a0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8050-605e-408c-95d9-3cfdad60d82f",
                "fb3d80e0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8040-605e-408c-95d9-3cfdad60d82f",
                "fb3d80d0-605e-408c-95d9-3cfdad60d82f"
            };

            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = sampleSignals;
            Singleton<FaultCodeHandlerGatherer>.Instance.SubscribeToFaultCodes = false;
        }

        public void OnStop()
        {
        }
    }
}
