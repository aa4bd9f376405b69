/*
 * A simulated BLE device that acts as a singleton IDevice, exposing one MockupBLEService and one
 * MockupDeviceInfoService in a fixed list. GetServicesAsync hands back that list and
 * GetServiceAsync picks from it by Id. SimulateConnect and SimulateDisconnect set the device state
 * and push the same state to each characteristic of the BLE service, which gates their
 * notifications. zeroGuid is the default identifier shared with the characteristics and this
 * device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using System.Threading;
using Plugin.BLE.Abstractions.EventArgs;
using SelneVio.Platform.Helpers;

namespace SelneVio.Shared.MockupDevices
{
   public class MockupBLEDevice : Singleton<MockupBLEDevice>, IDevice 
   {
      public enum SimulationType {
         PinballMachine = 0,
         Realistic
      };
      public static SimulationType Simulation = SimulationType.PinballMachine;

      public static string zeroGuid = "00000000-0000-0000-0000-000000000000";

      private MockupBLEService _mockupBLEService;
      private MockupDeviceInfoService _mockupDeviceInfoService;
      IList<IService> allServicesList = new List<IService>();

      /// <summary>
      /// Services are built once here, in list order BLE service then device info service.
      /// </summary>
      public MockupBLEDevice() {
         _mockupBLEService = new MockupBLEService();
         _mockupDeviceInfoService = new MockupDeviceInfoService();

         allServicesList.Add(_mockupBLEService);
         allServicesList.Add(_mockupDeviceInfoService);
     }

      private DeviceState _state;
      public DeviceState State => _state;
      /// <summary>
      /// Only the BLE service's characteristics are told; each is cast to MockupBLECharacteristic,
      /// so any other kind throws InvalidCastException.
      /// </summary>
      public void SimulateDisconnect() {
          _state = DeviceState.Disconnected;
          foreach(var ch in _mockupBLEService.AllCharacteristics) {
            ((MockupBLECharacteristic)ch).SimulateDisconnectCharacteristic();
          }
      }

      public void SimulateConnect() {
         _state = DeviceState.Connected;
         foreach(var ch in _mockupBLEService.AllCharacteristics) {
            ((MockupBLECharacteristic)ch).SimulateConnectCharacteristic();
         }
      }

      public void Dispose() {}

      public Task<bool> UpdateRssiAsync()
      {
          return Task.FromResult(true);
      }

      public Task<IList<IService>> GetServicesAsync(CancellationToken cancellationToken = default(CancellationToken))
      {
          return Task.FromResult(allServicesList);
      }

      /// <summary>
      /// Returns null when no service has the given Id.
      /// </summary>
      public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default(CancellationToken))
      {
          return Task.FromResult(allServicesList.FirstOrDefault(s => s.Id == id));
      }

      public Task<int> RequestMtuAsync(int requestValue)
      {
         throw new NotImplementedException();
      }

      public bool UpdateConnectionInterval(ConnectionInterval interval)
      {
        throw new NotImplementedException();
      }

      public IList<AdvertisementRecord> AdvertisementRecords => throw new NotImplementedException();

      public Guid Id => Guid.Parse(zeroGuid);
      public string Name => "NMEA2000 EASY CONNECT MOCKUP";
      public object NativeDevice => throw new NotImplementedException();
      /// <summary>
      /// Fixed signal strength; UpdateRssiAsync reports success without changing it.
      /// </summary>
      public int Rssi => -1;
   }
}
