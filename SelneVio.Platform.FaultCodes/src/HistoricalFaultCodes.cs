using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;
using System.Linq;

namespace SelneVio.Platform.FaultCodes
{
    /// <summary>
    /// This class collects all the fault codes that have been shown.
    /// The list is persisted in the app settings.
    /// </summary>
    public static class HistoricalFaultCodes
    {
        /// <summary>
        /// Raised if the list of fault codes has changed.
        /// </summary>
        public static event System.EventHandler HistoricalFaultCodesChanged;

        /// <summary>
        /// All the fault codes stored in the historical list.
        /// </summary>
        public static List<FaultCode> HistoricalFaultCodeList
        {
            get
            {
                List<FaultCode> outList = null;
                string jsonList = AppSettings.GetValueOrDefault(HistoricalFaultCodesKey, HistoricalFaultCodesKeyDefault);
                if (jsonList != null)
                {
                    // If the stored JSON deserializes to null, the fallback below still returns an
                    // empty list, so callers never get null.
                    outList = JsonConvert.DeserializeObject<List<FaultCode>>(jsonList);
                }
                return outList ?? new List<FaultCode>();
            }
            set
            {
                string json = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(HistoricalFaultCodesKey, json);
            }
        }

        private const string HistoricalFaultCodesKey = "HistoricalFaultCodes";
        private static readonly string HistoricalFaultCodesKeyDefault = null;

        /// <summary>
        /// Cross-platform settings.
        /// </summary>
        private static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        /// <summary>
        /// Add a fault code to historical list.
        /// Uniqueness is determined by GetHashCode of the fault code.
        /// 
        /// If the fault code is already in the list it's properties might be updated, e.g. EngineHoursWhenActivated. Then the list will be updated.
        /// </summary>
        /// <param name="faultCode">The fault code to add.</param>
        public static void Add(FaultCode faultCode)
        {
            bool hasChanged = false;

            //find an existing fault code with the same hash
            List<FaultCode> storedFaultCodes = HistoricalFaultCodeList;
            // A null fault code is ignored: nothing is saved and no event is raised.
            if (faultCode != null)
            {
                // Matching is by hash code alone, so two distinct codes that collide are treated
                // as one and the second is never stored.
                FaultCode existingFaultCode = storedFaultCodes.FirstOrDefault(f => f.GetHashCode() == faultCode.GetHashCode());
                if (existingFaultCode != null)
                {
                    //update EngineHoursWhenActivated only if it's missing
                    if (!existingFaultCode.EngineHoursWhenActivated.HasValue &&
                        faultCode.EngineHoursWhenActivated.HasValue)
                    {
                        existingFaultCode.EngineHoursWhenActivated = faultCode.EngineHoursWhenActivated;
                        hasChanged = true;
                    }
                }
                else
                {
                    storedFaultCodes.Add(faultCode);
                    hasChanged = true;
                }

                // Listeners fire only when a code was added or its engine hours were filled in, so
                // repeated adds of a known code stay silent.
                if (hasChanged)
                {
                    // The list getter deserializes a fresh copy each time, so edits to
                    // storedFaultCodes persist only through this setter.
                    HistoricalFaultCodeList = storedFaultCodes;

                    //fire event
                    HistoricalFaultCodesChanged?.Invoke(null, null);
                }
            }
        }

        public static void Clear()
        {
            HistoricalFaultCodeList = new List<FaultCode>();
            // Clearing always raises the event, even when the list was already empty.
            HistoricalFaultCodesChanged?.Invoke(null, null);
        }
    }
}
