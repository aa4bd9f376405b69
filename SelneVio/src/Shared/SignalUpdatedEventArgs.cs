using System;
using System.Collections.Generic;
using SelneVio.Platform.Helpers;

namespace SelneVio.Shared
{
    /// <summary>
    /// Lists the signals changed by one update, found from the source UUID; null when no UUID was
    /// given.
    /// </summary>
    public class SignalUpdatedEventArgs : EventArgs
    {
        public readonly List<Signal> UpdatedSignals;

        public SignalUpdatedEventArgs(string uuid)
        {
            if (uuid == null)
            {
                UpdatedSignals = null;
                return;
            }

            try
            {
                // Both steering-angle sources feed one combined rudder signal, so either maps to
                // that single entry.
                if (uuid == "fb3d8060-605e-408c-95d9-3cfdad60d82f" // ct_bcm2ttc_com1_s0
                    || uuid == "fb3d8180-605e-408c-95d9-3cfdad60d82f") // ct_bcm2vt12_com1_s0
                {
                    UpdatedSignals = new List<Signal> { Singleton<SignalDatabase>.Instance.RudderAngleAbsCombined };
                    return;
                }

                // Throws KeyNotFoundException for an unknown UUID, which the catch below handles,
                // leaving the list null.
                UpdatedSignals = Singleton<SignalDatabase>.Instance.SignalUuidDictionary[uuid];
            }

            // hide an occasional index out of range exception
            catch (IndexOutOfRangeException) { }
            catch (KeyNotFoundException) { }
        }
    }
}
