/*
 * Assembles one fault code from two 18-byte frames. The first frame carries index, count, a
 * missing-data marker and the fault-code payload, and the second carries engine hours. The
 * constructor stores the first frame and AppendMultiFrame1 the second, then checks length and
 * content through the Valid chain. Only when that passes does it cut twelve bytes from the first
 * frame into a FaultCodeBLEMessage and attach engine hours decoded from the second; otherwise
 * faultcode becomes null.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace SelneVio.Platform.FaultCodes
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FaultCodeParameterMessage
    {
        /// <summary>
        /// Only this first frame and drivelineSource are opted into JSON, so the second frame is
        /// not serialized.
        /// </summary>
        [JsonProperty("data")]
        public byte[] dataMultiframe0;
        public byte[] dataMultiframe1;
        [JsonProperty("drivelineSource")]
        public readonly FaultCodeBLEMessage.DrivelineSource drivelineSource;
        /// <summary>
        /// Set by AppendMultiFrame1, and stays null until a second frame arrives that makes the
        /// message valid.
        /// </summary>
        public FaultCode faultcode = null;

        /// <summary>
        /// True only when both frames are present and exactly 18 bytes long.
        /// </summary>
        public bool ValidDataLength
        {
            get
            {
                if (ValidDataLengthMultiframe0 && ValidDataLengthMultiframe1)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        public bool ValidDataLengthMultiframe0
        {
            get
            {
                if (dataMultiframe0 != null && dataMultiframe0.Length == 18)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        public bool ValidDataLengthMultiframe1
        {
            get
            {
                if (dataMultiframe1 != null && dataMultiframe1.Length == 18)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Needs frame 0 at 18 bytes with count and index not 0xFFFF, both frames at 18 bytes, and
        /// byte 6 of frame 0 other than 0xFF.
        /// </summary>
        public bool Valid
        {
            get
            {
                if (!ValidDataMultiframe0 || !ValidDataLength || !ValidContentMultiframe0)
                {
                    return false;
                }
                else
                    return true;
            }
        }

        public bool ValidDataMultiframe0
        {
            get
            {
                if (!ValidDataLengthMultiframe0 || FaultCodesCount == -1 || FaultCodesIndex == -1)
                {
                    return false;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// A 16-bit value in bytes 4 and 5 of frame 0, low byte first, so bytes 03 00 give 3. Both
        /// 0xFFFF and a frame of the wrong length give -1.
        /// </summary>
        public int FaultCodesCount
        {
            get
            {
                if (ValidDataLengthMultiframe0)
                {
                    var count = (dataMultiframe0[5] << 8) + dataMultiframe0[4];
                    if (count == 0xFFFF)
                    {
                        return -1;
                    }
                    else
                        return count;
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// Bytes 2 and 3 of frame 0, low byte first, with the same -1 rules as FaultCodesCount.
        /// </summary>
        public int FaultCodesIndex
        {
            get
            {
                if (ValidDataLengthMultiframe0)
                {
                    var index = (dataMultiframe0[3] << 8) + dataMultiframe0[2];
                    if (index == 0xFFFF)
                    {
                        return -1;
                    }
                    else
                        return index;
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// Bytes 6 to 9 of frame 1 form a 32-bit raw value divided by 20, so raw 20000 gives 1000
        /// h. Raw 0xFFFFFFFE and 0xFFFFFFFF give null, as does any result above 32704 h, which is
        /// any raw value above 654080.
        /// </summary>
        public double? EngineHours
        {
            get
            {
                if (ValidDataLength)
                {
                    return StaticByteArrayToSignalValue(dataMultiframe1.Skip(6).Take(4).ToArray(), 1, 20, 0, 4294967294, uint.MaxValue, 0f, 32704f, 32, 0, null, true);
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Decodes a raw signal from at most eight bytes. It pads to eight with 0xFF, reads a
        /// UInt64 with BitConverter, shifts unless twinEVC is set, and masks, with mask taking
        /// precedence over bitLength. It then rejects the error and missing codes, scales by
        /// multiplyBy, divideBy and additionBy, and rejects results outside minValue to maxValue.
        /// More than eight input bytes make CopyTo throw.
        /// </summary>
        private static double? StaticByteArrayToSignalValue(byte[] bytes, int multiplyBy = 1, int divideBy = 1, int additionBy = 0, uint errorValue = 65535, uint missingValue = 65279, float minValue = 0f, float maxValue = 1f, int bitLength = 0, int? rightShiftBy = null, ulong? mask = null, bool shouldSaveLastValue = false, bool signed = false, bool twinEVC = false)
        {
            if (bytes == null)
            {
                return null;
            }

            // Bytes beyond the input are set to 0xFF; a 32-bit bitLength masks them away again.
            var paddedBytes = new byte[8];
            bytes.CopyTo(paddedBytes, 0);
            for (int index = bytes.Length; index < 8; index++)
            {
                paddedBytes[index] = 0xFF;
            }

            var rawValue = BitConverter.ToUInt64(paddedBytes, 0);
            if (rightShiftBy.HasValue && !twinEVC)
            {
                rawValue >>= rightShiftBy.Value;
            }
            if (mask.HasValue)
            {
                rawValue &= mask.Value;
            }
            else if (bitLength > 0 && bitLength < 64)
            {
                rawValue &= (1UL << bitLength) - 1;
            }

            // The codes are compared after masking, so with bitLength 32 only the low 32 bits
            // count; signed signals also reject raw 0xFFFF and 0xFFFE.
            if (rawValue == errorValue || rawValue == missingValue || (signed && (rawValue == 0xFFFF || rawValue == 0xFFFE)))
            {
                return null;
            }

            double value;
            if (signed)
            {
                // Reinterprets the low 16 bits as an Int16, so raw 0xFFF6 becomes -10.
                value = BitConverter.ToInt16(BitConverter.GetBytes(rawValue), 0);
            }
            else
            {
                value = rawValue;
            }
            value *= multiplyBy;
            value /= divideBy;
            value += additionBy;

            if (value < minValue || value > maxValue)
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// Byte 6 of frame 0 becomes the type byte of the assembled fault code; 0xFF there marks
        /// the frame as carrying no data.
        /// </summary>
        public bool ValidContentMultiframe0
        {
            get
            {
                if (ValidDataLengthMultiframe0)
                {
                    var dataIsMissing = dataMultiframe0[6] == 0xFF;

                    if (dataIsMissing)
                    {
                        return false;
                    }
                    else
                        return true;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// Stores only the first frame; there is no fault code until AppendMultiFrame1 runs.
        /// </summary>
        public FaultCodeParameterMessage(byte[] data, FaultCodeBLEMessage.DrivelineSource drivelineSource = FaultCodeBLEMessage.DrivelineSource.UseSourceFromFrame)
        {
            dataMultiframe0 = data;
            this.drivelineSource = drivelineSource;
        }

        /// <summary>
        /// Replaces the second frame and rebuilds faultcode from both frames, so a later call with
        /// a bad frame clears an earlier result.
        /// </summary>
        public void AppendMultiFrame1(byte[] data)
        {
            dataMultiframe1 = data;

            if (Valid)
            {
                // Create combined message to single fault-code in FaultCodeMessage;
                var combinedBytearray = dataMultiframe0.Skip(4).Take(12).ToArray();
                // Bytes 4 to 15 form a 12-byte frame whose first two bytes are the count low and
                // high bytes, which FaultCode skips. Because the length is 12, this constructor
                // also builds its own FaultCode internally.
                var combinedFaultCodeBLEMessage = new FaultCodeBLEMessage(combinedBytearray, drivelineSource);
                // A separate FaultCode is built here so EngineHours can be set on it; the object
                // initializer runs after the constructor's text lookup has finished.
                faultcode = new FaultCode(combinedFaultCodeBLEMessage){EngineHoursWhenActivated = EngineHours};
            }
            else
            {
                faultcode = null;
            }

        }
    }
}
