namespace SelneVio.Shared
{
	using global::Android.Bluetooth;
	using global::Android.Content;
	using Java.Lang.Reflect;
	using Plugin.BLE;
	using Plugin.BLE.Abstractions;
	using Plugin.BLE.Abstractions.Contracts;
	using Plugin.BLE.Abstractions.EventArgs;
	using Plugin.BLE.BroadcastReceivers;
	using Serilog;
	using System;
	using System.Collections.Generic;
	using System.Text;
	using SelneVio.Platform.FaultCodes;
	using SelneVio.Platform.Helpers;
	using SelneVio.Shared.FaultCodes;
	using SelneVio.Shared.MockupDevices;
	using SelneVio.Shared.Parameters;
	using SelneVio.Shared.SignalLogsDatabase;
	using SelneVio.Shared.Settings;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Reflection;
	using SelneVio.Platform.OAD;
	using SelneVio.Shared.Diagnostics;

    public class Dongle
	{
		public enum DrivelineSide
		{
			Port = 0,
			Starboard = 1,
		}

		private ILogger log;
		private FaultCodeHandler faultCodeHandler;
		public ParameterHandler parameterHandler;
		public DrivelineSide drivelineSide;
		public bool ConnectionLost;

		private BLECommunication.BLEHandlerStates _stateMachine;
		public BLECommunication.BLEHandlerStates stateMachine
		{
			get { return _stateMachine; }
			set
			{
				var oldValue = _stateMachine;
				_stateMachine = value;
				if (oldValue != _stateMachine)
				{
					log.Debug("stateMachine changed to {state}", value);
					this.StateMachineChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}
        
		private string _dongleSoftwareVersion = "?";
		public string DongleSoftwareVersion
		{
			get { return _dongleSoftwareVersion; }
			set
			{
				var oldValue = _dongleSoftwareVersion;
				_dongleSoftwareVersion = value;
				if (oldValue != _dongleSoftwareVersion)
				{
					DongleSoftwareVersionMemory.UpdateDongleSoftwareVersion(this.DeviceUUIDToConnectTo, _dongleSoftwareVersion);
				}
			}
		}

		IList<ICharacteristic> availableSignalCharacteristics;

		public Dictionary<string, ICharacteristic> availableSignalCharacteristicsUuidMap = new Dictionary<string, ICharacteristic>();
		private Dictionary<string, ICharacteristic> subscribedCharacteristics = new Dictionary<string, ICharacteristic>();
		IService signalReaderService;
		bool characteristicsUpdated;

		int updateServiceRetryCount;
		int updateServiceRetryTimeout = 10000;

		public Dictionary<string, byte[]> lastValuesOfCharacteristics = new Dictionary<string, byte[]>();

		// DEBUG variables
		public long DEBUG_NumberOfNotificationsReceived;
		public int DEBUG_NumberOfManualReads;
		public int DEBUG_NumberOfFailedManualReads;
		public int DEBUG_NumberOfWrites;
		public int DEBUG_AverageCycleTime;
		public int DEBUG_NumberOfDisconnects;
		public int DEBUG_NumberOfConnects;
		public int DEBUG_NumberOfTimesInConnectionTry;
		private DateTime DEBUG_lastNotificationUpdate = DateTime.Now;
		private List<TimeSpan> DEBUG_averageCycleTimeCalcList = new List<TimeSpan>();

		public bool IsConnected
		{
			get
			{
				if (this.ActiveDevice != null && this.ActiveDevice.State == DeviceState.Connected)
				{
					return true;
				}
				return false;
			}
		}

		private bool IsBonded
		{
			get
			{
				if (this.DeviceUUIDToConnectTo == null)
				{
					return false;
				}
				// Reads ActiveDevice without a null check, so this needs a connected device
				// whenever a dongle id is set.
				var nativeDevice = (BluetoothDevice)this.ActiveDevice.NativeDevice;
				if (nativeDevice.BondState == Bond.Bonded)
				{
					return true;
				}
				return false;
			}
		}

		private bool _awaitUserInteraction;
		public bool AwaitUserInteraction
		{
			get
			{
				return _awaitUserInteraction;
			}

			set
			{
				var oldValue = _awaitUserInteraction;
				_awaitUserInteraction = value;
				if (oldValue != value)
				{
					Singleton<BLECommunication>.Instance.UpdateStateMachine();
				}
			}
		}

        public event EventHandler<ConnectionErrorEventArgs> ConnectionError;
        private bool HasUpdatedServicesAndCharacteristics;
        private bool NeedsUpdateOfServicesAndCharacteristics
		{
			get
			{
				if (this.IsConnected && this.HasUpdatedServicesAndCharacteristics)
				{
					return false;
				}
				return true;
			}
		}

        private DeviceBondState _bondState;
        private DeviceBondState BondState
		{
			get
			{
				return this._bondState;
			}
			set
			{
                var oldValue = _bondState;
                _bondState = value;
                // Only a real change of state runs the handler; repeated broadcasts with the same
                // state are ignored.
                if (oldValue != _bondState)
				{
					log.Debug("Bondstate changed to {BondState}", _bondState);
					switch (_bondState)
					{
						case DeviceBondState.NotBonded:
							Disconnect();
							HandleConnectionError();
							break;

						case DeviceBondState.Bonding:
							stateMachine = BLECommunication.BLEHandlerStates.Connecting;
							break;

						case DeviceBondState.Bonded:
							TryToGetServiceAndReadSoftwareVersionAsync();
							break;
					}
				}
			}
		}

		private bool _internalPositionSensorRequested;
		public bool InternalPositionSensorRequested
		{
			get
			{
				return _internalPositionSensorRequested;
			}
			set
			{
				var oldValue = _internalPositionSensorRequested;
				_internalPositionSensorRequested = value;

				if (value != oldValue)
				{
					InternalPositionSensorRequestedChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}
		public event EventHandler InternalPositionSensorRequestedChanged;

		private bool _connectionWanted;
		public bool ConnectionWanted
		{
			get
			{
				return _connectionWanted;
			}
			set
			{
				var oldValue = _connectionWanted;
				_connectionWanted = value;
				if (oldValue != _connectionWanted)
				{
					ConnectionStatusChangeRequested?.Invoke(this, EventArgs.Empty);
				}
			}
		}
		private event EventHandler ConnectionStatusChangeRequested;

		public string DeviceUUIDToConnectTo
		{
			get
			{
				try
				{
					if (this.drivelineSide == DrivelineSide.Port)
					{
						return UserSettings.ActiveBoat.DongleGUIDPort;
					}
					else if (this.drivelineSide == DrivelineSide.Starboard)
					{
						return UserSettings.ActiveBoat.DongleGUIDStarboard;
					}
					else
					{
						return null;
					}
				}
				catch
				{
					return null;
				}
			}
		}

		public bool HasBeenBonded
		{
			get
			{
				return DongleBondingMemory.DongleHasBeenBondedBefore(DeviceUUIDToConnectTo);
			}
		}

		private bool _internalHeadingSensorRequested;
		public bool InternalHeadingSensorRequested
		{
			get
			{
				return _internalHeadingSensorRequested;
			}
			set
			{
				var oldValue = _internalHeadingSensorRequested;
				_internalHeadingSensorRequested = value;

				if (value != oldValue)
				{
					InternalHeadingSensorRequestedChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}
		public event EventHandler InternalHeadingSensorRequestedChanged;

		public event EventHandler<SignalUpdatedEventArgs> SignalsWereUpdated;
		public event EventHandler StateMachineChanged;

		public IDevice ActiveDevice { get; set; }
		public BLECommunication.ConnectionLostReason ReasonForConnectionLost { get; set; }

		public Dongle(DrivelineSide drivelineSide)
		{
			log = DebugLogger.GetLogger(nameof(Dongle) + ":" + drivelineSide);
			this.drivelineSide = drivelineSide;
			IAdapter adapter = CrossBluetoothLE.Current.Adapter;
			adapter.DeviceConnectionLost += Adapter_DeviceConnectionLost;

			UserSettings.PreferenceActiveBoatChanged += this.HandleActiveBoatChanged;

			// disconnect unexpectedly before timeout 
			adapter.DeviceDisconnected += (sender, e) =>
			{
				if (e.Device == this.ActiveDevice)
				{
					stateMachine = BLECommunication.BLEHandlerStates.Disconnected;
				}
			};

			var continueConnectTask = this.ContinueslyTryToConnectIfNecessary();

			continueConnectTask.ContinueWith((t) =>
			{
				log.Error("Exception in ContinueslyTryToConnectIfNecessary task. Exception: {exception}", t.Exception.Message);
				foreach (var e in t.Exception.InnerExceptions)
				{
					log.Error("Error in ContinueslyTryToConnectIfNecessary: {exceptionMessage}", e.Message);
				}
			}, TaskContinuationOptions.OnlyOnFaulted);

			this.RegisterForBondStateEvents();
		}

		private void RegisterForBondStateEvents()
		{
			var receiver = new BondStatusBroadcastReceiver();
			global::Android.App.Application.Context.RegisterReceiver(receiver, new IntentFilter(BluetoothDevice.ActionBondStateChanged));
			receiver.BondStateChanged += async (sender, args) =>
			{
				// only trigger for same device as the one to connect to
				if (args.Device.Id.ToString() == this.DeviceUUIDToConnectTo)
				{
				    this.BondState = args.State;
				}
			};
		}

		public void InitializeFaultCodeHandler()
		{
			this.faultCodeHandler = new FaultCodeHandler(this);
			this.parameterHandler = new ParameterHandler(this);
		}

		private async void HandleActiveBoatChanged(object sender, EventArgs e)
		{
			this.ReasonForConnectionLost = BLECommunication.ConnectionLostReason.None;
			// The field is reset without the setter so switching boats does not raise a connection
			// error through the NotBonded case.
			this._bondState = DeviceBondState.NotBonded;
			await Disconnect();
		}

		public async Task Connect(CancellationTokenSource tokenSource = null)
		{
			log.Debug("Connecting to " + this.DeviceUUIDToConnectTo);
			IBluetoothLE ble = CrossBluetoothLE.Current;
			IAdapter adapter = CrossBluetoothLE.Current.Adapter;

			if (tokenSource == null)
			{
				tokenSource = new CancellationTokenSource();
			}
			
			// Writes the field directly so no setter side effects run; the next BondState
			// assignment then always counts as a change and triggers its handler.
			_bondState = DeviceBondState.NotBonded;

			var initialConnectionSuccessful = false;
			this.updateServiceRetryCount = 0;
			this.updateServiceRetryTimeout = 10000;
			// The token is set to cancel 2 s after this point and is never reset, so it bounds the
			// whole retry loop below, not each attempt; later attempts may start with an already
			// cancelled token.
			tokenSource.CancelAfter(2000);
			var connectParameters = default(ConnectParameters);
			// The mockup device is chosen by comparing the stored dongle id with
			// MockupBLEDevice.zeroGuid; it skips the adapter, the retry loop and real bonding.
			if (DeviceUUIDToConnectTo == MockupBLEDevice.zeroGuid)
			{
				ActiveDevice = Singleton<MockupBLEDevice>.Instance;
				initialConnectionSuccessful = false;
				((MockupBLEDevice)ActiveDevice).SimulateConnect();
				initialConnectionSuccessful = true;
			}
			else
			{
                if (DeviceUUIDToConnectTo == null)
                {
                    log.Debug("DeviceUUIDToConnectTo == null");
                    await Task.Delay(500);
                    return;
                }
				int connectionAttempt = 1;
				while(true)
				{
					this.stateMachine = BLECommunication.BLEHandlerStates.Connecting;
					var connectToKnownDevice = adapter.ConnectToKnownDeviceAsync(Guid.Parse(this.DeviceUUIDToConnectTo), connectParameters, tokenSource.Token);
					await Task.Delay(100);
					// Polls the connect task every 500 ms and gives up on this attempt at the
					// fifth check, so one attempt waits about 100 ms plus four 500 ms delays.
					for(int connectionWaitingIndex = 0; ; connectionWaitingIndex++)
					{
						// A cancelled or faulted connect task counts as not connected; reading
						// Result on either would throw.
						if (connectToKnownDevice.IsCompleted && (!connectToKnownDevice.IsCanceled) && !(connectToKnownDevice.Status == TaskStatus.Faulted))
						{
							this.ActiveDevice = connectToKnownDevice.Result;
							initialConnectionSuccessful = true;
							break;
						}
						else if (connectionWaitingIndex == 4)
						{
							log.Debug($"Waited 2s in connection attempt {connectionAttempt}. Could not connect.");
							break;
						}
						else
						{
							await Task.Delay(500);
							var timeWaitingSoFar = connectionWaitingIndex * 500;
							log.Debug($"Has tried to connect for {timeWaitingSoFar} ms in attempt {connectionAttempt}");
						}
					}
					if(!initialConnectionSuccessful)
					{
						// At most four attempts; after the last one the state goes to Disconnected
						// and ActiveDevice is cleared so the background loop can try again later.
						if (connectionAttempt == 4)
						{
							log.Debug($"Could not connect after {connectionAttempt} attempts");
							this.stateMachine = BLECommunication.BLEHandlerStates.Disconnected;
							this.ActiveDevice = null;
							break;
						}
						connectionAttempt++;
					}
					else
					{
						break;
					}
				}
			}

			if (initialConnectionSuccessful)
			{
				if (this.DeviceUUIDToConnectTo == MockupBLEDevice.zeroGuid)
				{
				    this.BondState = DeviceBondState.Bonded;
				}
				else
				{
				// For a real dongle the method returns right after setting BondState; reading
				// services is started by the BondState setter on Bonded, or later by the bond
				// broadcast receiver once pairing finishes.
				var nativeDevice = (BluetoothDevice)this.ActiveDevice.NativeDevice;
					switch (nativeDevice.BondState)
					{
						case Bond.Bonded:
						    this.BondState = DeviceBondState.Bonded;
						    break;

						case Bond.Bonding:
						    this.BondState = DeviceBondState.Bonding;
						    break;

						// Setting NotBonded here runs Disconnect and HandleConnectionError from
						// the BondState setter before CreateBond is called.
						case Bond.None:
						    this.BondState = DeviceBondState.NotBonded;
                            log.Error("CREATE BOND");                            
                            nativeDevice.CreateBond();
                            break;
					}
                    return;
				}

				if (this.NeedsUpdateOfServicesAndCharacteristics)
				{
					TryToGetServiceAndReadSoftwareVersionAsync();
				}
            }

			if (this.ActiveDevice != null)
			{
				log.Debug("Connected to " + this.ActiveDevice.Name + " : " + this.ActiveDevice.Id);
				this.ConnectionLost = false;
			}
			else
			{
				log.Debug("this.ActiveDevice == null");
			}
		}


		/// <summary>
		/// Races the service lookup against a timeout that starts at 10 s and grows by 1 s per
		/// retry; after more than five timeouts it disconnects and waits for the user.
		/// </summary>
		private async Task TryToGetServiceAndReadSoftwareVersionAsync()
		{
		    var updateServicesTask = this.UpdateAvailableServicesAndCharacteristics();
			var delayTask = Task.Delay(this.updateServiceRetryTimeout);
			var delayOrUpdateTask = await Task.WhenAny(new Task[] { updateServicesTask, delayTask });
			if (delayOrUpdateTask == updateServicesTask)
			{
				log.Debug("TryToGetServiceAndReadSoftwareVersionAsync SUCCESS");
				if (!updateServicesTask.Result) 
				{
					// Failed to connect service - trigger a reconnect
					// Disconnecting should trigger a retry to connect
					log.Error("TryToGetServiceAndReadSoftwareVersionAsync:: Failed to get service. Reconnect");
					await Disconnect();
					await Task.Delay(3000);
					// Clears the side this dongle serves.
					Singleton<BLECommunication>.Instance.ClearAwaitingUserInteraction(this.drivelineSide);
					Singleton<BLECommunication>.Instance.UpdateStateMachine();
				}
				else
				{
					this.ReasonForConnectionLost = BLECommunication.ConnectionLostReason.None;
					DongleBondingMemory.UpdateDongleBondedStatus(this.ActiveDevice.Id.ToString(), true);
					this.stateMachine = BLECommunication.BLEHandlerStates.Connected;
					// The version is read before the fuel level and engine hours so the software
					// version is known once the state is Connected.
					await this.UpdateDongleSoftwareVersion();
					this.ManualReadSignals(true);
				}
			}
			else
			{
				this.updateServiceRetryCount++;
				if (this.updateServiceRetryCount > 5)
				{
					log.Debug("TryToGetServiceAndReadSoftwareVersionAsync FAIL - updateServiceRetryCount");
					await this.Disconnect();
					this.AwaitUserInteraction = true;
					this.stateMachine = BLECommunication.BLEHandlerStates.Disconnected;
				}
				else
				{
					log.Debug("TryToGetServiceAndReadSoftwareVersionAsync TIMEOUT - updateServiceRetryCount = " + updateServiceRetryCount);
					this.updateServiceRetryTimeout += 1000;
					// The retry is started without being awaited, so this call returns while the
					// next attempt runs.
					this.TryToGetServiceAndReadSoftwareVersionAsync();
				}
			}
		}

		/// <summary>
		/// Returns true only when the signal service and its characteristics were both read within
		/// 5 s each; the 200 ms delays give the stack time between steps.
		/// </summary>
		private async Task<bool> UpdateAvailableServicesAndCharacteristics()
		{
            await Task.Delay(200);
            // Get the service
            log.Debug("BLECommunication::UpdateAvailableServicesAndCharacteristics::getting signal service");

			try
			{
				var getServicesTask = this.ActiveDevice.GetServiceAsync(Guid.Parse("fb3d8000-605e-408c-95d9-3cfdad60d82f"));
                var delayOrUpdateTask = await Task.WhenAny(new Task[] { getServicesTask, Task.Delay(5000) });
				if (delayOrUpdateTask == getServicesTask)
				{
					signalReaderService = await getServicesTask;
					// A null service on a bonded dongle is handled by removing the bond, so the
					// next connect pairs again from scratch.
					if (signalReaderService == null)
					{
						log.Error("UpdateAvailableServicesAndCharacteristic:: Service is null");
						log.Debug("Trying to fix bug in Android where a bonded dongle does not show any discovered services or characteristics");
						this.UnpairDevice((BluetoothDevice)this.ActiveDevice.NativeDevice);
						return false;
					}
					Singleton<BLECommunication>.Instance.RequestRetries = 0;
				}
				else
				{
					log.Debug("BLECommunication::UpdateAvailableServicesAndCharacteristics::timeout getting signal service.");
					// With retries left the failure is silent; with none, the lost reason is set
					// to Unknown.
					if(Singleton<BLECommunication>.Instance.RequestRetries > 0)
					{
						log.Error("requestretries > 0");
						return false;
					}
					else
					{
						log.Error("Connection Error");
						this.ReasonForConnectionLost = BLECommunication.ConnectionLostReason.Unknown;
						return false;
					}
				}
			}
			catch (Exception e)
			{
				return false;
			}
			finally
			{
				// Runs on every path through the try, including success, so RequestRetries is
				// decremented once per lookup while it is above zero.
				if (Singleton<BLECommunication>.Instance.RequestRetries > 0)
				{
					Singleton<BLECommunication>.Instance.RequestRetries--;
				}
			}

            await Task.Delay(200);

            log.Debug("getting all characteristics to that service");
			// Both maps are emptied before the read so a failed read leaves no stale
			// characteristics; existing ValueUpdated handlers are not detached here.
			this.availableSignalCharacteristicsUuidMap.Clear();
			this.subscribedCharacteristics.Clear();
			var availableSignalCharacteristicsTask = this.signalReaderService.GetCharacteristicsAsync();
			var finishedTask = await Task.WhenAny(new Task[] { availableSignalCharacteristicsTask, Task.Delay(5000) });
			if (finishedTask == availableSignalCharacteristicsTask)
			{
				try
				{
					this.availableSignalCharacteristics = await availableSignalCharacteristicsTask;
				}
				catch (Exception e)
				{
					log.Debug("BLECommunication::UpdateAvailableServicesAndCharacteristics::exception getting characteristics.");
					this.HandleConnectionError(e.ToString());
					return false;
				}
			}
			else
			{
				log.Debug("BLECommunication::UpdateAvailableServicesAndCharacteristics::timeout getting characteristics.");
				this.HandleConnectionError();
				return false;
			}
			foreach (var availableSignalCharacteristic in this.availableSignalCharacteristics)
			{
				log.Debug("Charactereristic id: " + availableSignalCharacteristic.Id + " Name: " + availableSignalCharacteristic.Name);
				// Duplicate UUIDs keep the first characteristic found.
				if (availableSignalCharacteristicsUuidMap.ContainsKey(availableSignalCharacteristic.Uuid))
					continue;
				availableSignalCharacteristicsUuidMap.Add(availableSignalCharacteristic.Uuid, availableSignalCharacteristic);
			}
			// UpdateCharacteristicsSubscriptions subscribes only while this flag is true.
			this.characteristicsUpdated = true;
			log.Debug("UpdateAvailableServicesAndCharacteristics::done.");
            return true;
		}

		/// <summary>
		/// Does nothing until the characteristic map is filled; a missing fuel level or engine
		/// hours key aborts both reads.
		/// </summary>
		public async void ManualReadSignals(bool includeEngineHours)
		{
			if (availableSignalCharacteristicsUuidMap.Count == 0)
			{
				return;
			}

			ICharacteristic characteristicEngineHour;
			ICharacteristic characteristicFuelLevel;

			try
			{
				characteristicEngineHour = this.availableSignalCharacteristicsUuidMap["fb3d80d0-605e-408c-95d9-3cfdad60d82f"];
				characteristicFuelLevel = this.availableSignalCharacteristicsUuidMap["fb3d8040-605e-408c-95d9-3cfdad60d82f"];
			}
			catch (Exception e)
			{
				log.Error("ManualReadFailed: (availableSignalCharacteristicsUuidMap not yet added to map?)" + e.Message);
				return;
			}

			byte[] byteArray;

			// Manual read of: FuelLevel
            log.Debug("Manual reading characteristics FuelLevel: fb3d8040-605e-408c-95d9-3cfdad60d82f");
            byteArray = await Singleton<BluetoothExtensionMethods>.Instance.ReadCharacteristicWithTimeout((characteristicFuelLevel), 2000);
			this.UpdateSignalValue("fb3d8040-605e-408c-95d9-3cfdad60d82f", byteArray);

			if (includeEngineHours == false)
				return;

			// Manual read of: EngineHours
            log.Debug("Manual reading characteristics EngineHours: fb3d80d0-605e-408c-95d9-3cfdad60d82f");
            byteArray = await Singleton<BluetoothExtensionMethods>.Instance.ReadCharacteristicWithTimeout(characteristicEngineHour, 2000);
			this.UpdateSignalValue("fb3d80d0-605e-408c-95d9-3cfdad60d82f", byteArray);
        }

        public async Task<bool> UpdateDongleSoftwareVersion()
		{
			log.Debug("UpdateDongleSoftwareVersion");
            var getServiceTask = this.ActiveDevice.GetServiceAsync(Guid.Parse(OverTheAirDownloader.DeviceInfoServiceUuid));
            var finishedTask = await Task.WhenAny(new Task[] { getServiceTask, Task.Delay(5000) });
            if (finishedTask == getServiceTask)
			{
                var service = await getServiceTask;
                var getCharacteristicTask = service.GetCharacteristicAsync(Guid.Parse(OverTheAirDownloader.SoftwareRevisionStringUuid));
    			var delayOrCharacteristicTask = await Task.WhenAny(new Task[] { getCharacteristicTask, Task.Delay(2000) });
    			if(delayOrCharacteristicTask == getCharacteristicTask)
    			{
    			    var characteristicVersion = await getCharacteristicTask;
                    var byteArray = await Singleton<BluetoothExtensionMethods>.Instance.ReadCharacteristicWithTimeout(characteristicVersion, 2000);
    				// The software revision string is decoded as ASCII.
    				var str = System.Text.Encoding.ASCII.GetString(byteArray);
    				this.DongleSoftwareVersion = str;
    				log.Debug($"UpdateDongleSoftwareVersion successfull: {str}");
    				return true;
    			}
			}
			log.Debug("UpdateDongleSoftwareVersion failed");
			return false;
		}

        /// <summary>
        /// Removes subscriptions first, then adds new ones only if still connected with
        /// characteristics read, since a removal may have run while the link dropped.
        /// </summary>
        public async Task UpdateCharacteristicsSubscriptions()
        {
            //Looking at subscribed characteristics that are not needed for the page we're on
            List<String> keys = new List<String>(this.subscribedCharacteristics.Keys);
            foreach (string key in keys)
            {
                if (!Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids.Contains(key))
                {
                    // Current page does not need this subscription anymore
                    await this.StopSubscribeToNotificationCharacteristic(key);
                }
            }

            // Connection status could have changed when looking at keys
            if (this.IsConnected && characteristicsUpdated)
            {
                //Need to subscribe to something?
                List<String> wantToKeys = new List<String>(Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids);
                foreach (var wantKey in wantToKeys)
                {
                    if (subscribedCharacteristics.ContainsKey(wantKey))
                    {
                        // All good
                    }
                    else
                    {
                        // New subsctiption
                        await this.SubscribeToNotificationCharacteristic(wantKey);
                    }
                }
            }
        }

		private async Task SubscribeToNotificationCharacteristic(string characteristicUUID)
		{
			log.Debug("SubscribeToNotificationCharacteristic: " + characteristicUUID);

			//Already subscribed to characteristic?
			if (subscribedCharacteristics.ContainsKey(characteristicUUID))
			{
				log.Debug("Already subscribed to");
				return;
			}
			//No such characteristic?
			if (!this.availableSignalCharacteristicsUuidMap.ContainsKey(characteristicUUID))
			{
				log.Debug("Characteristic uuid does not exist");
				return;
			}

			log.Debug("Add subscribtion to list");
			var characteristic = this.availableSignalCharacteristicsUuidMap[characteristicUUID];

			// Added to the list before the first read so a concurrent call does not subscribe
			// twice; a read failure leaves the entry but disconnects.
			subscribedCharacteristics.Add(characteristicUUID, characteristic);

			// Manual read once before subscription, to get value instantly
			log.Debug("Read characteristic value once before subscribtion");
			byte[] byteArray;
            try
            {
                // A single read with a 700 ms timeout gives the value at once instead of waiting
                // for the first notification.
                byteArray = await Singleton<BluetoothExtensionMethods>.Instance.ReadCharacteristicWithTimeout((characteristic), 700);
                this.UpdateSignalValue(characteristicUUID, byteArray);
            }
            catch (Exception e)
			{
				log.Error("BLECommunication::Exception in SubscribeToNotificationCharacteristic");
				this.ConnectionError?.Invoke(this, new ConnectionErrorEventArgs(GetFriendlyConnectionErrorMessage(e.Message)));
				await Disconnect();
				SignalsWereUpdated?.Invoke(this, new SignalUpdatedEventArgs(null));
				return;
			}

			log.Debug("StartUpdatesAsync");
			// The handler is attached before notifications start so no early update is missed.
			characteristic.ValueUpdated += Characteristic_ValueUpdated;
			// A failed start undoes the subscription, so the next update of the subscriptions
			// tries again.
			if (!await Singleton<BluetoothExtensionMethods>.Instance.StartUpdates(characteristic))
			{
				characteristic.ValueUpdated -= Characteristic_ValueUpdated;
				subscribedCharacteristics.Remove(characteristicUUID);
			}
		}

		private async Task StopSubscribeToNotificationCharacteristic(string characteristicUUID)
		{
			log.Debug("StopSubscribeToNotificationCharacteristic: " + characteristicUUID);
			if (subscribedCharacteristics.ContainsKey(characteristicUUID))
			{
				log.Debug("Subscribed to. Lets remove subscibtion..");
				// Looked up in the available map, so this throws if that map was cleared while the
				// entry stayed subscribed.
				var characteristic = this.availableSignalCharacteristicsUuidMap[characteristicUUID];
				this.subscribedCharacteristics.Remove(characteristicUUID);

				characteristic.ValueUpdated -= Characteristic_ValueUpdated;
				await Singleton<BluetoothExtensionMethods>.Instance.StopUpdates(characteristic);
			}
			else if (!this.availableSignalCharacteristicsUuidMap.ContainsKey(characteristicUUID))
			{
				log.Debug("Characteristic uuid does not exist");
			}
		}

		/// <summary>
		/// Stores the raw bytes, updates the last valid values of every signal on that UUID, queues
		/// logging, and always raises SignalsWereUpdated even for unknown UUIDs.
		/// </summary>
		private void UpdateSignalValue(string uuid, byte[] byteArray)
		{
			if (lastValuesOfCharacteristics.ContainsKey(uuid))
			{
				lastValuesOfCharacteristics[uuid] = byteArray;
			}
			else
			{
				lastValuesOfCharacteristics.Add(uuid, byteArray);
			}

            try
            {
                var signals = Singleton<SignalDatabase>.Instance.SignalUuidDictionary[uuid];
                // On TwinNonEVC each dongle carries only its own side, so it keeps only that
                // side's last valid value.
                var twinNonEVC = UserSettings.ActiveBoat?.Installation == Boat.InstallationType.TwinNonEVC;
                var ownSide = this.drivelineSide == DrivelineSide.Port ? SourceIfTwinNonEVC.Port : SourceIfTwinNonEVC.Starboard;
                foreach (var signal in signals)
                {
                    if (signal.shouldSaveLastValue && (!twinNonEVC || signal.drivelineSide == ownSide))
                    {
                        double? valueDouble = signal.ByteArrayToSignalValue(byteArray);
                        signal.LastValidValue = valueDouble;
                    }
                }

                var uuidSignals = Singleton<SignalDatabase>.Instance.SignalUuidDictionary[uuid];

                foreach (var signal in uuidSignals)
                {
                    if (Singleton<DatabaseController>.Instance.CharacteristicUuidsToLog.Contains(signal.characteristicUuid) == false)
                        continue;

                    // Engine speed signals on this characteristic are never written to the signal
                    // log.
                    if (signal.name == "EngineSpeedPortCenter" || signal.name == "EngineSpeedStarboardCenter")
                    {
                        continue;
                    }

                    // THIS SHOULD NOT BE AWAITED
                    _ = Singleton<DatabaseController>.Instance.SaveSignalLog(signal);
                }

                if (uuid == "fb3d80b0-605e-408c-95d9-3cfdad60d82f")
                {
                    // A position is logged only when both latitude and longitude are set;
                    // otherwise the phone's own position sensor is requested.
                    if (Singleton<SignalDatabase>.Instance.PositionWGS84Latitude.SignalValue != null && Singleton<SignalDatabase>.Instance.PositionWGS84Longitude.SignalValue != null)
                    {
                        var positionPort = new Coordinate((double)Singleton<SignalDatabase>.Instance.PositionWGS84Latitude.SignalValue, (double)Singleton<SignalDatabase>.Instance.PositionWGS84Longitude.SignalValue);
                        _ = Singleton<DatabaseController>.Instance.SavePositionLog(positionPort, PositionLog.SignalSource.Dongle, false);
                        this.InternalPositionSensorRequested = false;
                    }
                    else
                    {
                        this.InternalPositionSensorRequested = true;
                    }
                }

                if (uuid == "fb3d80c0-605e-408c-95d9-3cfdad60d82f")
                {
                    // A missing vessel heading requests the phone's own heading sensor instead.
                    if (Singleton<SignalDatabase>.Instance.HeadingVessel.SignalValue == null)
                    {
                        this.InternalHeadingSensorRequested = true;
                    }
                    else
                    {
                        this.InternalHeadingSensorRequested = false;
                    }
                }
            }
            catch (KeyNotFoundException)
            {
                //This happens when we get a signal which is not in the signaldatabase
                //It does not need to cause a crash or any special error handling other than this
            }

			this.SignalsWereUpdated?.Invoke(this, new SignalUpdatedEventArgs(uuid));
		}
        
        void Characteristic_ValueUpdated(object o, Plugin.BLE.Abstractions.EventArgs.CharacteristicUpdatedEventArgs args)
		{
			var deviceName = string.Empty;

			try { deviceName = args.Characteristic.Service.Device.Name; } catch (NotImplementedException) { deviceName = "mockup"; }

			log.Debug("Notification: " + deviceName + " : " + args.Characteristic.Uuid + " : " + BitConverter.ToString(args.Characteristic.Value));
            DEBUG_NumberOfNotificationsReceived++;
			TimeSpan timeSinceLastUpdate = DateTime.Now - DEBUG_lastNotificationUpdate;
			// The queue is created anew on each notification, so it holds one value and the
			// average equals the time since the previous notification; the list it checks is never
			// filled.
			Queue<TimeSpan> queue = new Queue<TimeSpan>();
			queue.Enqueue(timeSinceLastUpdate);
			if(DEBUG_averageCycleTimeCalcList.Count > 100)
			{
				queue.Dequeue();
			}
			TimeSpan total = new TimeSpan();
			foreach(var time in queue)
			{
				total += time;
			}
			this.DEBUG_AverageCycleTime = (int)total.TotalMilliseconds / queue.Count;
			DEBUG_lastNotificationUpdate = DateTime.Now;
			this.UpdateSignalValue(args.Characteristic.Uuid, args.Characteristic.Value);
		}

		/// <summary>
		/// Every connection error here is recorded as a wrong passkey and clears the stored bonded
		/// status, so the user must act before reconnecting.
		/// </summary>
		private void HandleConnectionError(string errorMessage = null)
		{
			log.Error("BLECommunication::UpdateAvailableServicesAndCharacteristics::getting signal service exception!!");

			if (errorMessage == null)
			{
				errorMessage = "Connection error.";
			}
			this.signalReaderService = null;
			this.stateMachine = BLECommunication.BLEHandlerStates.Disconnected;
			this.AwaitUserInteraction = true;
			this.characteristicsUpdated = false;
			this.ReasonForConnectionLost = BLECommunication.ConnectionLostReason.WrongPasskey;
			if (this.ActiveDevice != null)
			{
				DongleBondingMemory.UpdateDongleBondedStatus(this.ActiveDevice.Id.ToString(), false);
			}
			this.ConnectionError?.Invoke(this, new ConnectionErrorEventArgs(GetFriendlyConnectionErrorMessage(errorMessage)));
		}

		private static string GetFriendlyConnectionErrorMessage(string errorMessage)
		{
			// Only this exact Android message is turned into a passcode hint; any other text is
			// shown as given.
			if (errorMessage.Equals("Error while discovering services Encryption is insufficient."))
			{
				return "Incorrect passcode. Please input the passcode printed on the Harborline Marine NMEA2000 Easy Connect device.";
			}
			return errorMessage;
		}


		public async Task Disconnect()
		{
			log.Debug("Disconnect");
			// Does nothing when no device is connected, so ActiveDevice may stay set if its state
			// is not Connected.
			if (!IsConnected)
			{
				log.Debug("not connected so disconnect is impossible. returning..");
				return;
			}
			IBluetoothLE ble = CrossBluetoothLE.Current;
			IAdapter adapter = CrossBluetoothLE.Current.Adapter;

			if (this.ActiveDevice.Id == Guid.Parse(MockupBLEDevice.zeroGuid))
			{
				((MockupBLEDevice)this.ActiveDevice).SimulateDisconnect();
				// The adapter's DeviceDisconnected does this for a real dongle.
				this.stateMachine = BLECommunication.BLEHandlerStates.Disconnected;
			}
			else
			{
			    var disconnectTask = adapter.DisconnectDeviceAsync(this.ActiveDevice);
				var delayTask = Task.Delay(2000);
				var finishedTask = await Task.WhenAny(new Task[] { disconnectTask, delayTask });
				// A timeout is only logged; the device is disposed and cleared either way.
				if (finishedTask == disconnectTask)
				{
					log.Debug("Disconnected from " + this.ActiveDevice.Name);
				}
				else
				{
					log.Debug("Timeout disconnecting from " + this.ActiveDevice.Name);
				}
			}
			// As on a lost connection, the dongle's values are no longer taken.
			foreach (var characteristic in this.subscribedCharacteristics.Values)
			{
				characteristic.ValueUpdated -= Characteristic_ValueUpdated;
			}
			this.subscribedCharacteristics.Clear();
			this.ActiveDevice.Dispose();
			this.ActiveDevice = null;
		}

		/// <summary>
		/// Runs for the life of the object every 2 s: connects when wanted, disconnected and not
		/// waiting for the user with Bluetooth on; disconnects when not wanted; syncs subscriptions
		/// when connected.
		/// </summary>
		private async Task ContinueslyTryToConnectIfNecessary()
		{
			while (true)
			{
				if (this._connectionWanted)
				{
				    switch (this.stateMachine)
				    {
					    case BLECommunication.BLEHandlerStates.Disconnected:
						    if (!this.AwaitUserInteraction)
						    {
							    if (CrossBluetoothLE.Current.IsOn)
							    {
                                    await this.Connect();
                                }
						    }
						    break;
                    }
				}
				else
				{
					await this.Disconnect();
				}
                switch (this.stateMachine)
                {
                    case BLECommunication.BLEHandlerStates.Connected:
                        await this.UpdateCharacteristicsSubscriptions();
                        break;
				}

                // Let the device breath a little between runs
                await Task.Delay(2000);
			}
		}

		private void Adapter_DeviceConnectionLost(object sender, DeviceErrorEventArgs e)
		{
			if (e.Device == this.ActiveDevice)
			{
				this.SetConnectionLost();
			}
		}
		
		public async void SetConnectionLost()
		{
			log.Debug("Adapter_DeviceConnectionLost");

			this.ConnectionLost = true;
			// Handlers are detached before the maps are cleared, since afterwards the
			// characteristics cannot be found by UUID.
			List<String> keys = new List<String>(this.subscribedCharacteristics.Keys);
			foreach (string key in keys)
			{
                var characteristic = this.subscribedCharacteristics[key];
                characteristic.ValueUpdated -= Characteristic_ValueUpdated;
            }

			characteristicsUpdated = false;

			if (availableSignalCharacteristics != null)
			{
				availableSignalCharacteristics = null; // The list may be the service's own (the mock-up hands out its live one), so it is dropped, not emptied.
				availableSignalCharacteristicsUuidMap.Clear();
			}
			subscribedCharacteristics.Clear();

			// The device is dropped without calling Disconnect, as the adapter already reported
			// the link gone.
			ActiveDevice = null;
			this.stateMachine = BLECommunication.BLEHandlerStates.Disconnected;
			this.SignalsWereUpdated?.Invoke(this, new SignalUpdatedEventArgs(null));
			PopupDebugMessaging.ShowPopup("Stopping journey because the connection to the dongle is lost");
			// Any trip in progress is ended whenever this dongle loses its connection.
			await Singleton<DatabaseController>.Instance.StopAnyOngoingJourney();
		}


		void UnpairDevice(BluetoothDevice device)
		{
			log.Debug("UnpairDevice, {device}", device);
			try
			{
				// removeBond is not in the public Android API, so it is called through Java
				// reflection; any failure is only logged.
				Method m = device.Class.GetMethod("removeBond", null);
				m.Invoke(device, null);
			}
			catch (Exception e)
			{
				log.Error("Exception trying to remove bond, {exception}", e);
			}
		}
    }
}
