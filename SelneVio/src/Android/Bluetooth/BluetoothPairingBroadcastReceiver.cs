using Android.App;
using Android.Bluetooth;
using Android.Content;
using System;
using System.Linq;
using System.Text;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;

namespace SelneVio.Android.Bluetooth
{
    /// <summary>
    /// Handles Android's pairing-request broadcast at high priority so the app can answer the PIN
    /// prompt for the active boat's port dongle before the system dialog.
    /// </summary>
    [BroadcastReceiver]
    [IntentFilter(new[] { BluetoothDevice.ActionPairingRequest }, Priority = (int)IntentFilterPriority.HighPriority)]
    public class BluetoothPairingBroadcastReceiver : BroadcastReceiver
    {
        private global::Serilog.ILogger log = DebugLogger.GetLogger(nameof(BluetoothPairingBroadcastReceiver));

        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;

            if (action == BluetoothDevice.ActionPairingRequest)
            {
                var device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                var pairingVariant = intent.GetIntExtra(BluetoothDevice.ExtraPairingVariant, 0);

                // The dongle is identified by a Guid built from its MAC, so the comparison below
                // matches only if the stored port GUID was formed the same way.
                var deviceId = ParseDeviceId(device);

                // Pairing requests from any other device, or with no active boat or dongle, are
                // left to Android's normal flow.
                if (!Guid.TryParse(UserSettings.ActiveBoat?.DongleGUIDPort, out var dongleId) || deviceId != dongleId)
                {
                    log.Debug("Pairing request not from dongle. Don't do anything");
                    return;
                }
                // Only the PIN variant is answered; other variants such as passkey confirmation
                // fall through untouched.
                if (pairingVariant != BluetoothDevice.PairingVariantPin)
                {
                    return;
                }

                var pin = UserSettings.ActiveBoat.DonglePINPort;
                TrySetPin(device, pin);

                log.Debug("Write PIN to dongle");

                // HACK: Best effort to disable Android's pairing window, since we handled it.
                InvokeAbortBroadcast();
            }
        }
        // Returns false instead of throwing if the platform rejects the PIN.
        private static bool TrySetPin(BluetoothDevice device, string pin)
        {
            try
            {
                return device.SetPin(PinToByteArray(pin));
            }
            catch
            {
                return false;
            }
        }

        private static byte[] PinToByteArray(string pin)
        {
			return Encoding.UTF8.GetBytes(pin);
		}
			
        // Packs the six MAC bytes into the last six bytes of a zeroed 16-byte Guid. For example,
        // 00:11:22:33:44:55 gives bytes 0 to 9 as zero, followed by 00 11 22 33 44 55.
        private Guid ParseDeviceId(BluetoothDevice device)
        {
            // Description of problem: If a Dongle is paired to an Android device, requesting the device id will return the mac-id as a string instead of a Guid. 

            var bytes = new byte[16];

            var macWithoutColons = device.Address.Replace(":", "");

            // Takes every second index of the colon-free hex string and parses each two-character
            // pair as one byte.
            var mac = Enumerable.Range(0, macWithoutColons.Length)
                            .Where(x => x % 2 == 0)
                            .Select(x => Convert.ToByte(macWithoutColons.Substring(x, 2), 16))
                            .ToArray();

            mac.CopyTo(bytes, 10);

            return new Guid(bytes);
        }
    }
}
