// Replacement for the dongle hardware behind the radio: the GATT services a dongle serves. Generic
// access (0x1800: its name), device information (0x180A: software revision 0x2A28, "1.0" until a new
// firmware image is enabled, then that image's version) and the firmware update service (OAD,
// f000ffc0: FFC1 identify, FFC2 block, FFC5 control), each write answered by a notification computed
// from it. Not the app's data service (fb3d8000): that is served by the app's own mock-up.
// The firmware images it takes: an 8-byte image id "NMBTGWBL", then, as the app's OADMetadata
// reads them, a CRC-32 of the bytes from offset 12 on (bytes 8-11), the length (24-27) and the
// version, one byte a part (32-35: 1, 0, 23, 0 is 1.0.23.0).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE
{
    class DongleHardware
    {
        const string ImageId = "NMBTGWBL";
        const int HeaderLength = 36;
        const int ImageCapacity = 128 * 1024;

        // The OAD status codes of the dongle's firmware.
        const byte Success = 0, CrcError = 1, BufferOverflow = 3, NotStarted = 5, DownloadNotComplete = 6,
            ImageTooBig = 8, IncompatibleImage = 9, InvalidFile = 10, NotSupported = 13, DownloadComplete = 14;
        const byte BlockRequest = 0x12;

        readonly Device device;
        readonly Characteristic identify, control;
        string softwareRevision = "1.0";

        // The update in progress: the accepted image identity, then the image as its blocks arrive.
        byte[] identity;
        bool started, downloaded;
        uint nextBlock;
        readonly List<byte> image = new List<byte>();

        public DongleHardware(Device device)
        {
            this.device = device;
            var writeAndNotify = CharacteristicPropertyType.Write | CharacteristicPropertyType.WriteWithoutResponse | CharacteristicPropertyType.Notify;
            identify = new Characteristic("f000ffc1-0451-4000-b000-000000000000", "Img Identify", writeAndNotify, null, OnIdentify);
            var block = new Characteristic("f000ffc2-0451-4000-b000-000000000000", "Img Block", writeAndNotify, null, OnBlock);
            control = new Characteristic("f000ffc5-0451-4000-b000-000000000000", "OAD Extended Control", writeAndNotify, null, OnControl);
            Services = new List<IService>
            {
                new Service(device, "00001800-0000-1000-8000-00805f9b34fb", "Generic Access",
                    new Characteristic("00002a00-0000-1000-8000-00805f9b34fb", "Device Name", CharacteristicPropertyType.Read, () => Encoding.UTF8.GetBytes(device.Name ?? ""), null)),
                new Service(device, "0000180a-0000-1000-8000-00805f9b34fb", "Device Information",
                    new Characteristic("00002a28-0000-1000-8000-00805f9b34fb", "Software Revision String", CharacteristicPropertyType.Read, () => Encoding.ASCII.GetBytes(softwareRevision), null)),
                new Service(device, "f000ffc0-0451-4000-b000-000000000000", "OAD", identify, block, control),
            };
        }

        public IList<IService> Services { get; }

        /// <summary>A block (4-byte number and data) fills one write: the link's MTU less 3, at most 255.</summary>
        int BlockSize => Math.Min(device.Mtu - 3, 255);

        /// <summary>A new link starts with no update in progress and no notifications enabled.</summary>
        public void Reset()
        {
            identity = null;
            started = downloaded = false;
            nextBlock = 0;
            image.Clear();
            foreach (var characteristic in Services.SelectMany(s => ((Service)s).Characteristics))
            {
                characteristic.Notifying = false;
            }
        }

        void OnIdentify(byte[] data)
        {
            byte status;
            if (data.Length != 22)
            {
                status = InvalidFile;
            }
            else if (Encoding.ASCII.GetString(data, 0, 8) != ImageId)
            {
                status = IncompatibleImage;
            }
            else
            {
                var length = BitConverter.ToUInt32(data, 14);
                status = length <= HeaderLength ? InvalidFile : length > ImageCapacity ? ImageTooBig : Success;
            }
            if (status == Success)
            {
                identity = data;
                started = downloaded = false;
                image.Clear();
            }
            Notify(identify, status);
        }

        void OnControl(byte[] data)
        {
            switch (data[0])
            {
                case 0x01:
                    Notify(control, 0x01, (byte)BlockSize, 0x00);
                    break;
                case 0x02:
                    Notify(control, 0x02, identity != null && data.Length > 1 && data[1] > 0 ? Success : NotStarted);
                    break;
                case 0x03:
                    started = identity != null;
                    downloaded = false;
                    nextBlock = 0;
                    image.Clear();
                    NotifyBlockRequest(started ? Success : NotStarted);
                    break;
                case 0x04:
                    var status = downloaded ? Success : DownloadNotComplete;
                    if (downloaded)
                    {
                        softwareRevision = string.Join(".", image.Skip(32).Take(4));
                        identity = null;
                        downloaded = false;
                        image.Clear();
                    }
                    Notify(control, 0x04, status);
                    break;
                case 0x05:
                    identity = null;
                    started = downloaded = false;
                    image.Clear();
                    Notify(control, 0x05, Success);
                    break;
                default:
                    Notify(control, data[0], NotSupported);
                    break;
            }
        }

        /// <summary>Takes the block it asked for; answers with the next one it wants, or completion after the last.</summary>
        void OnBlock(byte[] data)
        {
            if (!started || data.Length < 4)
            {
                NotifyBlockRequest(NotStarted);
                return;
            }
            var length = (int)BitConverter.ToUInt32(identity, 14);
            var dataLength = data.Length - 4;
            if (BitConverter.ToUInt32(data, 0) != nextBlock)
            {
                NotifyBlockRequest(DownloadNotComplete);
            }
            else if (dataLength != Math.Min(BlockSize - 4, length - image.Count))
            {
                NotifyBlockRequest(BufferOverflow);
            }
            else
            {
                image.AddRange(data.Skip(4));
                if (image.Count < length)
                {
                    nextBlock++;
                    NotifyBlockRequest(Success);
                }
                else if (Crc32(image.Skip(12)) == BitConverter.ToUInt32(image.Take(12).Skip(8).ToArray(), 0))
                {
                    started = false;
                    downloaded = true;
                    nextBlock = 0;
                    NotifyBlockRequest(DownloadComplete);
                }
                else
                {
                    image.RemoveRange(image.Count - dataLength, dataLength);
                    NotifyBlockRequest(CrcError);
                }
            }
        }

        void NotifyBlockRequest(byte status) => Notify(control, new[] { BlockRequest, status }.Concat(BitConverter.GetBytes(nextBlock)).ToArray());

        /// <summary>The answer reaches the phone one link interval after the write.</summary>
        void Notify(Characteristic characteristic, params byte[] value)
        {
            Task.Delay(Adapter.LinkDelay).ContinueWith(_ =>
            {
                if (device.State == DeviceState.Connected)
                {
                    characteristic.Notify(value);
                }
            });
        }

        static uint Crc32(IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    class Service : IService
    {
        public Service(IDevice device, string uuid, string name, params Characteristic[] characteristics)
        {
            Device = device;
            Id = Guid.Parse(uuid);
            Name = name;
            Characteristics = characteristics;
            foreach (var characteristic in characteristics)
            {
                characteristic.Service = this;
            }
        }

        public Guid Id { get; }
        public string Name { get; }
        /// <summary>
        /// Every service in this stub reports itself as primary, whereas Plugin.BLE takes this from
        /// the service type the device reports.
        /// </summary>
        public bool IsPrimary => true;
        public IDevice Device { get; }
        public IList<Characteristic> Characteristics { get; }

        public Task<IList<ICharacteristic>> GetCharacteristicsAsync() => Task.FromResult<IList<ICharacteristic>>(Characteristics.ToList<ICharacteristic>());

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id) => Task.FromResult<ICharacteristic>(Characteristics.FirstOrDefault(c => c.Id == id));

        public void Dispose()
        {
        }
    }

    class Characteristic : ICharacteristic
    {
        readonly Func<byte[]> read;
        readonly Action<byte[]> write;

        public Characteristic(string uuid, string name, CharacteristicPropertyType properties, Func<byte[]> read, Action<byte[]> write)
        {
            Id = Guid.Parse(uuid);
            Name = name;
            Properties = properties;
            this.read = read;
            this.write = write;
        }

        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        public Guid Id { get; }
        public string Uuid => Id.ToString();
        public string Name { get; }
        public byte[] Value { get; private set; } = new byte[0];
        public string StringValue => Encoding.UTF8.GetString(Value);
        public CharacteristicPropertyType Properties { get; }
        public CharacteristicWriteType WriteType { get; set; }
        public bool CanRead => Properties.HasFlag(CharacteristicPropertyType.Read);
        public bool CanWrite => (Properties & (CharacteristicPropertyType.Write | CharacteristicPropertyType.WriteWithoutResponse)) != 0;
        public bool CanUpdate => Properties.HasFlag(CharacteristicPropertyType.Notify);
        public IService Service { get; set; }
        internal bool Notifying { get; set; }

        DongleHardware Hardware => ((Device)Service.Device).Hardware;

        void CheckLink(bool supported, string operation)
        {
            if (Service.Device.State != DeviceState.Connected)
            {
                throw new InvalidOperationException($"{operation} {Name}: the device is not connected.");
            }
            if (!supported)
            {
                throw new InvalidOperationException($"{operation} {Name}: not supported by the characteristic.");
            }
        }

        public async Task<byte[]> ReadAsync(CancellationToken cancellationToken = default)
        {
            CheckLink(CanRead, "Read");
            await Task.Delay(Adapter.LinkDelay, cancellationToken).ConfigureAwait(false);
            lock (Hardware)
            {
                return Value = read();
            }
        }

        public async Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            CheckLink(CanWrite, "Write");
            await Task.Delay(Adapter.LinkDelay, cancellationToken).ConfigureAwait(false);
            lock (Hardware)
            {
                write(data);
            }
            // This stub returns true for every write that passes CheckLink, whereas Plugin.BLE
            // returns whether the platform's write succeeded.
            return true;
        }

        /// <summary>
        /// Here notifications are turned on by setting a flag only, with no write to the
        /// characteristic's configuration descriptor as Plugin.BLE makes on Android.
        /// </summary>
        public Task StartUpdatesAsync()
        {
            CheckLink(CanUpdate, "Notifications on");
            Notifying = true;
            return Task.CompletedTask;
        }

        public Task StopUpdatesAsync()
        {
            CheckLink(CanUpdate, "Notifications off");
            Notifying = false;
            return Task.CompletedTask;
        }

        /// <summary>The dongle sends a value: it reaches the phone while notifications are on.</summary>
        internal void Notify(byte[] value)
        {
            if (Notifying)
            {
                Value = value;
                ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
            }
        }

        /// <summary>
        /// This stub gives an empty descriptor list and a null descriptor for any id, whereas
        /// Plugin.BLE returns the descriptors the device reports for the characteristic.
        /// </summary>
        public Task<IList<IDescriptor>> GetDescriptorsAsync(CancellationToken cancellationToken = default) => Task.FromResult<IList<IDescriptor>>(new List<IDescriptor>());

        public Task<IDescriptor> GetDescriptorAsync(Guid id, CancellationToken cancellationToken = default) => Task.FromResult<IDescriptor>(null);
    }
}
