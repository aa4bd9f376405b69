// Stand-in for Android.Bluetooth: the phone's record of each Bluetooth device, one per address,
// kept by the default adapter. Bond changes are broadcast (ActionBondStateChanged) through
// Application.Context on the main looper, as the system does.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Bluetooth
{
    public enum Bond
    {
        None = 10,
        Bonding = 11,
        Bonded = 12,
    }

    public sealed partial class BluetoothAdapter : Java.Lang.Object
    {
        readonly Dictionary<string, BluetoothDevice> devices = new Dictionary<string, BluetoothDevice>();

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        /// <summary>The device with that address (AA:BB:CC:DD:EE:FF), the same object on every call.</summary>
        public BluetoothDevice GetRemoteDevice(string address)
        {
            lock (devices)
            {
                address = address.ToUpperInvariant();
                if (!devices.TryGetValue(address, out var device))
                {
                    devices[address] = device = new BluetoothDevice(address);
                }
                return device;
            }
        }
    }

    public sealed partial class BluetoothDevice : Java.Lang.Object, IParcelable
    {
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ActionPairingRequest = "android.bluetooth.device.action.PAIRING_REQUEST";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraBondState = "android.bluetooth.device.extra.BOND_STATE";
        public const string ExtraPairingVariant = "android.bluetooth.device.extra.PAIRING_VARIANT";
        public const int PairingVariantPin = 0;

        readonly object bonding = new object();

        internal BluetoothDevice(string address)
        {
            Address = address;
        }

        public string Address { get; }

        /// <summary>The dongles this phone sees have been paired with it before.</summary>
        public Bond BondState { get; private set; } = Bond.Bonded;

        /// <summary>Starts pairing with a device that is not bonded; false when it already is.</summary>
        public bool CreateBond()
        {
            lock (bonding)
            {
                if (BondState != Bond.None)
                {
                    return false;
                }
                ChangeBondState(Bond.Bonding);
                ChangeBondState(Bond.Bonded);
                return true;
            }
        }

        /// <summary>The PIN the pairing prompt was last answered with (the host prints it).</summary>
        public string GivenPin { get; private set; }

        /// <summary>Answers the pairing's PIN prompt; a PIN is 1 to 16 bytes.</summary>
        public bool SetPin(byte[] pin)
        {
            GivenPin = pin == null ? null : System.Text.Encoding.UTF8.GetString(pin);
            return pin != null && pin.Length >= 1 && pin.Length <= 16;
        }

        /// <summary>Hidden Android API (removeBond), reached by Java reflection: forgets the pairing.</summary>
        public bool RemoveBond()
        {
            lock (bonding)
            {
                if (BondState == Bond.None)
                {
                    return false;
                }
                ChangeBondState(Bond.None);
                return true;
            }
        }

        void ChangeBondState(Bond state)
        {
            BondState = state;
            var intent = new Android.Content.Intent(ActionBondStateChanged);
            intent.PutExtra(ExtraDevice, this);
            intent.PutExtra(ExtraBondState, (int)state);
            new Handler(Looper.MainLooper).Post(() => Android.App.Application.Context?.SendBroadcast(intent));
        }

        public override string ToString() => Address;
    }
}
