/*
 * Runs an over-the-air image download to a Bluetooth LE device through a request/response exchange
 * on three characteristics of one service. PerformOverTheAirDownload wraps Download, which reads
 * the image file, can reconnect, discovers services into a shared map, subscribes to
 * notifications, and then runs the handshake: block size, image identity, image count, start, the
 * block loop, and enable. Each request goes through SendAndWaitForResponse, which writes one
 * characteristic and waits on an auto-reset event. The matching ValueUpdated handler sets that
 * event after storing the newest value. All state is static, so every caller shares one
 * connection, one discovery map and one set of handlers, and changes are published through static
 * events whose sender is null.
 */
using Android.Bluetooth;
using CodeTiger.Threading;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SelneVio.Platform.Helpers;
using SelneVio.Platform.OAD.Profiler;
using SelneVio.Shared.CopyPaste;
using SelneVio.Shared.Diagnostics;

namespace SelneVio.Platform.OAD
{
    public static class OverTheAirDownloader
    {
        /// <summary>
        /// One logger tagged with the class name serves every static member; some error paths use
        /// Serilog's global Log instead.
        /// </summary>
        private static ILogger log = DebugLogger.GetLogger(nameof(OverTheAirDownloader));

        /// <summary>
        /// These two identifiers are only read by GetImageVersionOnDevice, through
        /// SoftwareRevisionStringCharacteristic.
        /// </summary>
        public static string DeviceInfoServiceUuid = "0000180a-0000-1000-8000-00805f9b34fb";
        public static string SoftwareRevisionStringUuid = "00002a28-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// The service string is lowercase and the characteristic strings are uppercase. Lookups in
        /// the map go through Guid.Parse, which ignores case. The string-keyed helpers near the end
        /// compare with ==, so callers must pass these exact constants.
        /// </summary>
        static string OADServiceUuid = "f000ffc0-0451-4000-b000-000000000000";
        static string OADImgIdentifyUuid = "F000FFC1-0451-4000-B000-000000000000";
        static string OADImgBlockUuid = "F000FFC2-0451-4000-B000-000000000000";
        static string OADExtendedControlUuid = "F000FFC5-0451-4000-B000-000000000000";

        /// <summary>
        /// Filled by GetServicesAndCharacteristics and cleared at the start of each discovery.
        /// Every characteristic getter below searches it by Id, so they all return null until
        /// discovery has run.
        /// </summary>
        static Dictionary<IService, List<ICharacteristic>> serviceCharacteristicsMap = new Dictionary<IService, List<ICharacteristic>>();

        /// <summary>
        /// Guards against adding the ValueUpdated handlers twice. It is set before notifications
        /// are started, so RemoveNotifications still detaches the handlers if starting them fails.
        /// </summary>
        static bool notificationsAttached = false;
        static IBluetoothLE ble = CrossBluetoothLE.Current;
        static IAdapter adapter = CrossBluetoothLE.Current.Adapter;
        /// <summary>
        /// Time of the previous accepted block, used by UpdateTimeExpectation. It is null only
        /// until the first accepted block, and nothing in the download path resets it.
        /// </summary>
        static DateTime? _timeOfLastBlock = null;
        /// <summary>
        /// Rolling windows for the speed and time-left estimates. Each queue is trimmed to its 30
        /// newest samples.
        /// </summary>
        static Queue<double> _speedInBytesPerSecondQueue = new Queue<double>();
        static Queue<double> _timeInSecondsBetweenBlocksQueue = new Queue<double>();

        /// <summary>
        /// The connection used by every request and by service discovery. Connect sets it,
        /// Disconnect clears it, and it can be null after a failed connect or bond.
        /// </summary>
        public static IDevice ActiveDevice = null;

        private static IService mainService = null;

        /// <summary>
        /// Matches on the parsed service Guid and returns the IService key itself, or null when
        /// discovery has not found the service.
        /// </summary>
        public static IService OADService => serviceCharacteristicsMap.FirstOrDefault(t => t.Key.Id == Guid.Parse(OADServiceUuid)).Key;
        /// <summary>
        /// Each of these getters runs a fresh map lookup, so a characteristic picked up before a
        /// rediscovery can differ from the one returned afterwards.
        /// </summary>
        public static ICharacteristic OADImgIdentifyCharacteristic => GetCharacteristic(OADServiceUuid, OADImgIdentifyUuid);
        public static ICharacteristic OADImgBlockCharacteristic => GetCharacteristic(OADServiceUuid, OADImgBlockUuid);
        public static ICharacteristic OADExtendedControlCharacteristic => GetCharacteristic(OADServiceUuid, OADExtendedControlUuid);
        public static ICharacteristic SoftwareRevisionStringCharacteristic => GetCharacteristic(DeviceInfoServiceUuid, SoftwareRevisionStringUuid);

        public static event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public static event EventHandler<StateChangedEventArgs> StateChanged;
        public static event EventHandler<ServicesAndCharacteristicsNeedUpdatingEventArgs> ServicesAndCharacteristicsNeedUpdatingChanged;
        public static event EventHandler<BlockSizeChangedEventArgs> BlockSizeChanged;

        static int? _blockSize = null;
        /// <summary>
        /// Set from GetOADBlockSize at the start of each download. Download casts it to int for
        /// every GetBlock call, so it must be set before the block loop runs.
        /// </summary>
        public static int? BlockSize
        {
            get
            {
                return _blockSize;
            }
            set
            {
                // The event fires only on a real change, so setting the same block size again
                // raises nothing.
                if (_blockSize != value)
                {
                    _blockSize = value;
                    BlockSizeChanged?.Invoke(null, new BlockSizeChangedEventArgs(_blockSize));
                }
            }
        }

        static float _oadProgress = 0;

        /// <summary>
        /// A fraction from 0 to 1, not a percentage. For example, block index 50 of 200 gives 0.25.
        /// The event fires only when the value changes.
        /// </summary>
        public static float OADProgress
        {
            get
            {
                return _oadProgress;
            }
            set
            {
                if(_oadProgress != value)
                {
                    _oadProgress = value;
                    ProgressChanged?.Invoke(null, new ProgressChangedEventArgs(_oadProgress));
                }
            }
        }

        /// <summary>
        /// Scales the stored fraction, so 0.25 reads as 25.
        /// </summary>
        public static float OADProgressPercentage
        {
            get
            {
                return _oadProgress * 100;
            }
        }

        /// <summary>
        /// Written by UpdateTimeExpectation after each accepted block. It is null until two blocks
        /// have been accepted, because the first only records a timestamp.
        /// </summary>
        public static float? TimeLeftInSeconds { get; set; }

        /// <summary>
        /// Worked cases: null while updating gives "Calculating..", null otherwise gives "-", 125 s
        /// gives "2 min 5 s", and 45 s gives "45 s". Minutes and seconds are truncated, not
        /// rounded.
        /// </summary>
        public static string TimeLeftText
        {
            get
            {
                if(TimeLeftInSeconds == null && State == OADState.Updating)
                {
                    return "Calculating..";
                }
                if (TimeLeftInSeconds == null)
                {
                    return "-";
                }
                int minutes = (int)(TimeLeftInSeconds / 60);
                int seconds = (int)(TimeLeftInSeconds % 60);
                string result;
                if (minutes > 0)
                    result = $"{minutes} min {seconds} s";
                else
                    result = $"{seconds} s";
                return result;
            }
        }
        /// <summary>
        /// The mean of the speed window, written by UpdateTimeExpectation.
        /// </summary>
        public static double SpeedInBytesPerSecond { get; set; }

        static bool _servicesAndCharacteristicsNeedUpdating = true;
        /// <summary>
        /// True means the next GetServicesAndCharacteristics call rediscovers everything. It is
        /// false only after a discovery that found at least three services, and Connect and
        /// Disconnect set it back to true.
        /// </summary>
        public static bool ServicesAndCharacteristicsNeedUpdating
        {
            get
            {
                return _servicesAndCharacteristicsNeedUpdating;
            }
            set
            {
                if (_servicesAndCharacteristicsNeedUpdating != value)
                {
                    _servicesAndCharacteristicsNeedUpdating = value;
                    ServicesAndCharacteristicsNeedUpdatingChanged?.Invoke(null, new ServicesAndCharacteristicsNeedUpdatingEventArgs(_servicesAndCharacteristicsNeedUpdating));
                }
            }
        }

        public enum OADState
        {
            WaitingToStartUpdate,
            Updating,
            UpdateSucceeded,
            UpdateFailed
        }

        static OADState _state = OADState.WaitingToStartUpdate;
        /// <summary>
        /// Raises StateChanged only on a real change. PerformOverTheAirDownload and Download both
        /// set Updating, but the second set raises nothing.
        /// </summary>
        public static OADState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    StateChanged?.Invoke(null, new StateChangedEventArgs(_state));
                }
            }
        }

        /// <summary>
        /// The public entry point. Exceptions from Download are caught and not rethrown, so callers
        /// learn the outcome only through State and StateChanged. The profiler flag is turned off
        /// only on the success path.
        /// </summary>
        public static async Task PerformOverTheAirDownload(string deviceUuidToConnectTo, string deviceImage, bool needDisconnect = true)
        {
            log.Debug($"PerformOverTheAirDownload: device {deviceUuidToConnectTo}, image: {deviceImage}");
            State = OADState.Updating;
            try
            {
                OADProfiler.Download.Active = true;
                await Download(deviceUuidToConnectTo, deviceImage, needDisconnect);
                OADProfiler.Download.Active = false;
                State = OADState.UpdateSucceeded;
            }
            catch (Exception ex)
            {
                State = OADState.UpdateFailed;
            }
        }

        /// <summary>
        /// One auto-reset event and one last-value buffer per characteristic. A handler stores the
        /// value, then sets the event. A Set that nobody is waiting for stays pending, so the next
        /// wait on that characteristic completes at once with whatever value was stored last.
        /// </summary>
        static AsyncAutoResetEvent OADImgIdentifyNotificationAutoResetEvent = new AsyncAutoResetEvent(false);
        static byte[] lastOADImgIdentifyCharacteristicValue = null;

        static AsyncAutoResetEvent OADImgBlockNotificationAutoResetEvent = new AsyncAutoResetEvent(false);
        static byte[] lastOADImgBlockCharacteristicValue = null;

        static AsyncAutoResetEvent OADExtendedControlNotificationAutoResetEvent = new AsyncAutoResetEvent(false);
        static byte[] lastOADExtendedControlCharacteristicValue = null;

        /// <summary>
        /// The steps must run in this order. Discovery fills the map that the characteristic
        /// getters read. Notifications must be running before any request, because every response
        /// arrives as a notification. The block size must be known before GetBlock is called.
        /// </summary>
        private static async Task Download(string deviceUuidToConnectTo, string deviceImage, bool needDisconnect = true)
        {
            log.Debug($"Download: device {deviceUuidToConnectTo}, image: {deviceImage}");
            State = OADState.Updating;
            OADProgress = 0;
            // The image is read before any Bluetooth work, so a bad file fails before the device
            // is touched.
            var image = OADBinaryReader.ReadBinaryFile(deviceImage);

            // With needDisconnect true, any existing connection is dropped and a fresh one is
            // made. Connect marks services stale, so the discovery call below runs again.
            if (needDisconnect)
            {
                await Disconnect();
                await Connect(Guid.Parse(deviceUuidToConnectTo));
            }

            await GetServicesAndCharacteristics();
            await SetupNotifications();

            BlockSize = await GetOADBlockSize();
            log.Debug($"blockSize: {BlockSize}");

            var imgIdentityResponse = await SendImageIdentity(image.imageIdentityPayload);
            log.Debug($"imgIdentityResponse: {imgIdentityResponse}");
            if (imgIdentityResponse != OADReturnValue.OAD_SUCCESS)
                throw new Exception($"imgIdentityResponse: {imgIdentityResponse}");

            var oadControlResponse = await SendSetImageCountToOADControl();
            log.Debug($"oadControlResponse: {oadControlResponse}");
            if (oadControlResponse != OADReturnValue.OAD_SUCCESS)
                throw new Exception($"oadControlResponse: {oadControlResponse}");

            var startOadResponse = await SendStartOADToImageControl();
            log.Debug($"startOadResponse: {startOadResponse}");
            // The block loop only runs when the device accepts the start request and asks for
            // block 0. Otherwise the download fails.
            if (startOadResponse.OADBlockWriteSuccess && startOadResponse.BlockNumber == 0)
            {
                // The device, not this loop, picks the next block. The index is replaced by the
                // BlockNumber in each successful response, so blocks need not be sent in order.
                int CurrentBlockIndex = 0;
                // Counts sends of the current block and is reset whenever the device accepts one.
                // A block is sent at most six times: the sixth rejection makes the count 6, which
                // is greater than 5, and the download throws.
                int triesOnCurrentBlock = 0;
                while (true)
                {
                    var block = image.GetBlock(CurrentBlockIndex, (int)BlockSize);
                    if (block.Count == 0)
                    {
                        throw new Exception("Out of blocks!");
                    }
                    // Used only in the log line as the highest index.
                    var realNumberOfBlocks = image.NumberOfBlocks - 1;
                    log.Debug($"Sending block index: {CurrentBlockIndex} / {realNumberOfBlocks}");
                    OADProfiler.SendingBlocks.Active = true;
                    var imageBlockWriteCharResponse = await SendBlock((uint)CurrentBlockIndex, image.GetBlock(CurrentBlockIndex, (int)BlockSize));
                    OADProfiler.SendingBlocks.Active = false;
                    triesOnCurrentBlock += 1;
                    try
                    {
                        // Progress is taken from the index just sent, before the response is
                        // checked, so it stays below 1 until the finished flag sets it to 1.0.
                        OADProgress = ((float)CurrentBlockIndex / (float)image.NumberOfBlocks);
                    }
                    catch (DivideByZeroException ex)
                    {
                        OADProgress = 0;
                        throw ex;
                    }
                    // The finished flag is tested before the write-success flag, so a response
                    // carrying both ends the loop.
                    if (imageBlockWriteCharResponse.OADFinished)
                    {
                        log.Debug("OAD Download Complete!");
                        OADProgress = 1.0f;
                        break;
                    }
                    else if (imageBlockWriteCharResponse.OADBlockWriteSuccess)
                    {
                        log.Debug($"Image block response requesting next block: {imageBlockWriteCharResponse.BlockNumber}");
                        CurrentBlockIndex = (int)imageBlockWriteCharResponse.BlockNumber;
                        triesOnCurrentBlock = 0;
                        // The time estimate is updated only for accepted blocks, so retries do not
                        // add samples to the speed window.
                        UpdateTimeExpectation(CurrentBlockIndex, image.NumberOfBlocks, (int)BlockSize);
                    }
                    else
                    {
                        if (triesOnCurrentBlock > 5)
                        {
                            throw new Exception($"To many tries on this block triesOnCurrentBlock: {triesOnCurrentBlock}");
                        }
                        log.Debug($"imageBlockWriteCharResponse not OK. but will try again. triesOnCurrentBlock: {triesOnCurrentBlock}");
                    }
                }
            }
            else
            {
                throw new Exception($"startOadResponse: {startOadResponse}");
            }
            // Sent only after the block loop has finished. A failing return value ends the download.
            var imageControlResponse = await SendEnableOADImageToImageControl();
            log.Debug($"imageControlResponse: {imageControlResponse}");
            if (imageControlResponse != OADReturnValue.OAD_SUCCESS)
                throw new Exception($"imageControlResponse: {imageControlResponse}");
            OADProgress = 1.0f;
        }

        /// <summary>
        /// Works on the current ActiveDevice and reuses the cached discovery when it is still
        /// valid. The value is read with a 2000 ms timeout and decoded as ASCII.
        /// </summary>
        public static async Task<string> GetImageVersionOnDevice(string deviceUuidToConnectTo)
        {
            log.Debug($"GetImageVersionOnDevice");
            await GetServicesAndCharacteristics();

            var characteristic = SoftwareRevisionStringCharacteristic;
            if (characteristic == null)
            {
                throw new Exception("characteristic == null, GetServicesAndCharacteristics was not successfull.");
            }
            var val = await Singleton<BluetoothExtensionMethods>.Instance.ReadCharacteristicWithTimeout(characteristic, 2000);
            return Encoding.ASCII.GetString(val);
        }

        /// <summary>
        /// Makes up to four connection attempts. Each attempt allows 30 s to connect, waits up to
        /// 15 s for bonding, and then discovers services. A failed discovery disconnects and
        /// retries. An exception from any step ends the loop and is logged, and the method returns
        /// whatever ActiveDevice holds at that point.
        /// </summary>
        public static async Task<IDevice> Connect(Guid guid)
        {
            log.Debug($"Connect. device guid {guid}");

            // Marked stale first, so the discovery at the end of each attempt really queries the
            // new connection instead of returning the cached result.
            ServicesAndCharacteristicsNeedUpdating = true;
            try
            {
                int connectionTry = 1;
                while (connectionTry <= 4)
                {
                    log.Debug("Connecting..");
                    var cancellationTokenSource = new System.Threading.CancellationTokenSource(30000);
                    var connectTask = adapter.ConnectToKnownDeviceAsync(guid, cancellationToken: cancellationTokenSource.Token);
                    await connectTask;
                    if (connectTask.IsCompleted && !connectTask.IsCanceled)
                    {
                        log.Debug("Managed to connect.");
                        ActiveDevice = connectTask.Result;
                    }
                    else
                    {
                        log.Debug("Failed to connect.");

                        ActiveDevice = null;
                    }
                    log.Debug("Android specific code to establish bond.");
                    // Checks the Android bond state about once per second. On the fifteenth check
                    // (i == 14) an unbonded device makes the whole method return null without
                    // trying again.
                    for (int i = 0; i < 15; i++)
                    {
                        var d = (BluetoothDevice)ActiveDevice.NativeDevice;
                        if (d.BondState != Bond.Bonded)
                        {
                            Log.Error("Waiting for Bonded..");
                            await Task.Delay(1000);
                        }
                        else
                        {
                            Log.Error("Bonded!");
                            break;
                        }
                        if (i == 14)
                        {
                            Log.Error("Bonding timeout");
                            ActiveDevice = null;
                            return null;
                        }
                    }
                    // A true result here means at least three services were found, which ends the
                    // attempts.
                    if (await GetServicesAndCharacteristics())
                    {
                        break;
                    }
                    await Disconnect();
                    connectionTry++;
                }
                // The MTU is requested only when discovery succeeded, because a successful
                // discovery is what clears the flag.
                if(!ServicesAndCharacteristicsNeedUpdating)
                {
                    await ActiveDevice.RequestMtuAsync(247);
                }
            }
            catch (DeviceConnectionException ex)
            {
                Log.Error($"Exception trying to connect to {guid}");
            }
            catch (Exception ex)
            {
                Log.Error($"Exception trying to connect to {guid}");
            }
            return ActiveDevice;
        }

        /// <summary>
        /// Marks services stale and removes notifications before disconnecting, while the
        /// characteristics are still reachable. The device and main service are cleared only when a
        /// device was connected. Errors are logged and swallowed.
        /// </summary>
        public static async Task Disconnect()
        {
            log.Debug("Disconnect");
            ServicesAndCharacteristicsNeedUpdating = true;
            await RemoveNotifications();
            try
            {
                if (ActiveDevice != null)
                {
                    log.Debug("DisconnectDeviceAsync..");
                    await adapter.DisconnectDeviceAsync(ActiveDevice);
                    log.Debug("DisconnectDeviceAsync done.");
                    ActiveDevice = null;
                    mainService = null;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error in Disconnect");
            }
        }

        static byte[] ConvertStringToByteArray(string s)
        {
            return Encoding.ASCII.GetBytes(s);
        }

        /// <summary>
        /// Returns true at once if the cached discovery is still valid. Otherwise it clears the
        /// map, fetches services with a 30 s limit raced against a 30 s delay, and records each
        /// service's characteristics. It succeeds only when at least three services were found. A
        /// timeout or any other exception is logged and replaced by a new generic exception.
        /// </summary>
        static async Task<bool> GetServicesAndCharacteristics()
        {
            log.Debug("GetServicesAndCharacteristics");
            if (!ServicesAndCharacteristicsNeedUpdating)
            {
                log.Debug("!ServicesAndCharacteristicsNeedUpdating.  returning..");
                return true;
            }
            serviceCharacteristicsMap.Clear();
            try
            {
                var cancellationTokenSource = new System.Threading.CancellationTokenSource(30000);
                var getServicesTask = ActiveDevice.GetServicesAsync(cancellationTokenSource.Token);
                var firstCompletedTask = await Task.WhenAny(getServicesTask, Task.Delay(30000));
                if (firstCompletedTask == getServicesTask)
                {
                    var services = await getServicesTask;
                    foreach (var service in services)
                    {
                        log.Debug($"Service: {service.Id}");
                        serviceCharacteristicsMap[service] = new List<ICharacteristic>();
                        var characteristics = await service.GetCharacteristicsAsync();
                        foreach (var characteristic in characteristics)
                        {
                            log.Debug($"Characteristic: {characteristic.Id}");
                            serviceCharacteristicsMap[service].Add(characteristic);
                        }
                    }
                }
                else
                {
                    Log.Error("Timeout GetServicesAndCharacteristics");
                    throw new Exception("Timeout GetServicesAndCharacteristics");
                }
                // With fewer than three services the flag stays true and false is returned.
                // Connect treats that result as a reason to reconnect.
                if (serviceCharacteristicsMap.Count >= 3)
                {
                    log.Debug("GetServicesAndCharacteristics success!");
                    ServicesAndCharacteristicsNeedUpdating = false;
                    return true;
                }
                else
                {
                    Log.Error($"GetServicesAndCharacteristics failure.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.StackTrace);
                Log.Error("Error in PrintServicesAndCharacteristics");
                throw new Exception("Error in PrintServicesAndCharacteristics");
            }
        }

        /// <summary>
        /// The handlers are attached before updates start, and each start has a 2000 ms limit. Any
        /// characteristic that fails to start makes the whole setup throw, and the handlers stay
        /// attached.
        /// </summary>
        static async Task SetupNotifications()
        {
            log.Debug($"SetupNotifications");
            if (notificationsAttached)
            {
                log.Debug("Notifications already attached. returning..");
                return;
            }
            OADImgIdentifyCharacteristic.ValueUpdated += OADImgIdentifyCharacteristic_ValueUpdated;
            OADImgBlockCharacteristic.ValueUpdated += OADImgBlockCharacteristic_ValueUpdated;
            OADExtendedControlCharacteristic.ValueUpdated += OADExtendedControlCharacteristic_ValueUpdated;
            notificationsAttached = true;
            try
            {
                var OADImgIdentifyCharacteristicStarted = await StartUpdatesWithTimeout(OADImgIdentifyCharacteristic, 2000);
                var OADImgBlockCharacteristicStarted = await StartUpdatesWithTimeout(OADImgBlockCharacteristic, 2000);
                var OADExtendedControlCharacteristicStarted = await StartUpdatesWithTimeout(OADExtendedControlCharacteristic, 2000);
                if (!OADImgIdentifyCharacteristicStarted || !OADImgBlockCharacteristicStarted || !OADExtendedControlCharacteristicStarted)
                {
                    throw new Exception("Exception trying to setup notifications");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates are stopped only while the device reports Connected, and errors there are only
        /// logged. The handlers are detached in every case. A NullReferenceException from a missing
        /// characteristic is caught, so the flag is still cleared.
        /// </summary>
        static async Task RemoveNotifications()
        {
            log.Debug($"RemoveNotifications");
            if (!notificationsAttached)
            {
                log.Debug("Notifications already removed. returning..");
                return;
            }
            // This dereferences ActiveDevice, so it depends on Disconnect calling it while the
            // device is still set.
            if (ActiveDevice.State == DeviceState.Connected)
            {
                try
                {
                    await OADImgIdentifyCharacteristic.StopUpdatesAsync();
                    await OADImgBlockCharacteristic.StopUpdatesAsync();
                    await OADExtendedControlCharacteristic.StopUpdatesAsync();
                }
                catch (Exception ex)
                {
                    Log.Error(ex.ToString());
                }
            }
            else
            {
                log.Debug($"Not connected so stopping notifications is not necessary");
            }
            try
            {
                OADImgIdentifyCharacteristic.ValueUpdated -= OADImgIdentifyCharacteristic_ValueUpdated;
                OADImgBlockCharacteristic.ValueUpdated -= OADImgBlockCharacteristic_ValueUpdated;
                OADExtendedControlCharacteristic.ValueUpdated -= OADExtendedControlCharacteristic_ValueUpdated;
            }
            catch (NullReferenceException ex)
            {
                Log.Error("NullReferenceException when trying to remove notifications");
            }
            notificationsAttached = false;
        }

        /// <summary>
        /// Runs when a notification arrives. Storing the value before Set lets the woken waiter in
        /// SendAndWaitForResponse read the new bytes.
        /// </summary>
        private static void OADImgIdentifyCharacteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            lastOADImgIdentifyCharacteristicValue = e.Characteristic.Value;
            log.Debug("lastOADImgIdentifyCharacteristicValue: " + BitConverter.ToString(lastOADImgIdentifyCharacteristicValue));
            OADImgIdentifyNotificationAutoResetEvent.Set();
        }

        private static void OADImgBlockCharacteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            lastOADImgBlockCharacteristicValue = e.Characteristic.Value;
            log.Debug("lastOADImgBlockCharacteristicValue: " + BitConverter.ToString(lastOADImgBlockCharacteristicValue));
            OADImgBlockNotificationAutoResetEvent.Set();
        }

        private static void OADExtendedControlCharacteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            lastOADExtendedControlCharacteristicValue = e.Characteristic.Value;
            log.Debug("OADExtendedControlCharacteristic_ValueUpdated: " + BitConverter.ToString(lastOADExtendedControlCharacteristicValue));
            OADExtendedControlNotificationAutoResetEvent.Set();
        }

        /// <summary>
        /// Sends command 0x01 on the extended control characteristic. The reply must echo 0x01 in
        /// byte 0 and hold 0x00 in byte 2. The size comes from the single byte 1, so it ranges from
        /// 0 to 255. For example, the reply 01 F0 00 gives 240.
        /// </summary>
        static async Task<int> GetOADBlockSize()
        {
            byte[] bytes = { 0x01 };
            var response = await SendAndWaitForResponse(OADExtendedControlUuid, bytes);

            if (response[0] == 0x01 && response[2] == 0x00)
            {
                return (int)response[1];
            }
            else
            {
                throw new Exception("Invalid response");
            }
        }

        /// <summary>
        /// Writes the image header bytes to the identify characteristic and expects exactly one
        /// byte back, which is read as the return code.
        /// </summary>
        static async Task<OADReturnValue> SendImageIdentity(OADImageIdentityPayload imageIdentityPayload)
        {
            byte[] bytes = imageIdentityPayload.headerBytes;
            var response = await SendAndWaitForResponse(OADImgIdentifyUuid, bytes);
            if (response != null && response.Length == 1)
            {
                return (OADReturnValue)response[0];
            }
            else
            {
                throw new Exception("invalid response");
            }
        }

        /// <summary>
        /// Command 0x02 with the argument 0x01. The reply must echo 0x02, and byte 1 is the return
        /// code.
        /// </summary>
        static async Task<OADReturnValue> SendSetImageCountToOADControl()
        {
            log.Debug($"SendSetImageCountToOADControl");
            byte[] bytes = { 0x02, 0x01 };
            var response = await SendAndWaitForResponse(OADExtendedControlUuid, bytes);
            if (response != null && response[0] == 0x02)
            {
                return (OADReturnValue)response[1];
            }
            else
            {
                throw new Exception("Invalid response");
            }
        }

        /// <summary>
        /// Command 0x03. The six-byte reply is parsed like a block response, and Download needs it
        /// to carry write success and block number 0.
        /// </summary>
        static async Task<OADImageBlockWriteCharResponse> SendStartOADToImageControl()
        {
            log.Debug($"SendStartOADToImageControl");
            byte[] bytes = { 0x03 };
            var response = await SendAndWaitForResponse(OADExtendedControlUuid, bytes);
            if (response != null && response.Length == 6)
            {
                return new OADImageBlockWriteCharResponse(response);
            }
            else
            {
                throw new Exception("Invalid response");
            }
        }

        /// <summary>
        /// Command 0x05, with a two-byte reply parsed into the same response type.
        /// </summary>
        static async Task<OADImageBlockWriteCharResponse> SendCancelOADToImageControl()
        {
            log.Debug($"SendCancelOADToImageControl");
            byte[] bytes = { 0x05 };
            var response = await SendAndWaitForResponse(OADExtendedControlUuid, bytes);
            if (response != null && response.Length == 2)
            {
                return new OADImageBlockWriteCharResponse(response);
            }
            else
            {
                throw new Exception("Invalid response");
            }
        }

        /// <summary>
        /// The request is the block number as four bytes from BitConverter, in the platform's byte
        /// order, followed by the block data. For example, block 3 with 240 data bytes gives a
        /// 244-byte write beginning 03 00 00 00 on a little-endian platform. The write goes to the
        /// block characteristic, but the reply is awaited on the extended control characteristic.
        /// </summary>
        static async Task<OADImageBlockWriteCharResponse> SendBlock(uint blockNumber, IEnumerable<byte> block)
        {
            log.Debug($"SendBlock");
            var bytes = BitConverter.GetBytes(blockNumber).ToList();
            bytes.AddRange(block);
            var request = bytes.ToArray();
            var response = await SendAndWaitForResponse(OADImgBlockUuid, OADExtendedControlUuid, request);
            if (response != null && response.Length == 6)
            {
                return new OADImageBlockWriteCharResponse(response);
            }
            else
            {
                throw new Exception("Invalid response");
            }
        }

        /// <summary>
        /// Command 0x04 is sent after the last block. The reply must echo 0x04, and byte 1 is the
        /// return code.
        /// </summary>
        static async Task<OADReturnValue> SendEnableOADImageToImageControl()
        {
            log.Debug($"SendEnableOADImageToImageControl");
            byte[] bytes = { 0x04 };
            var response = await SendAndWaitForResponse(OADExtendedControlUuid, bytes);
            if (response != null && response[0] == 0x04)
            {
                return (OADReturnValue)response[1];
            }
            else
            {
                throw new Exception("Invalid response");
            }
        }

        /// <summary>
        /// Finds the service by parsed Guid, then the characteristic by parsed Guid inside it. It
        /// returns null when either is absent or a string fails to parse, so callers see the same
        /// result for a missing characteristic as for bad input.
        /// </summary>
        static ICharacteristic GetCharacteristic(string serviceUuid, string characteristicUuid)
        {
            try
            {
                Guid serviceGuid = Guid.Parse(serviceUuid);
                var service = serviceCharacteristicsMap.FirstOrDefault(t => t.Key.Id == serviceGuid);
                if (service.Key != null)
                {
                    var characteristics = service.Value;
                    var result = characteristics.FirstOrDefault(c => c.Id == Guid.Parse(characteristicUuid));
                    return result;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Shortcut for commands whose reply comes back on the same characteristic they are written
        /// to.
        /// </summary>
        static async Task<byte[]> SendAndWaitForResponse(string uuid, byte[] payload)
        {
            byte[] result = await SendAndWaitForResponse(uuid, uuid, payload);

            return result;
        }

        /// <summary>
        /// Writes with a 2000 ms limit, then waits up to 2000 ms for the receive characteristic's
        /// event. It returns null on timeout; otherwise it returns the last stored value for that
        /// characteristic. Callers check for null or a given length before trusting the bytes.
        /// </summary>
        static async Task<byte[]> SendAndWaitForResponse(string sendUuid, string receiveUuid, byte[] payload)
        {

            var sendChar = GetCharacteristic(sendUuid);
            var receiveCharAutoResetEvent = GetCharacteristicAutoResetEvent(receiveUuid);

            OADProfiler.WritingBlock.Active = true;
            await WriteCharacteristicWithTimeout(sendChar, payload, 2000);
            OADProfiler.WritingBlock.Active = false;

            OADProfiler.WaitingForNotification.Active = true;
            var success = await receiveCharAutoResetEvent.WaitOneAsync(2000);
            OADProfiler.WaitingForNotification.Active = false;
            if (!success)
            {
                return null;
            }
            var val = GetCharacteristicValue(receiveUuid);
            return val;
        }

        /// <summary>
        /// Returns false for a null characteristic, a timeout or a failed write. On timeout the
        /// pending write is not cancelled; only the wait ends.
        /// </summary>
        static async Task<bool> WriteCharacteristicWithTimeout(ICharacteristic characteristic, byte[] request, int timeout = 2000)
        {
            if (characteristic == null)
            {
                return false;
            }
            var writeTask = characteristic.WriteAsync(request);
            var firstCompletedTask = await Task.WhenAny(writeTask, Task.Delay(timeout));
            if (firstCompletedTask == writeTask)
            {
                try
                {
                    await writeTask;
                    log.Debug("writeTask " + BitConverter.ToString(request));
                }
                catch (Exception e)
                {
                    log.Debug(e.StackTrace);
                    log.Debug("writeTask. Exception in write to characteristic");
                    return false;
                }
            }
            else
            {
                log.Debug("Timeout in write to characteristic");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same race-against-a-delay pattern as the write helper and reports success as a
        /// bool instead of throwing.
        /// </summary>
        static async Task<bool> StartUpdatesWithTimeout(ICharacteristic characteristic, int timeout = 2000)
        {
            var startUpdatesTask = characteristic.StartUpdatesAsync();
            var firstCompletedTask = await Task.WhenAny(startUpdatesTask, Task.Delay(timeout));
            if (firstCompletedTask == startUpdatesTask)
            {
                try
                {
                    await startUpdatesTask;
                }
                catch (Exception ex)
                {
                    log.Debug("StartUpdatesWithTimeout exception.");
                    return false;
                }
            }
            else
            {
                log.Debug("Timeout starting notification");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps one of the three OAD characteristic strings to its live characteristic. It compares
        /// with ordinary string equality, so a string with different casing reaches the exception.
        /// </summary>
        private static ICharacteristic GetCharacteristic(string uuid)
        {
            if (uuid == OADImgBlockUuid) return OADImgBlockCharacteristic;
            if (uuid == OADImgIdentifyUuid) return OADImgIdentifyCharacteristic;
            if (uuid == OADExtendedControlUuid) return OADExtendedControlCharacteristic;
            throw new Exception("no such uuid");
        }

        private static AsyncAutoResetEvent GetCharacteristicAutoResetEvent(string uuid)
        {
            if (uuid == OADImgBlockUuid) return OADImgBlockNotificationAutoResetEvent;
            if (uuid == OADImgIdentifyUuid) return OADImgIdentifyNotificationAutoResetEvent;
            if (uuid == OADExtendedControlUuid) return OADExtendedControlNotificationAutoResetEvent;
            throw new Exception("no such uuid");
        }

        private static byte[] GetCharacteristicValue(string uuid)
        {
            if (uuid == OADImgBlockUuid) return lastOADImgBlockCharacteristicValue;
            if (uuid == OADImgIdentifyUuid) return lastOADImgIdentifyCharacteristicValue;
            if (uuid == OADExtendedControlUuid) return lastOADExtendedControlCharacteristicValue;
            throw new Exception("no such uuid");
        }

        /// <summary>
        /// Polls the device state up to five times, one second apart, and returns true as soon as
        /// the device reports Disconnected.
        /// </summary>
        private static async Task<bool> WaitForDeviceToGetDisconnected()
        {
            log.Debug($"WaitForDeviceToGetDisconnected");
            for (int i = 0; i < 5; i++)
            {
                if (ActiveDevice.State == DeviceState.Disconnected)
                    return true;
                await Task.Delay(1000);
            }
            return false;
        }

        /// <summary>
        /// Builds the speed and time-left figures from the gap between accepted blocks. Example: a
        /// blockSize of 240 accepted 0.1 s after the previous block adds a 2400 B/s sample. With
        /// 100 blocks in total and a current index of 9, 90 blocks are left, and at an average gap
        /// of 0.1 s TimeLeftInSeconds becomes 9.
        /// </summary>
        static void UpdateTimeExpectation(int currentBlockIndex, int numberOfBlocks, int blockSize)
        {
            DateTime now = DateTime.Now;
            if (_timeOfLastBlock.HasValue)
            {
                var timeDif = now - _timeOfLastBlock.Value;
                // Speed assumes each gap carried one full block of blockSize bytes, including the
                // last, shorter block.
                var bytesPerSec = blockSize / timeDif.TotalSeconds;
                _speedInBytesPerSecondQueue.Enqueue(bytesPerSec);
                if (_speedInBytesPerSecondQueue.Count > 30)
                {
                    _speedInBytesPerSecondQueue.Dequeue();
                }
                SpeedInBytesPerSecond = _speedInBytesPerSecondQueue.Average();

                _timeInSecondsBetweenBlocksQueue.Enqueue(timeDif.TotalSeconds);
                if (_timeInSecondsBetweenBlocksQueue.Count > 30)
                {
                    _timeInSecondsBetweenBlocksQueue.Dequeue();
                }
                var avgTimeDif = _timeInSecondsBetweenBlocksQueue.Average();
                // The current index counts as sent, hence the + 1.
                var blocksLeft = numberOfBlocks - (currentBlockIndex + 1);
                TimeLeftInSeconds = (float)(blocksLeft * avgTimeDif);
            }
            else
            {
                TimeLeftInSeconds = null;
            }
            // Stored on every call, including the first, so the next call has a gap to measure.
            _timeOfLastBlock = now;
        }
    }
}
