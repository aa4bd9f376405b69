/*
 * Reads the first four bytes of its parameter group's buffer as an unsigned 32-bit value for the
 * requested driveline side. It returns null when the group is unavailable or the read fails.
 */
using System;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace SelneVio.Shared.Parameters
{
    public class Uint32Parameter : Parameter
    {
        public Uint32Parameter(string key, string friendlyname, params string[] tags) : base(key, friendlyname, tags)
        {
        }

        public override object Value(Dongle.DrivelineSide drivelineSide = Dongle.DrivelineSide.Port)
        {
            try
            {
                if (!ParameterGroup.Unavailable(drivelineSide))
                {
                    // BitConverter uses the machine's byte order, and only bytes 0–3 are read.
                    return BitConverter.ToUInt32(ParameterGroup.GetBytes(drivelineSide), 0);
                }
                return null;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            catch (System.IndexOutOfRangeException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
