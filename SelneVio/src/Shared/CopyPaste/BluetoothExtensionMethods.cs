using System;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using Serilog;
using SelneVio.Shared.Diagnostics;
using SelneVio.Platform.Helpers;

namespace SelneVio.Shared.CopyPaste
{
    /// <summary>
    /// Shared instance whose single-permit semaphore lets only one device operation run at a time
    /// across all callers.
    /// </summary>
    public class BluetoothExtensionMethods : Singleton<BluetoothExtensionMethods>
    {
        static string Tag = typeof(BluetoothExtensionMethods).Name;
        ILogger log = DebugLogger.GetLogger(typeof(BluetoothExtensionMethods).Name);
        /// <summary>
        /// Public so callers can hold the same lock around their own sequences; a caller that waits
        /// without releasing blocks every read, write and subscription.
        /// </summary>
        public SemaphoreSlim MutexLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Returns null when the characteristic is null or the read throws; the timeout argument is
        /// not used.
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
                // The lock is released after the try/catch, so it is freed even when the read
                // fails.
                bytesRead = await characteristic.ReadAsync();
            }
            catch (Exception e)
            {
                log.Debug(e.StackTrace);
            }
            MutexLock.Release();
            return bytesRead;
        }

        /// <summary>
        /// Returns true once the write attempt has finished without throwing; a null characteristic
        /// or a failed write gives false.
        /// </summary>
        public async Task<bool> WriteCharacteristicWithTimeout(ICharacteristic characteristic, byte[] request, int timeout = 2000)
        {
            if (characteristic == null)
            {
                return false;
            }
            await MutexLock.WaitAsync().ConfigureAwait(false);            
            bool isWorking = true;
            bool succeeded = true;
            var handler = new Handler(Looper.MainLooper);
            // The write is started on the Android main looper, and this method polls every 50 ms
            // until that posted work clears the flag.
            handler.Post(async () => {
                log.Debug("WriteAsync");
                try
                {
                    await characteristic.WriteAsync(request);
                }
                catch (Exception e)
                {
                    succeeded = false;
                    log.Debug(e.StackTrace);
                }                
                // Must run on every path, since the polling loop and the held lock wait for it.
                isWorking = false;
                return;
            });
            while (isWorking)
            {
                await Task.Delay(50);
            }
            MutexLock.Release();
            return succeeded;
        }

        /// <summary>
        /// Returns false for a null characteristic or a failed start, so callers can tell whether
        /// notifications started.
        /// </summary>
        public async Task<bool> StartUpdates(ICharacteristic characteristic)
        {
            if (characteristic == null)
            {
                return false;
            }
            log.Debug("StartUpdates");

            await MutexLock.WaitAsync().ConfigureAwait(false);
            log.Debug("StartUpdates");
            bool started = true;
            try
            {
                await characteristic.StartUpdatesAsync();
            }
            catch (Exception e)
            {
                started = false;
                log.Debug(e.StackTrace);
            }
            MutexLock.Release();
            return started;
        }

        /// <summary>
        /// Failures are only logged; the lock is released either way.
        /// </summary>
        public async Task StopUpdates(ICharacteristic characteristic)
        {
            if (characteristic == null)
            {
                return;
            }
            await MutexLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await characteristic.StopUpdatesAsync();
                log.Debug("Subscription stop successfull");
            }
            catch (Exception e)
            {
                log.Debug(e.StackTrace);
                log.Debug("Subscription stop failed");
            }
            MutexLock.Release();
            return;
        }

    }
}
