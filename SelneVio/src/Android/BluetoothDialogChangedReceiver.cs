/*
 * Turns Bluetooth bond-state broadcasts into a static event that carries the new Bond value;
 * broadcasts with any other action are ignored.
 */
using System;
using Android.Bluetooth;
using Android.Content;

namespace SelneVio.Android
{
    public class BluetoothDialogChangedReceiver : BroadcastReceiver
    {
        public static event EventHandler<Bond> BluetoothBondingGoingOn;

        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            if (!action.Equals("android.bluetooth.device.action.BOND_STATE_CHANGED"))
            {
                return;
            }

            // A missing extra yields -1, which is cast to Bond unchanged and matches none of its
            // named values.
            var state = intent.GetIntExtra("android.bluetooth.device.extra.BOND_STATE", -1);
            OnBluetoothBondingGoingOn((Bond) state);
        }

        private static void OnBluetoothBondingGoingOn(Bond e)
        {
            BluetoothBondingGoingOn?.Invoke(null, e);
        }
    }
}
