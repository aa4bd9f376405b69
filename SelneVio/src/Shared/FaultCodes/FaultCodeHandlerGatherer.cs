/*
 * Holds state shared by all FaultCodeHandler instances: the subscribe switch their loops read on
 * each pass, and one combined list of active fault codes from every dongle.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.FaultCodes;

namespace SelneVio.Shared.FaultCodes
{
    public class FaultCodeHandlerGatherer : Singleton<FaultCodeHandlerGatherer>
    {
        public FaultCodeHandlerGatherer()
        {
        }

        /// <summary>
        /// Off until set, so no handler syncs fault codes by default.
        /// </summary>
        public bool SubscribeToFaultCodes { get; set; } = false;
        public ObservableCollection<FaultCode> FaultCodesList = new ObservableCollection<FaultCode>(new List<FaultCode>());
    }
}
