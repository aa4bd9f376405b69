/*
 * Provides a fake BLE device information service. It implements IService with one canned
 * characteristic, the software revision string, so the characteristic can be read without a real
 * device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;

namespace SelneVio.Shared.MockupDevices
{
    public class MockupDeviceInfoService : IService
    {
        public IList<ICharacteristic> AllCharacteristics = new List<ICharacteristic>();

        public MockupDeviceInfoService()
        {
            AllCharacteristics.Add(new SoftwareRevisionStringCharacteristic());
        }

        /// <summary>
        /// Id parses this string on every get.
        /// </summary>
        public static string DeviceInfoServiceUuid = "0000180a-0000-1000-8000-00805f9b34fb";

        public Guid Id
        {
            get { return Guid.Parse(DeviceInfoServiceUuid); }
        }

        public string Name
        {
            get { return "Device information mockup"; }
        }

        /// <summary>
        /// This member and Device throw NotImplementedException on access.
        /// </summary>
        public bool IsPrimary
        {
            get { throw new NotImplementedException(); }
        }

        public IDevice Device
        {
            get { throw new NotImplementedException(); }
        }

        public void Dispose()
        {
            // noop
        }

        /// <summary>
        /// Returns null when no characteristic has the given id.
        /// </summary>
        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            // get specific characteristic
            return Task.FromResult(AllCharacteristics.FirstOrDefault(c => c.Id == id));
        }

        /// <summary>
        /// Returns the same list object, so characteristics added later also show up in the result.
        /// </summary>
        public Task<IList<ICharacteristic>> GetCharacteristicsAsync()
        {
            // get all characteristics
            return Task.FromResult(AllCharacteristics);
        }
    }
}
