// Replacement for Plugin.BLE's CrossBluetoothLE and adapter: the phone's Bluetooth LE radio, on or
// off (SetOn, the host's bluetooth command; each change raises StateChanged, and while it is off no
// dongle is in range, so turning it off drops every link and scans and connects fail). The dongles
// in range are those named in the environment variable BLE_DONGLES ("GUID=NAME;GUID=NAME"); a scan
// reports them and ConnectToKnownDeviceAsync connects to them. SetDonglesInRange (the host's dongles
// command) changes them during a run: a connected dongle that leaves range loses its link
// (DeviceConnectionLost).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new BluetoothLE();

        /// <summary>
        /// Changes which dongles are in range (BLE_DONGLES' form); a connected one that is no longer
        /// named loses its link.
        /// </summary>
        public static void SetDonglesInRange(string dongles)
        {
            Environment.SetEnvironmentVariable("BLE_DONGLES", dongles);
            ((Adapter)Current.Adapter).LoseLinksOutOfRange();
        }

        /// <summary>Turns the radio on or off; off, every link it holds is lost.</summary>
        public static void SetOn(bool on) => ((BluetoothLE)Current).SetOn(on);
    }

    class BluetoothLE : IBluetoothLE
    {
        public event EventHandler<BluetoothStateChangedArgs> StateChanged;

        public BluetoothState State { get; private set; } = BluetoothState.On;
        public bool IsAvailable => true;
        public bool IsOn => State == BluetoothState.On;
        public IAdapter Adapter { get; } = new Adapter();

        internal void SetOn(bool on)
        {
            var oldState = State;
            State = on ? BluetoothState.On : BluetoothState.Off;
            if (State != oldState)
            {
                ((Adapter)Adapter).LoseLinksOutOfRange();
                StateChanged?.Invoke(this, new BluetoothStateChangedArgs(oldState, State));
            }
        }
    }

    class Adapter : IAdapter
    {
        /// <summary>Time the radio takes to set up a link, in milliseconds.</summary>
        internal const int LinkDelay = 20;

        readonly Dictionary<Guid, Device> known = new Dictionary<Guid, Device>();
        readonly List<IDevice> discovered = new List<IDevice>();
        readonly List<IDevice> connected = new List<IDevice>();

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        public int ScanTimeout { get; set; } = 10000;
        public ScanMode ScanMode { get; set; } = ScanMode.Balanced;
        public IReadOnlyList<IDevice> DiscoveredDevices
        {
            get { lock (discovered) return discovered.ToList(); }
        }

        public IReadOnlyList<IDevice> ConnectedDevices
        {
            get { lock (connected) return connected.ToList(); }
        }

        /// <summary>The dongles in range, by id, from BLE_DONGLES; none while the radio is off.</summary>
        static Dictionary<Guid, string> DonglesInRange()
        {
            var dongles = new Dictionary<Guid, string>();
            foreach (var entry in (CrossBluetoothLE.Current.IsOn ? Environment.GetEnvironmentVariable("BLE_DONGLES") ?? "" : "").Split(';'))
            {
                var parts = entry.Split('=', 2);
                if (parts.Length == 2 && Guid.TryParse(parts[0].Trim(), out var id))
                {
                    dongles[id] = parts[1].Trim();
                }
            }
            return dongles;
        }

        /// <summary>The radio's one record of a device, made when first seen.</summary>
        internal Device DeviceFor(Guid id, string name)
        {
            lock (known)
            {
                if (!known.TryGetValue(id, out var device))
                {
                    known[id] = device = new Device(id, name);
                }
                return device;
            }
        }

        /// <summary>The device whose Android record this is; one not seen yet gets an id made from the address.</summary>
        internal Device DeviceFor(BluetoothDevice nativeDevice)
        {
            lock (known)
            {
                var device = known.Values.FirstOrDefault(d => d.NativeDevice == nativeDevice);
                if (device != null)
                {
                    return device;
                }
            }
            var id = new byte[16];
            Convert.FromHexString(nativeDevice.Address.Replace(":", "")).CopyTo(id, 10);
            return DeviceFor(new Guid(id), null);
        }

        /// <summary>Reports each dongle in range at once, then listens until ScanTimeout ends.</summary>
        public async Task StartScanningForDevicesAsync()
        {
            lock (discovered)
            {
                discovered.Clear();
            }
            foreach (var dongle in DonglesInRange())
            {
                var device = DeviceFor(dongle.Key, dongle.Value);
                lock (discovered)
                {
                    discovered.Add(device);
                }
                DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
            }
            await Task.Delay(ScanTimeout).ConfigureAwait(false);
        }

        public async Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (!DonglesInRange().TryGetValue(deviceGuid, out var name))
            {
                throw new DeviceConnectionException(deviceGuid, null, $"Device {deviceGuid} is not in range.");
            }
            var device = DeviceFor(deviceGuid, name);
            if (device.State != DeviceState.Connected)
            {
                device.State = DeviceState.Connecting;
                try
                {
                    await Task.Delay(LinkDelay, cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    lock (connected)
                    {
                        if (!connected.Contains(device))
                        {
                            device.State = DeviceState.Disconnected;
                        }
                    }
                    throw;
                }
                lock (connected)
                {
                    if (!connected.Contains(device))
                    {
                        device.Connected();
                        connected.Add(device);
                        Trace.Message("Connected to {0}", device.Id);
                    }
                }
            }
            return device;
        }

        internal void LoseLinksOutOfRange()
        {
            var inRange = DonglesInRange();
            List<Device> lost;
            lock (connected)
            {
                lost = connected.OfType<Device>().Where(d => !inRange.ContainsKey(d.Id)).ToList();
                foreach (var device in lost)
                {
                    device.Disconnected();
                    connected.Remove(device);
                }
            }
            foreach (var device in lost)
            {
                Trace.Message("Lost the link to {0}", device.Id);
                DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = device, ErrorMessage = "The device is out of range." });
            }
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            if (device is Device ours && ours.State == DeviceState.Connected)
            {
                lock (connected)
                {
                    ours.Disconnected();
                    connected.Remove(ours);
                }
                Trace.Message("Disconnected from {0}", ours.Id);
                DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = ours });
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>A dongle as the radio sees it; its Android record has the id's last six bytes as address.</summary>
    class Device : IDevice
    {
        const int DefaultMtu = 23, MaxMtu = 247;

        public Device(Guid id, string name)
        {
            Id = id;
            Name = name;
            var address = string.Join(":", id.ToByteArray().Skip(10).Select(b => b.ToString("X2")));
            NativeDevice = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(address);
            Hardware = new DongleHardware(this);
        }

        public Guid Id { get; }
        public string Name { get; }
        public int Rssi => -60;
        public object NativeDevice { get; }
        public DeviceState State { get; internal set; }
        public IList<AdvertisementRecord> AdvertisementRecords { get; } = new List<AdvertisementRecord>();
        internal DongleHardware Hardware { get; }
        internal int Mtu { get; private set; } = DefaultMtu;

        internal void Connected()
        {
            lock (Hardware)
            {
                Mtu = DefaultMtu;
                Hardware.Reset();
                State = DeviceState.Connected;
            }
        }

        internal void Disconnected()
        {
            State = DeviceState.Disconnected;
        }

        public Task<bool> UpdateRssiAsync() => Task.FromResult(State == DeviceState.Connected);

        public Task<IList<IService>> GetServicesAsync(CancellationToken cancellationToken = default) => Task.FromResult(Hardware.Services);

        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default) => Task.FromResult(Hardware.Services.FirstOrDefault(s => s.Id == id));

        /// <summary>Both sides settle on the smaller of the asked MTU and the dongle's largest.</summary>
        public async Task<int> RequestMtuAsync(int requestValue)
        {
            await Task.Delay(Adapter.LinkDelay).ConfigureAwait(false);
            if (State != DeviceState.Connected)
            {
                throw new InvalidOperationException("The device is not connected.");
            }
            return Mtu = Math.Clamp(requestValue, DefaultMtu, MaxMtu);
        }

        public bool UpdateConnectionInterval(ConnectionInterval interval) => State == DeviceState.Connected;

        /// <summary>The record stays the radio's for the next connection.</summary>
        public void Dispose()
        {
        }
    }
}
