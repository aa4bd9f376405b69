/*
 * Wraps one raw fault-code frame together with an optional override for the driveline side. The
 * constructor stores the bytes and, for a 12-byte frame, decodes it into a FaultCode at once; the
 * count and index helpers read the two header bytes that FaultCode skips.
 */
using Newtonsoft.Json;

namespace SelneVio.Platform.FaultCodes
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FaultCodeBLEMessage
    {
        public enum DrivelineSource
        {
            UseSourceFromFrame,
            Port,
            Starboard
        }

        /// <summary>
        /// Byte 0 holds the fault-code count and byte 1 the index, and FaultCode decodes its fields
        /// from byte 2 on.
        /// </summary>
        [JsonProperty("data")]
        public readonly byte[] data;
        [JsonProperty("drivelineSource")]
        public readonly DrivelineSource drivelineSource;

        /// <summary>
        /// Has no JsonProperty attribute, so with opt-in serialization it is not written to JSON.
        /// </summary>
        public readonly FaultCode faultcode;

        /// <summary>
        /// Returns 0 for an empty array.
        /// </summary>
        public int FaultCodesCount
        {
            get
            {
                if (data.Length > 0)
                {
                    return data[0];
                }
                else
                    return 0;
            }
        }

        public int FaultCodesIndex
        {
            get
            {
                if (data.Length > 0)
                {
                    return data[1];
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// data and drivelineSource are assigned before the FaultCode is built because its
        /// constructor decodes them through this object immediately. Only 12-byte frames get a
        /// fault code; any other length leaves faultcode null.
        /// </summary>
        public FaultCodeBLEMessage(byte[] data, DrivelineSource drivelineSource = DrivelineSource.UseSourceFromFrame)
        {
            this.data = data;
            this.drivelineSource = drivelineSource;

            if (data.Length == 12)
            {
                faultcode = new FaultCode(this);
            }
            else
            {
                faultcode = null;
            }
        }

    }
}
