/*
 * Reads a single byte from its parameter group's buffer and exposes it as a TransmissionTypes
 * value. ValueString turns that value into a localized label, with "-" for a value that cannot be
 * read.
 */
using System;

namespace SelneVio.Shared.Parameters
{
    public class TransmissionParameter : ByteParameter
    {
        public TransmissionParameter(string key, string friendlyname, string[] tags, byte? idx) : base(key, friendlyname, tags, idx)
        {
        }

        public override object Value(Dongle.DrivelineSide drivelineSide = Dongle.DrivelineSide.Port)
        {
            try
            {
                // An unavailable group on the requested side yields null rather than a stale or
                // default value.
                if (!ParameterGroup.Unavailable(drivelineSide))
                {
                    // Indexes the buffer of the side passed, as the availability check does.
                    var value = ParameterGroup.GetBytes(drivelineSide)[ByteIndex];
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

        public override string ValueString(Dongle.DrivelineSide drivelineSide = Dongle.DrivelineSide.Port)
        {
            try
            {
                // When Value returns null, unboxing it to the enum throws NullReferenceException.
                // The catch below then turns that into "-".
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
                    // A byte that matches none of the listed members, for example an out-of-range
                    // value, is shown as the localized unknown label.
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
