using System;
using System.Threading.Tasks;
using SelneVio.Platform.Helpers;

using Plugin.BLE.Abstractions.Contracts;

using Android.OS;
using System.Threading;

using Serilog;
using SelneVio.Shared.Diagnostics;

namespace SelneVio.Shared
{
    /// <summary>
    /// Every BLE read, write and subscription change shared by this singleton passes through
    /// MutexLock, so only one GATT operation runs at a time.
    /// </summary>
    public class BluetoothExtensionMethods : Singleton<BluetoothExtensionMethods>
    {
        static string Tag = typeof(BluetoothExtensionMethods).Name;
        private ILogger log = DebugLogger.GetLogger(typeof(BluetoothExtensionMethods).Name);
        public SemaphoreSlim MutexLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The timeout parameter is not used. A null characteristic returns null without taking the
        /// lock, and a failed read is logged and also returns null.
        /// </summary>
        public async Task<byte[]> ReadCharacteristicWithTimeout(ICharacteristic characteristic, int timeout = 2000)
        {
            if (characteristic == null)
            {
                return null;
            }
            byte[] bytesRead = null;
            await MutexLock.WaitAsync().ConfigureAwait(false);
            log.Debug("ReadAsync");
            try
            {
                bytesRead = await characteristic.ReadAsync();
            }
            catch (Exception ex)
            {
                log.Debug(ex.StackTrace);
            }
            // The lock is released outside any finally, so the catch above has to swallow every
            // exception or the lock would stay held for all later calls.
            MutexLock.Release();
            return bytesRead;

        }
        /// <summary>
        /// Returns false for a null characteristic, a lost connection or a write that threw.
        /// Otherwise it returns true.
        /// </summary>
        public async Task<bool> WriteCharacteristicWithTimeout(ICharacteristic characteristic, byte[] request, int timeout = 2000)
        {
            if (characteristic == null)
            {
                return false;
            }
            await MutexLock.WaitAsync().ConfigureAwait(false);
            if (Singleton<BLECommunication>.Instance.ConnectionLost)
            {
                MutexLock.Release();
                return false;
            }

            bool isWorking = true;
            bool writeSucceeded = true;

            // The write is posted to the Android main looper, and this method polls a flag every
            // 50 ms until the posted lambda has finished, keeping the lock held for the whole
            // write.
            new Handler(global::Android.OS.Looper.MainLooper).Post(async () => {
                log.Debug("WriteAsync");
                try {
                    await characteristic.WriteAsync(request);
                } catch (Exception ex) {
                    log.Debug(ex.StackTrace);
                    writeSucceeded = false;
                }

                isWorking = false;
            });
            // If the posted lambda never runs, this loop never ends and the lock is never
            // released.
            while (isWorking) {
                await Task.Delay(50);
            }
            MutexLock.Release();
            return writeSucceeded;

        }
        /// <summary>
        /// Returns false for a null characteristic or a start that threw, so the caller knows that
        /// notifications did not start.
        /// </summary>
        public async Task<bool> StartUpdates(ICharacteristic characteristic)
        {
            if (characteristic == null)
            {
                return false;
            }
            await MutexLock.WaitAsync().ConfigureAwait(false);
            log.Debug("StartUpdates");
            bool started = true;
            try
            {
                await characteristic.StartUpdatesAsync();
            }
            catch (Exception ex)
            {
                started = false;
                log.Debug(ex.StackTrace);
            }
            MutexLock.Release();
            return started;
        }
        /// <summary>
        /// Skips the stop when the connection is already lost, while StartUpdates makes no such
        /// check.
        /// </summary>
        public async Task StopUpdates(ICharacteristic characteristic)
        {
            if (characteristic == null)
            {
                return;
            }
            await MutexLock.WaitAsync().ConfigureAwait(false);
            if (Singleton<BLECommunication>.Instance.ConnectionLost)
            {
                MutexLock.Release();
                return;
            }
            try
            {
                await characteristic.StopUpdatesAsync();
                log.Debug("Subscription stop successfull");
            }
            catch (Exception ex)
            {
                log.Debug(ex.StackTrace);
                log.Debug("Subscription stop failed");
            }
            MutexLock.Release();

        }
    }
}
