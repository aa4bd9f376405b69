// Replacement for Plugin.BLE's BondStatusBroadcastReceiver: turns Android's bond-state broadcast
// (BluetoothDevice.ActionBondStateChanged) into BondStateChanged with the radio's device.
using System;
using Android.Bluetooth;
using Android.Content;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.BroadcastReceivers
{
    public class BondStatusBroadcastReceiver : BroadcastReceiver
    {
        public event EventHandler<DeviceBondStateChangedEventArgs> BondStateChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action != BluetoothDevice.ActionBondStateChanged || !(intent.GetParcelableExtra(BluetoothDevice.ExtraDevice) is BluetoothDevice nativeDevice))
            {
                return;
            }
            DeviceBondState state;
            switch ((Bond)intent.GetIntExtra(BluetoothDevice.ExtraBondState, (int)Bond.None))
            {
                case Bond.Bonded:
                    state = DeviceBondState.Bonded;
                    break;
                case Bond.Bonding:
                    state = DeviceBondState.Bonding;
                    break;
                default:
                    state = DeviceBondState.NotBonded;
                    break;
            }
            var device = ((Adapter)CrossBluetoothLE.Current.Adapter).DeviceFor(nativeDevice);
            BondStateChanged?.Invoke(this, new DeviceBondStateChangedEventArgs { Device = device, State = state });
        }
    }
}
