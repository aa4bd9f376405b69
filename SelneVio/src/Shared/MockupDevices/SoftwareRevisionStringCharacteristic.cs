/*
 * Implements a fixed, read-only ICharacteristic that reports software revision "1.0", and
 * MockupDeviceInfoService adds it as its only characteristic. Reads complete at once from the
 * constant text without any device. Members for writing, notifications, descriptors or the owning
 * service throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using CharacteristicWriteType = Plugin.BLE.Abstractions.CharacteristicWriteType;

namespace SelneVio.Shared.MockupDevices
{
    public class SoftwareRevisionStringCharacteristic : ICharacteristic
    {
        /// <summary>
        /// Id parses this UUID on each get, and Uuid returns it unchanged.
        /// </summary>
        public static string SoftwareRevisionStringUuid = "00002a28-0000-1000-8000-00805f9b34fb";

        public SoftwareRevisionStringCharacteristic()
        {
        }

        public Guid Id
        {
            get { return Guid.Parse(SoftwareRevisionStringUuid); }
        }

        public string Uuid
        {
            get { return SoftwareRevisionStringUuid; }
        }

        public string Name
        {
            get { return "Software Revision String"; }
        }

        /// <summary>
        /// Builds a new byte array on each get, so a caller that changes the returned bytes does
        /// not affect later reads.
        /// </summary>
        public byte[] Value
        {
            get { return Encoding.ASCII.GetBytes("1.0"); }
        }

        /// <summary>
        /// Returns the same text that Value encodes.
        /// </summary>
        public string StringValue
        {
            get { return "1.0"; }
        }

        public CharacteristicPropertyType Properties
        {
            get { throw new NotImplementedException(); }
        }

        public CharacteristicWriteType WriteType
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// CanRead is the only capability flag that answers; CanWrite and CanUpdate throw when
        /// read.
        /// </summary>
        public bool CanRead
        {
            get { return true; }
        }

        public bool CanWrite
        {
            get { throw new NotImplementedException(); }
        }

        public bool CanUpdate
        {
            get { throw new NotImplementedException(); }
        }

        public IService Service
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Nothing in this class raises ValueUpdated, so subscribers get no notifications.
        /// </summary>
        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        public Task<IDescriptor> GetDescriptorAsync(Guid id, CancellationToken cancellationToken = new CancellationToken())
        {
            throw new NotImplementedException();
        }

        public Task<IList<IDescriptor>> GetDescriptorsAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Completes at once with a fresh copy of Value; the cancellation token is not used.
        /// </summary>
        public Task<byte[]> ReadAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return Task.FromResult(Value);
        }

        /// <summary>
        /// The method is not async, so the exception is thrown directly by the call rather than
        /// carried in a returned task; the same holds for StopUpdatesAsync and WriteAsync.
        /// </summary>
        public Task StartUpdatesAsync()
        {
            throw new NotImplementedException();
        }

        public Task StopUpdatesAsync()
        {
            throw new NotImplementedException();
        }

        public Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = new CancellationToken())
        {
            throw new NotImplementedException();
        }
    }
}
