/*
 * Acts as a shared hub for parameter handlers. It passes offline fault code events raised anywhere
 * on to its subscribers. It also forwards an EVC About refresh request to every dongle's parameter
 * handler.
 */
using System;
using System.Runtime.CompilerServices;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;

namespace SelneVio.Shared.Parameters
{
    public class ParameterHandlerGatherer : Singleton<ParameterHandlerGatherer>
    {
        public event EventHandler<OfflineFaultCodeReceivedEventArgs> OfflineFaultCodeReceived;

        public ParameterHandlerGatherer() : base()
        {
        }

        public void RaiseOfflineFaultCodeReceived(object sender, OfflineFaultCodeReceivedEventArgs eventArgs)
        {
            // The null-conditional call means raising the event with no subscribers does nothing.
            // The sender is passed through as given.
            OfflineFaultCodeReceived?.Invoke(sender, eventArgs);
        }

        public void RequestRefreshEVCAbout()
        {
            // Each dongle known to the BLE communication singleton gets the request. With no
            // dongles, nothing is sent.
            foreach (var dongle in Singleton<BLECommunication>.Instance.dongles)
            {
                dongle.parameterHandler.RequestRefreshEVCAbout();
            }
        }
    }

    public class OfflineFaultCodeReceivedEventArgs : EventArgs
    {
        public readonly FaultCodeParameterMessage OfflineFaultCode;

        public OfflineFaultCodeReceivedEventArgs(FaultCodeParameterMessage offlineFaultCode)
        {
            OfflineFaultCode = offlineFaultCode;
        }
    }
}
