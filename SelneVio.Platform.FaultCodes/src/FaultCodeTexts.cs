/*
 * Looks up a fault code description in a shared static list by filtering on the code's format and
 * that format's key fields, returning the first match or null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelneVio.Platform.FaultCodes
{
    public static partial class FaultCodeTexts
    {
        /// <summary>
        /// Must be assigned before any lookup runs, since each method enumerates it directly and
        /// throws while it is null.
        /// </summary>
        public static List<FaultCodeInfo> FaultCodeTextsDb;

        public static FaultCodeInfo GetJ1587FaultCodeInfo(int MID, int diagCodeNr, int FMI)
        {
            return FaultCodeTextsDb.Where(i => i.DTC_Format == FaultCode.DTC_Format.J1587_CPAC && i.J1587_MID == MID && i.J1587_DiagCodeNr == diagCodeNr && i.J1587_FMI == FMI).FirstOrDefault();
        }

        public static FaultCodeInfo GetISO15031FaultCodeInfo(FaultCode.Node ISO_ECU, int ISO_DTC)
        {
            return FaultCodeTextsDb.Where(i => i.DTC_Format == FaultCode.DTC_Format.ISO_15031 && i.ISO_ECU == ISO_ECU && i.ISO_DTC == ISO_DTC).FirstOrDefault();
        }
        public static FaultCodeInfo GetJ1939FaultCodeInfo(int J1939_SPN, int J1939_FMI)
        {
            return FaultCodeTextsDb.Where(i => i.DTC_Format == FaultCode.DTC_Format.J1939 && i.J1939_SPN == J1939_SPN && i.J1939_FMI == J1939_FMI).FirstOrDefault();
        }

        /// <summary>
        /// Uses the same SPN and FMI fields as the J1939 lookup but matches only DM1 entries.
        /// </summary>
        public static FaultCodeInfo GetDM1FaultCodeInfo(int J1939_SPN, int J1939_FMI)
        {
            return FaultCodeTextsDb.Where(i => i.DTC_Format == FaultCode.DTC_Format.DM1 && i.J1939_SPN == J1939_SPN && i.J1939_FMI == J1939_FMI).FirstOrDefault();
        }
    }
}
