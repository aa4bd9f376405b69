/*
 * A simulated BLE characteristic that stands in for the real Plugin.BLE stack, handing out stored
 * bytes on read and raising ValueUpdated to mimic notifications. The constructor starts a
 * background loop that, once updates are started and the characteristic is connected, advances the
 * simulated index and raises ValueUpdated about once a second. SetSimulatedValue packs per-signal
 * values from the signal database into bytes and stores them through Value. Connection state is
 * driven from outside through SimulateConnectCharacteristic and SimulateDisconnectCharacteristic.
 */
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Diagnostics;
using Serilog;

namespace SelneVio.Shared.MockupDevices
{
   public class MockupBLECharacteristic : ICharacteristic
   {
      private ILogger log = DebugLogger.GetLogger(nameof(MockupBLECharacteristic));

      private Guid _id = Guid.Parse(MockupBLEDevice.zeroGuid);
      private string uuid = MockupBLEDevice.zeroGuid;
      public byte[][] SimulatedValues = new byte[][] {};
      private byte[] _value = new byte[]{0xFF};

      public Guid InstanceID { get; private set; }
      public Guid Id => _id;

      /// <summary>
      /// Setting Uuid keeps Id in step with it; Guid.Parse throws if the string is not a GUID.
      /// </summary>
      public string Uuid {
         get { return uuid; }
         set{
            uuid = value;
            _id = Guid.Parse(value);
         }
      }

      private Task simulationLoopTask;
      protected bool updateNotificationStarted = false;

      private int simulatedValueIndex = 0;
      protected bool connected = false;

      /// <summary>
      /// SimulationLoop is virtual and called here, so a subclass override starts running before
      /// the subclass constructor body. The continuation runs only if the loop faults and logs the
      /// outer and each inner exception message.
      /// </summary>
      public MockupBLECharacteristic() {
         InstanceID = Guid.NewGuid();

         simulationLoopTask = SimulationLoop();
         simulationLoopTask.ContinueWith((t) => {
            log.Error(t.Exception.Message);
            foreach(Exception e in t.Exception.InnerExceptions) {
               log.Error(e.Message);
            }
         },TaskContinuationOptions.OnlyOnFaulted);
      }

      public string Name => null;

      public virtual byte[] Value {
         get {
            return _value;
         }
         // The setter raises ValueUpdated at once, whatever the connected state, unlike
         // RaiseValueUpdated.
         set{
            _value = value;  // report this value to the caller instead of calling the BLE stack
            CharacteristicUpdatedEventArgs e = new CharacteristicUpdatedEventArgs(this);
            ValueUpdated?.Invoke(this, e);
         }
      }

		/// <summary>
		/// Values are matched to the uuid's signals by position; extra signals past the end of
		/// values are skipped. Each signal's byte width is ceil(bitLength / 8), e.g. a 12-bit and a
		/// 4-bit signal give 2 + 1 = 3 bytes. The summed 64-bit value is cut to that many bytes in
		/// BitConverter's machine byte order, so at most 8 bytes come out.
		/// </summary>
		public void SetSimulatedValue(double?[] values) {
         try {  // exceptions are buried in ReadAsync
            ulong combinedValue = 0;
            int totalLength = 0;
            var signalsForUuid = SignalDatabase.Instance.SignalUuidDictionary[uuid];
            for(int i = 0; i < signalsForUuid.Count; i++) {
               Signal signal = signalsForUuid[i];
               if (i >= values.Length)
                  break;
               double? v = values[i];
               var signalValue = signal.UInt64RepresentationOfSignalValue(v);
               combinedValue += signalValue;
               totalLength += (int) Math.Ceiling(signal.bitLength / 8.0);
            }
            byte[] uint64bytes = BitConverter.GetBytes(combinedValue);
            byte[] result = uint64bytes.Take(totalLength).ToArray();
            Value = result;
         } catch(IndexOutOfRangeException e) {
            throw e;
         }
      }

      /// <summary>
      /// Wraps the index round the array, e.g. with 3 values index 2 becomes 0; with no values it
      /// stays 0.
      /// </summary>
      public virtual void IncrementSimulatedValue() {
         if(SimulatedValues.Count() > 0) {
            simulatedValueIndex = (simulatedValueIndex+1) % SimulatedValues.Count();
         } else {
            simulatedValueIndex = 0;
         }
      }

      public void SimulateDisconnectCharacteristic() {
         connected = false;
      }

      public void SimulateConnectCharacteristic() {
         connected = true;
      }

      public Task<IDescriptor> GetDescriptorAsync(Guid id, CancellationToken cancellationToken = default(CancellationToken))
      {
         throw new NotImplementedException();
      }

      public Task<IList<IDescriptor>> GetDescriptorsAsync(CancellationToken cancellationToken = default(CancellationToken))
      {
         throw new NotImplementedException();
      }

      /// <summary>
      /// Each read waits 20 ms and advances the simulated index before returning the stored bytes.
      /// </summary>
      public virtual async Task<byte[]> ReadAsync(System.Threading.CancellationToken cancellationToken = new System.Threading.CancellationToken ()) {
         await Task.Delay(20);
         IncrementSimulatedValue();
         return Value;
      }

      public async Task StartUpdatesAsync()
      {
         log.Debug("MockupBLECharacteristic::StartUpdatesAsync InstanceID: " + InstanceID);
         updateNotificationStarted = true;
      }

      /// <summary>
      /// The flag is cleared only after a 10 ms delay, so the loop can still raise one notification
      /// meanwhile.
      /// </summary>
      public async Task StopUpdatesAsync()
      {
         log.Debug("MockupBLECharacteristic::StopUpdatesAsync InstanceID: " + InstanceID);
         await Task.Delay(10);
         updateNotificationStarted = false;
      }

      /// <summary>
      /// Unlike the Value setter, this raises the event only while connected.
      /// </summary>
      protected void RaiseValueUpdated(CharacteristicUpdatedEventArgs e) {
         if(connected) {
            ValueUpdated?.Invoke(this, e);
         }
      }

      public CharacteristicPropertyType Properties => throw new NotImplementedException();

      public CharacteristicWriteType WriteType { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
      public bool CanRead => throw new NotImplementedException();
      public bool CanWrite => throw new NotImplementedException();
      public bool CanUpdate => throw new NotImplementedException();
      public IService Service => throw new NotImplementedException();
      public string StringValue => throw new NotImplementedException();

      public virtual Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = new CancellationToken ()) {
         log.Debug("MockupBLECharacteristic::WriteAsync: "+BitConverter.ToString(data));
         return Task.FromResult<bool>(true);
      }

      public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

      /// <summary>
      /// Never exits; it checks both flags once after each one-second wait.
      /// </summary>
      protected virtual async Task SimulationLoop() {
         while(true) {
            await Task.Delay(1000);


            if(updateNotificationStarted && connected) {
               IncrementSimulatedValue();
               CharacteristicUpdatedEventArgs e = new CharacteristicUpdatedEventArgs(this);
               ValueUpdated?.Invoke(this, e);
            }
         }
      }
   }
}
