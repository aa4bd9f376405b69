// Replacement for Plugin.BLE's abstractions: the interfaces, enums, event arguments and exceptions
// that the app calls and that its mock-up devices implement.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions
{
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected,
    }

    public enum DeviceBondState
    {
        NotBonded,
        Bonding,
        Bonded,
    }

    public enum ScanMode
    {
        LowPower,
        Balanced,
        LowLatency,
    }

    /// <summary>The GATT characteristic property bits.</summary>
    [Flags]
    public enum CharacteristicPropertyType
    {
        Read = 0x02,
        WriteWithoutResponse = 0x04,
        Write = 0x08,
        Notify = 0x10,
    }

    public enum CharacteristicWriteType
    {
        Default,
        WithResponse,
        WithoutResponse,
    }

    public enum ConnectionInterval
    {
        Normal,
        High,
        Low,
    }

    /// <summary>How to connect; the app passes the defaults.</summary>
    public struct ConnectParameters
    {
    }

    /// <summary>
    /// This record is empty, while Plugin.BLE's record carries a type and data bytes, so nothing
    /// can be read from an advertisement here.
    /// </summary>
    public class AdvertisementRecord
    {
    }

    public static class Trace
    {
        /// <summary>Receives the radio's trace messages (format, arguments).</summary>
        public static Action<string, object[]> TraceImplementation { get; set; }

        internal static void Message(string format, params object[] args) => TraceImplementation?.Invoke(format, args);
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    /// <summary>
    /// Only three states exist here, with On as 2. Plugin.BLE also has Unavailable, Unauthorized,
    /// TurningOn and TurningOff, and it numbers the states differently.
    /// </summary>
    public enum BluetoothState
    {
        Unknown,
        Off,
        On,
    }

    public interface IBluetoothLE
    {
        event EventHandler<BluetoothStateChangedArgs> StateChanged;
        BluetoothState State { get; }
        bool IsAvailable { get; }
        bool IsOn { get; }
        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        /// <summary>How long a scan runs, in milliseconds.</summary>
        int ScanTimeout { get; set; }
        ScanMode ScanMode { get; set; }
        IReadOnlyList<IDevice> DiscoveredDevices { get; }
        IReadOnlyList<IDevice> ConnectedDevices { get; }

        Task StartScanningForDevicesAsync();
        Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default);
        Task DisconnectDeviceAsync(IDevice device);
    }

    public interface IDevice : IDisposable
    {
        Guid Id { get; }
        string Name { get; }
        int Rssi { get; }
        /// <summary>On Android, the Android.Bluetooth.BluetoothDevice.</summary>
        object NativeDevice { get; }
        DeviceState State { get; }
        IList<AdvertisementRecord> AdvertisementRecords { get; }

        Task<bool> UpdateRssiAsync();
        Task<IList<IService>> GetServicesAsync(CancellationToken cancellationToken = default);
        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default);
        Task<int> RequestMtuAsync(int requestValue);
        bool UpdateConnectionInterval(ConnectionInterval interval);
    }

    public interface IService : IDisposable
    {
        Guid Id { get; }
        string Name { get; }
        bool IsPrimary { get; }
        IDevice Device { get; }

        Task<IList<ICharacteristic>> GetCharacteristicsAsync();
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        Guid Id { get; }
        string Uuid { get; }
        string Name { get; }
        /// <summary>The last value read or notified.</summary>
        byte[] Value { get; }
        string StringValue { get; }
        CharacteristicPropertyType Properties { get; }
        CharacteristicWriteType WriteType { get; set; }
        bool CanRead { get; }
        bool CanWrite { get; }
        bool CanUpdate { get; }
        IService Service { get; }

        Task<byte[]> ReadAsync(CancellationToken cancellationToken = default);
        Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default);
        Task StartUpdatesAsync();
        Task StopUpdatesAsync();
        Task<IList<IDescriptor>> GetDescriptorsAsync(CancellationToken cancellationToken = default);
        Task<IDescriptor> GetDescriptorAsync(Guid id, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// This descriptor is empty, while Plugin.BLE's has an id, a name, a value, and read and write
    /// methods.
    /// </summary>
    public interface IDescriptor
    {
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class BluetoothStateChangedArgs : System.EventArgs
    {
        public BluetoothStateChangedArgs(BluetoothState oldState, BluetoothState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public BluetoothState OldState { get; }
        public BluetoothState NewState { get; }
    }

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
    }

    public class DeviceErrorEventArgs : DeviceEventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic)
        {
            Characteristic = characteristic;
        }

        public ICharacteristic Characteristic { get; }
    }

    public class DeviceBondStateChangedEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
        public DeviceBondState State { get; set; }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    public class DeviceConnectionException : Exception
    {
        public DeviceConnectionException(Guid deviceId, string deviceName, string message) : base(message)
        {
            DeviceId = deviceId;
            DeviceName = deviceName;
        }

        public Guid DeviceId { get; }
        public string DeviceName { get; }
    }
}
