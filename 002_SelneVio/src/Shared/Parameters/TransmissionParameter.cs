using System;

namespace SelneVio.Shared.Parameters
{
    public class TransmissionParameter : ByteParameter
    {
        public TransmissionParameter(string name, string friendlyName, string[] tags, byte? byteIndex) : base(name, friendlyName, tags, byteIndex)
        {
        }

        /// <summary>
        /// Yields a TransmissionTypes value, or null when the group is unavailable or the index or
        /// buffer is missing.
        /// </summary>
        public override object Value(Dongle.DrivelineSide drivelineSide = Dongle.DrivelineSide.Port)
        {
            try
            {
                if (!ParameterGroup.Unavailable(drivelineSide))
                {
                    // Always indexes the port buffer, whatever side is passed; the side argument
                    // only affects the availability check.
                    var value = ParameterGroup.bytesPort[ByteIndex.Value];
                    return (TransmissionTypes)value;
                }
                return null;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Maps the decoded type to a localized label; values outside the known cases show as
        /// "unknown".
        /// </summary>
        public override string ValueString(Dongle.DrivelineSide drivelineSide = Dongle.DrivelineSide.Port)
        {
            try
            {
                // A null from Value makes this unboxing cast throw, which the catch below turns
                // into "-".
                TransmissionTypes value = (TransmissionTypes)Value(drivelineSide);
                switch (value)
                {
                    case TransmissionTypes.Bobtail:
                        return SelneVio.Platform.Android.Localization.Localized("bobtail");
                    case TransmissionTypes.SolenoidConnected:
                        return SelneVio.Platform.Android.Localization.Localized("solenoid_connected");
                    case TransmissionTypes.ShiftActuatorConnected:
                        return SelneVio.Platform.Android.Localization.Localized("shift_actuator_connected");
                    case TransmissionTypes.MGX:
                        return SelneVio.Platform.Android.Localization.Localized("MGX");
                    default:
                        return SelneVio.Platform.Android.Localization.Localized("unknown");
                }
            }
            catch
            {
                return "-";
            }
        }
    }
}
