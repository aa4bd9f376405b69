using System;
using System.Linq;
using SshNet.Security.Cryptography;

namespace SelneVio.Platform.FaultCodes
{
    /// <summary>
    /// One fault code decoded from a single frame. Field offsets are bit positions counted after
    /// the two leading header bytes (count and index), which ExtractIntegerFromFrame skips.
    /// </summary>
    public class FaultCode : IEquatable<FaultCode>
    {
        public event EventHandler FindFaultCodeInformationDone;

        int numberOfFaultCodesIndex = 0;
        int faultCodeIndex = 1;
        int faultCodeTypeIndex = 2;
        int faultCodeSourceIndex = 3;

        int faultCodeTypeBitLength = 16;

        public readonly FaultCodeBLEMessage faultCodeBLEMessage;

        public FaultCodeInfo faultCodeInfo = null;

        /// <summary>
        /// The description lookup runs inside the constructor, so a handler attached to
        /// FindFaultCodeInformationDone afterwards never sees that event.
        /// </summary>
        public FaultCode(FaultCodeBLEMessage faultCodeBLEMessage)
        {
            this.faultCodeBLEMessage = faultCodeBLEMessage;

            FindFaultCodeInformation();
        }

        /// <summary>
        /// Chooses the lookup keyed by the fields of the detected format. An unknown or unreadable
        /// format leaves faultCodeInfo null, and the display texts then fall back to the raw field
        /// text.
        /// </summary>
        void FindFaultCodeInformation()
        {
            switch (DTC_format)
            {
                case DTC_Format.ISO_15031:
                    {
                        faultCodeInfo = FaultCodeTexts.GetISO15031FaultCodeInfo((Node)ISO_ECU_id, ISO_DTC);
                        break;
                    }
                case DTC_Format.J1587_CPAC:
                    {
                        faultCodeInfo = FaultCodeTexts.GetJ1587FaultCodeInfo(J1587_MID, J1587_DiagCodeNr, J1587_FMI);
                        break;
                    }
                case DTC_Format.J1939:
                    {
                        faultCodeInfo = FaultCodeTexts.GetJ1939FaultCodeInfo(J1939_SPN, J1939_FMI);
                        break;
                    }
                case DTC_Format.DM1:
                    {
                        faultCodeInfo = FaultCodeTexts.GetDM1FaultCodeInfo(DM1_SPN, DM1_FMI);
                        break;
                    }
                default:
                    {
                        faultCodeInfo = null;
                        break;
                    }
            }

            FindFaultCodeInformationDone?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Two fault codes are equal when their 32-bit hashes match, so different payloads that
        /// collide on the hash also compare equal.
        /// </summary>
        public bool Equals(FaultCode other)
        {
            if (other == null)
                return false;

            return other.GetHashCode() == this.GetHashCode();

        }

        public override bool Equals(object obj) => Equals(obj as FaultCode);
        /// <summary>
        /// Hashes the payload without the two header bytes. The same fault reported at a different
        /// position in a list therefore gets the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            using (var sha1 = new SHA1())
            {
                var dataForHashing = faultCodeBLEMessage.data.Skip(2).ToArray();
                // Takes the first four bytes of the SHA-1 digest as the hash code.
                return BitConverter.ToInt32(sha1.ComputeHash(dataForHashing), 0);
            }
        }

        public string ShortFaultCodeDefinitionText
        {
            get
            {
                switch (DTC_format)
                {
                    case DTC_Format.ISO_15031:
                        {
                            return string.Format("SRC:{0} DTC:{1} FTB:0x{2:X}", ISO_ECU_string, ISO_DTC_number, ISO_FTB);
                        }
                    case DTC_Format.J1587_CPAC:
                        {
                            return string.Format("MID:{0} {1}:{2} FMI:{3}", J1587_MID, J1587_TypeOfDC, J1587_DiagCodeNr, J1587_FMI);
                        }
                    case DTC_Format.J1939:
                        {
                            return string.Format("SPN:{0} FMI:{1}", J1939_SPN, J1939_FMI);
                        }
                    case DTC_Format.DM1:
                        {
                            return string.Format("SPN:{0} FMI:{1}", DM1_SPN, DM1_FMI);
                        }
                    default:
                        {
                            return "Unknown faultcode.";
                        }
                }
            }
        }

        public string LongFaultCodeDefinitionText
        {
            get
            {
                switch (DTC_format)
                {
                    case DTC_Format.ISO_15031:
                        {
                            return ShortFaultCodeDefinitionText + string.Format(", DrivelineInstance: {0}", FaultCodeDrivelineInstance);
                        }
                    case DTC_Format.J1587_CPAC:
                        {
                            return ShortFaultCodeDefinitionText + string.Format(", DrivelineInstance: {0}", FaultCodeDrivelineInstance);
                        }
                    case DTC_Format.J1939:
                        {
                            return ShortFaultCodeDefinitionText + string.Format(", DrivelineInstance: {0}", FaultCodeDrivelineInstance);
                        }
                    case DTC_Format.DM1:
                        {
                            return ShortFaultCodeDefinitionText + ", DrivelineInstance: -";
                        }
                    default:
                        {
                            return "Unknown faultcode.";
                        }
                }
            }
        }

        /// <summary>
        /// Uses the looked-up fault type text when a description was found, otherwise the short
        /// field summary.
        /// </summary>
        public string ShortDetailedText
        {
            get
            {
                if (faultCodeInfo == null)
                {
                    return ShortFaultCodeDefinitionText;
                }
                else
                    return faultCodeInfo.FaultTypeText;

            }
        }

        public string HeaderText
        {
            get
            {
                if (faultCodeInfo != null)
                {
                    if (faultCodeInfo.HeaderText != null)
                    {
                        return faultCodeInfo.HeaderText;
                    }
                };

                return ShortFaultCodeDefinitionText;
            }
        }

        /// <summary>
        /// For a known format with no stored description, or with all three texts empty, this
        /// returns an empty string rather than the field summary.
        /// </summary>
        public string LongDetailedText
        {
            get
            {
                switch (DTC_format)
                {
                    case DTC_Format.ISO_15031:
                    case DTC_Format.J1587_CPAC:
                    case DTC_Format.J1939:
                    case DTC_Format.DM1:
                        {
                            if (faultCodeInfo != null)
                            {
                                // Empty or null texts are dropped so that no blank paragraphs
                                // appear between the ones kept.
                                var textsWithoutEmpty = new System.Collections.Generic.List<string>() { faultCodeInfo.FaultTypeText, faultCodeInfo.ActionText, faultCodeInfo.SymptomText }.Where(ss => !string.IsNullOrEmpty(ss)).ToList();
                                if (textsWithoutEmpty.Count>0)
                                {
                                    return string.Join("\n\n", textsWithoutEmpty);
                                }
                                else
                                    return "";
                            }
                            else
                            {
                                return "";
                            }
                        }
                    default:
                        {
                            return "Unknown faultcode.";
                        }
                }
            }
        }

        public Icon FaultIcon
        {
            get
            {
                if (faultCodeInfo == null)
                {
                    return Icon.Info;
                }
                else
                    return faultCodeInfo.Icon;
            }
        }

        /// <summary>
        /// Engine type frames are always read as DM1. For other types the 3-bit format field at bit
        /// 48 is cast directly, so a value from 4 to 7 yields an unnamed enum value and falls to
        /// the default branches.
        /// </summary>
        public DTC_Format DTC_format
        {
            get
            {
                try
                {
                    if (FaultCodeType == FaultCodeTypes.Engine)
                    {
                        return DTC_Format.DM1;
                    }
                    // The catch covers frames too short to index; ExtractIntegerFromFrame pads
                    // short tails with zero bytes instead of throwing.
                    return (DTC_Format)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 48, 3);
                }
                catch
                {
                    return DTC_Format.Unavailable;
                }
            }
        }

        public enum DTC_Format
        {
            J1939,
            ISO_15031,
            J1587_CPAC,
            DM1,
            Unavailable = 0xFF
        }

        /// <summary>
        /// The fault fields of different formats overlap the same bits; only the getters matching
        /// DTC_format give meaningful values. A failure to read returns -1.
        /// </summary>
        public int J1939_SPN
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, faultCodeTypeBitLength, 19);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int J1939_FMI
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 35, 5);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int J1939_ConversionMethod
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 40, 1);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int J1939_OccuranceCounter
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 72, 8);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int ISO_FTB
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, faultCodeTypeBitLength, 8);
                }
                catch
                {
                    return -1;
                }

            }
        }

        public int ISO_DTC
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, faultCodeTypeBitLength, 24);
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// The top hex digit of the 24-bit DTC selects the letter and first digit, and the next
        /// three hex digits follow. Example: 0x8123AB gives "B0" + "123" = "B0123".
        /// </summary>
        public string ISO_DTC_number
        {
            get
            {
                try
                {
                    // Padded to six hex digits, so a DTC below 0x100000 keeps its group digit.
                    string dtc = ISO_DTC.ToString("X6");
                    var dtcCodeGroup = dtc.Substring(0, 1);
                    var numberAfterDot = dtc.Substring(1, 3);

                    var returnString = "";
                    switch (dtcCodeGroup)
                    {
                        case "8": { returnString = "B0"; break; }
                        case "9": { returnString = "B1"; break; }
                        case "A": { returnString = "B2"; break; }
                        case "B": { returnString = "B3"; break; }

                        case "4": { returnString = "C0"; break; }
                        case "5": { returnString = "C1"; break; }
                        case "6": { returnString = "C2"; break; }
                        case "7": { returnString = "C3"; break; }

                        case "0": { returnString = "P0"; break; }
                        case "1": { returnString = "P1"; break; }
                        case "2": { returnString = "P2"; break; }
                        case "3": { returnString = "P3"; break; }

                        case "C": { returnString = "U0"; break; }
                        case "D": { returnString = "U1"; break; }
                        case "E": { returnString = "U2"; break; }
                        case "F": { returnString = "U3"; break; }

                        default:
                            break;
                    }

                    return returnString + numberAfterDot;
                }
                catch
                {
                    return "";
                }
            }
        }

        public int ISO_ECU_id
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 40, 8);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public string ISO_ECU_string
        {
            get
            {
                try
                {
                    // Casting to Node never throws. An undefined id prints as a number, and ids
                    // shared by several names print as one of those names.
                    var ecuEnum = (Node)ISO_ECU_id;
                    return ecuEnum.ToString();
                }
                catch
                {
                    return ISO_ECU_id.ToString("F0");
                }
            }
        }

        public int J1587_FMI
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, faultCodeTypeBitLength, 4);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int J1587_DiagCodeNr
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 24, 11);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public TypeOfDC J1587_TypeOfDC
        {
            get
            {
                try
                {
                    return (TypeOfDC)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 38, 2);
                }
                catch
                {
                    return TypeOfDC.NotAvailable;
                }
            }
        }

        /// <summary>
        /// Only IndexOutOfRangeException is caught here, unlike the other getters.
        /// </summary>
        public int J1587_MID
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 40, 8);
                }
                catch( IndexOutOfRangeException )
                {
                    return -1;
                }
            }
        }

        public int DM1_RedLampStatus
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 20, 2);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int DM1_ProtectLampStatus
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, faultCodeTypeBitLength, 2);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int DM1_MalfunctionLampStatus
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 22, 2);
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// The 19-bit SPN is split: the low 16 bits start at bit 32 and the high 3 bits at bit 53.
        /// Example: low part 0x1234 and high part 5 give (5 &lt;&lt; 16) + 0x1234 = 0x51234.
        /// </summary>
        public int DM1_SPN
        {
            get
            {
                try
                {
                    const int splitBitLength = 16;

                    var SPNPart0 = ExtractIntegerFromFrame(faultCodeBLEMessage.data, 32, splitBitLength);
                    var SPNPart1 = ExtractIntegerFromFrame(faultCodeBLEMessage.data, 53, 3);
                    return (SPNPart1 << splitBitLength) + SPNPart0;
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int DM1_FMI
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 48, 5);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int DM1_OccuranceCounter
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 56, 7);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int DM1_SPNConvMethod
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 63, 1);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public FaultCodeTypes FaultCodeType
        {
            get
            {
                try
                {
                    return (FaultCodeTypes)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 0, 8);
                }
                catch
                {
                    return FaultCodeTypes.Unavailable;
                }
            }
        }

        public FaultCodeSources FaultCodeSource
        {
            get
            {
                try
                {
                    return (FaultCodeSources)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 8, 8);
                }
                catch
                {
                    return FaultCodeSources.Unavailable;
                }
            }
        }

        public DTCAction FaultCodeDTCAction
        {
            get
            {
                try
                {
                    return (DTCAction)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 53, 2);
                }
                catch
                {
                    return DTCAction.NotAvailable;
                }
            }
        }

        /// <summary>
        /// A driveline side given with the message overrides the 3-bit field in the frame.
        /// </summary>
        public DrivelineInstance FaultCodeDrivelineInstance
        {
            get
            {
                try
                {
                    switch (faultCodeBLEMessage.drivelineSource)
                    {
                        case FaultCodeBLEMessage.DrivelineSource.UseSourceFromFrame:
                            {
                                return (DrivelineInstance)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 55, 3);
                            }
                        case FaultCodeBLEMessage.DrivelineSource.Port:
                            {
                                return DrivelineInstance.Port;
                            }
                        case FaultCodeBLEMessage.DrivelineSource.Starboard:
                            {
                                return DrivelineInstance.Starboard;
                            }
                        default:
                            {
                                return DrivelineInstance.NotAvailable;
                            }
                    }
                }
                catch
                {
                    return DrivelineInstance.NotAvailable;
                }
            }
        }

        public HelmInstance FaultCodeHelmInstance
        {
            get
            {
                try
                {
                    return (HelmInstance)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 58, 4);
                }
                catch
                {
                    return HelmInstance.NotAvailable;
                }
            }
        }

        public FaultClassification FaultCodeFaultClassification
        {
            get
            {
                try
                {
                    return (FaultClassification)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 62, 3);
                }
                catch
                {
                    return FaultClassification.NotAvailable;
                }
            }
        }

        public RedYellLamp FaultCodeRedYellLamp
        {
            get
            {
                try
                {
                    return (RedYellLamp)ExtractIntegerFromFrame(faultCodeBLEMessage.data, 65, 2);
                }
                catch
                {
                    return RedYellLamp.NotAvailable;
                }
            }
        }

        public int FaultCodeOccCounter
        {
            get
            {
                try
                {
                    return ExtractIntegerFromFrame(faultCodeBLEMessage.data, 72, 8);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public double? EngineHoursWhenActivated { get; set; } = null;

        /// <summary>
        /// The hours are rounded to whole hours for display. Example: 1234.6 gives "1235 h".
        /// </summary>
        public string EngineHoursWhenActivatedAsString
        {
            get
            {
                if (EngineHoursWhenActivated == null)
                {
                    return "-";
                }
                else
                {
                    return ((double)EngineHoursWhenActivated).ToString("F0") + " h";
                }
            }
        }

        public enum FaultCodeSources
        {
            Engine = 0x00,
            ACM = 0x3D,
            SDM = 0xED,
            Unavailable = 0xFF
        }

        public enum FaultCodeTypes
        {
            EVC = 0x00,
            Engine = 0x01,
            Unavailable = 0xFF
        }

        public enum DTCAction
        {
            DontCareOrTakeNoAction,
            ConfirmOrAcknowledgeDTC,
            EraseDTC,
            DontCareOrTakeNoAction2,
            NotAvailable
        }

        public enum DTCStatus
        {
            Inactive,
            Active,
            Reserved,
            NotAvailable
        }

        public enum DrivelineInstance
        {
            Port,
            Starboard,
            PortCenter,
            StarboardCenter,
            NotAvailable = 7
        }

        public enum HelmInstance
        {
            HelmInstance1,
            HelmInstance2,
            HelmInstance3,
            HelmInstance4,
            HelmInstance5,
            HelmInstance6,
            HelmInstance7,
            HelmInstance8,
            HelmInstance9,
            HelmInstance10,
            HelmInstance11,
            HelmInstance12,
            HelmInstance13,
            HelmInstance14,
            HelmInstance15,
            NotAvailable
        }

        public enum FaultClassification
        {
            Reserved,
            Danger,
            Warning,
            Caution,
            Important,
            NotAvailable = 7
        }

        public enum RedYellLamp
        {
            NoLamp,
            Yellow,
            Redm,
            NotAvailable
        }

        public enum Icon
        {
            Info,
            Warning,
            Stop
        }

        /// <summary>
        /// Several names share one value, so converting a value to a name picks only one of them.
        /// </summary>
        public enum Node
        {
            EECU = 0x00,
            EMS = 0x00,
            PCU = 0x01,
            PCB = 0x01,
            HCU = 0x02,
            HCB = 0x02,
            SUS_SCM = 0x06,
            SUS = 0x06,
            SCM = 0x06,
            SPB = 0x06,
            BCU = 0xC0,
            BCB = 0xC0,
            ACM = 0x3D,
            SDM = 0xED,
            Error = 0xFE,
            Unavailable = 0xFF
        }

        public enum TypeOfDC
        {
            PID,
            PPID,
            SID,
            PSID,
            NotAvailable
        }

        /// <summary>
        /// Reads bitLength bits starting at bitStart, counted from byte 2 of the array, in
        /// little-endian order. At most four bytes are read, so bitStart % 8 + bitLength must not
        /// exceed 32. Bytes past the end of the array read as zero.
        /// </summary>
        static private int ExtractIntegerFromFrame(byte[] byteArray, int bitStart, int bitLength)
        {
            var BitStartMod8 = bitStart % 8;

            // Calculate mask from bitlength
            uint mask = (uint)(1 << bitLength) - 1;
            // Calculate start byte
            var startByteNo = (bitStart / 8) + 2;
            // Create int32 from 4 bytes starting from the correct byte.
            var byteArray4Bytes = byteArray.ToList().Skip(startByteNo).Take(4).ToArray();
            var byteArray32BitNumber = new byte[4];
            Array.Copy(byteArray4Bytes, byteArray32BitNumber, byteArray4Bytes.Length);
            int res32 = (int)BitConverter.ToUInt32(byteArray32BitNumber, 0);

            // Example: bitStart 35 and bitLength 5 read from byte 4 + 2 = 6, shift right by 3 and
            // mask with 0x1F.
            var result = (int)(((uint)res32 >> (BitStartMod8)) & mask);

            return result;

        }
    }
}
