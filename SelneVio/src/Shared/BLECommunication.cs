/*
 * Keeps one Bluetooth LE connection state for the active boat by coordinating two Dongle objects,
 * port and starboard, and folding their states into one StateMachine. Changes to ConnectionWanted
 * and to the boat settings flow down through HandleConnectionStatusChangeRequested, which sets
 * each dongle's own ConnectionWanted. Changes in the dongles flow back up through
 * HandleDongleStateMachineChanged into UpdateStateMachine, whose result raises
 * StateMachineChanged. Signal updates and connection errors from the dongles are re-raised to
 * outside listeners. Separately, PopulateBLEDeviceList scans the adapter and sorts the devices it
 * finds into public observable lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Serilog;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;
using Encoding = System.Text.Encoding;
using EventArgs = System.EventArgs;
using Trace = Plugin.BLE.Abstractions.Trace;

namespace SelneVio.Shared
{
    public class BLECommunication : Singleton<BLECommunication>
    {
        //ILogger instead of VPLogger for multithreading safety
        private readonly ILogger log = DebugLogger.GetLogger(nameof(BLECommunication));

        public const string FirstConnectionAttempt = "firstAttempt";
        /// <summary>
        /// Set to DateTime.Now by the constructor's StateMachineChanged handler when the aggregate
        /// state becomes Connected, and back to null on any other state.
        /// </summary>
        public DateTime? TimeOfConnection;

        /// <summary>
        /// Raised only by the ConnectionWanted setter when the value actually changes; the
        /// constructor wires it to HandleConnectionStatusChangeRequested so the wish reaches the
        /// dongles.
        /// </summary>
        private event EventHandler ConnectionStatusChangeRequested;
        /// <summary>
        /// Raised by the WantToSubscribeToTheseCharacteristicsUuids setter; the constructor's
        /// handler makes each dongle update its characteristic subscriptions in turn.
        /// </summary>
        public event EventHandler UpdateOfSubscribtionsRequested;
        public event EventHandler InternalPositionSensorRequestedChanged;
        public event EventHandler InternalHeadingSensorRequestedChanged;
        public event EventHandler StateMachineChanged;
        public event EventHandler<SignalUpdatedEventArgs> SignalsWereUpdated;
        public event EventHandler<ConnectionErrorEventArgs> ConnectionError;

        /// <summary>
        /// Used both for the aggregate state and for each dongle's stateMachine, which
        /// UpdateStateMachine compares against these values.
        /// </summary>
        public enum BLEHandlerStates
        {
            Disconnected,
            AwaitingUserInteractionOnInstructionView,
            Connecting,
            Connected
        }

        private BLEHandlerStates _stateMachine;
        public enum ConnectionLostReason
        {
            None,
            Unknown,
            WrongPasskey,
            LostConnectionToDevice,
            LostBluetoothAbility
        }
        /// <summary>
        /// Builds a new list on each call, so callers may keep or change it freely. It is empty
        /// when there is no active boat or ConnectionWanted is false. Otherwise the port dongle
        /// comes first and the starboard dongle is added only for TwinNonEVC installations; for
        /// example, a single installation with ConnectionWanted true yields only the port dongle.
        /// </summary>
        public List<Dongle> DonglesThatShouldBeConnected
        {
            get {
                var returnList = new List<Dongle>();
                if (UserSettings.ActiveBoat != null && ConnectionWanted)
                {
                    returnList.Add(dongles[0]);
                    if(UserSettings.ActiveBoat.Installation == Boat.InstallationType.TwinNonEVC)
                        returnList.Add(dongles[1]);
                }
                return returnList;
            }
        }
        public BLEHandlerStates StateMachine
        {
            get { return _stateMachine; }
            // Raises StateMachineChanged only when the value differs, so the repeated assignments
            // from UpdateStateMachine stay silent while nothing changes.
            set
            {
                var old_value = _stateMachine;
                _stateMachine = value;
                if (_stateMachine != old_value)
                    StateMachineChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ConnectionLostReason ReasonForConnectionLost
        {
            // Reports the first reason that is not None, checking port before starboard; it
            // returns None when no dongle is wanted.
            get {

                foreach (var dongle in DonglesThatShouldBeConnected)
                {
                    if (dongle.ReasonForConnectionLost != ConnectionLostReason.None)
                        return dongle.ReasonForConnectionLost;
                }
                return ConnectionLostReason.None;
            }
        }

        bool _awaitUserInteraction;
        public bool AwaitUserInteraction
        {
            // True as soon as any wanted dongle awaits user interaction.
            get
            {
                foreach (var dongle in DonglesThatShouldBeConnected)
                {
                    if (dongle.AwaitUserInteraction)
                        return true;
                }
                return false;
            }
            // Only dongles that are awaiting right now receive the new value, so assigning false
            // clears them while assigning true changes no dongle.
            set
            {
                foreach (var dongle in DonglesThatShouldBeConnected)
                {
                    if (dongle.AwaitUserInteraction)
                        dongle.AwaitUserInteraction = value;
                }
            }
        }

        /// <summary>
        /// Detects an emulator from the build fingerprint; a null fingerprint counts as a real
        /// device.
        /// </summary>
        bool IsRunningAsSimulator
        {
            get
            {
                String fingerprint = Build.Fingerprint;
                if (fingerprint != null)
                {
                    return fingerprint.Contains("vbox") || fingerprint.Contains("generic");
                }
                else
                    return false;
            }
        }

        public bool BluetoothAvailable
        {
            // An Unknown adapter state is treated as available. An adapter that is off or missing
            // still counts as available on an emulator, so the state machine can run there.
            get
            {
                var ble = CrossBluetoothLE.Current;

                if (ble.State == Plugin.BLE.Abstractions.Contracts.BluetoothState.Unknown)
                {
                    return true; //Assume on
                }

                if (!ble.IsAvailable || !ble.IsOn)
                {
                    if (!IsRunningAsSimulator)
                        return false;
                }

                return true;
            }
        }

        public int RequestRetries { get; set; }

        /// <summary>
        /// True if any wanted dongle reports a lost connection; with no wanted dongles it is false.
        /// </summary>
        public bool ConnectionLost
        {
            get
            {
                var donglesThatShouldBeConnected = DonglesThatShouldBeConnected;
                foreach (var dongle in donglesThatShouldBeConnected)
                {
                    if (dongle.ConnectionLost)
                        return true;
                }
                return false;
            }
        }

        bool _connectionWanted;
        public bool ConnectionWanted
        {
            get { return _connectionWanted; }
            // On a real change, the private event is raised before UpdateStateMachine, so the
            // dongles already have their new ConnectionWanted when the aggregate state is worked
            // out again.
            set
            {
                var old = _connectionWanted;
                _connectionWanted = value;

                if (old != _connectionWanted)
                {
                    ConnectionStatusChangeRequested?.Invoke(this, EventArgs.Empty);
                    UpdateStateMachine();
                }
            }
        }

        /// <summary>
        /// Index 0 is the port dongle and index 1 the starboard dongle, fixed by the constructor;
        /// several methods rely on this by indexing directly.
        /// </summary>
        public List<Dongle> dongles = new List<Dongle>();
        //IDevice refers to a BLE connectable device
        private ObservableCollection<IDevice> unknownDevices = new ObservableCollection<IDevice>(new List<IDevice>());
        /// <summary>
        /// Filled by AddToList during PopulateBLEDeviceList and cleared at the start of each scan.
        /// </summary>
        public ObservableCollection<IDevice> allDiscoveredDevices = new ObservableCollection<IDevice>(new List<IDevice>());
        /// <summary>
        /// Holds only the discovered devices whose name matches the easy-connect text checked in
        /// AddToList.
        /// </summary>
        public ObservableCollection<IDevice> allEasyConnectDevices = new ObservableCollection<IDevice>(new List<IDevice>());

        List<string> _wantToSubscribeToTheseCharacteristicsUuids = new List<string>();
        public List<string> WantToSubscribeToTheseCharacteristicsUuids
        {
            get
            {
                return _wantToSubscribeToTheseCharacteristicsUuids;
            }
            // The two listed UUIDs are kept as a pair: if either one is present the other is
            // added. The caller's list itself is changed and then stored, and the subscription
            // update event is raised.
            set
            {
                //Force a characteristic
                if (value.Contains("fb3d8060-605e-408c-95d9-3cfdad60d82f") && !value.Contains("fb3d8180-605e-408c-95d9-3cfdad60d82f"))
                    value.Add("fb3d8180-605e-408c-95d9-3cfdad60d82f");
                if (value.Contains("fb3d8180-605e-408c-95d9-3cfdad60d82f") && !value.Contains("fb3d8060-605e-408c-95d9-3cfdad60d82f"))
                    value.Add("fb3d8060-605e-408c-95d9-3cfdad60d82f");

                _wantToSubscribeToTheseCharacteristicsUuids = value;
                UpdateOfSubscribtionsRequested.Invoke(this, EventArgs.Empty);
            }
        }

        bool _internalPositionSensorRequested = false;
        public bool InternalPositionSensorRequested
        {
            get
            {
                return _internalPositionSensorRequested;
            }
            // Raises InternalPositionSensorRequestedChanged only on a real change; the constructor
            // feeds this from the port dongle's flag.
            set {
                var temp = _internalPositionSensorRequested;
                _internalPositionSensorRequested = value;
                if (value != temp)
                    InternalPositionSensorRequestedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        bool _internalHeadingSensorRequested = false;
        public bool InternalHeadingSensorRequested
        {
            // True only if every wanted dongle requests the internal heading sensor. When no
            // dongle is wanted, the loop never runs and the result is true.
            get
            {
                var donglesThatShouldBeConnected = new List<Dongle>(DonglesThatShouldBeConnected);
                foreach (var dongle in donglesThatShouldBeConnected)
                {
                    if (!dongle.InternalHeadingSensorRequested)
                        return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Both dongles are created and added before any handler is attached, so the handlers can
        /// index dongles[0] and dongles[1].
        /// </summary>
        public BLECommunication()
        {
            log.Debug("BLECommunication");

            IBluetoothLE ble = CrossBluetoothLE.Current;
            Plugin.BLE.Abstractions.Contracts.IAdapter adapter = CrossBluetoothLE.Current.Adapter;

            //Capture output from plugin into the log
            Trace.TraceImplementation = (format, p) => //Called with each Debug.WriteLine from within plugin
            {
                // Sends the plugin's trace output to this logger under a separate source context.
                log.ForContext("SourceContext", "BLETracing").Debug($"{format}", p);
            };

            //Set up two dongl
            Dongle portDongle = new Dongle(Dongle.DrivelineSide.Port);
            dongles.Add(portDongle);
            Dongle starboardDongle = new Dongle(Dongle.DrivelineSide.Starboard);
            dongles.Add(starboardDongle);

            //Observe changes in the bluetooth capabilities
            CrossBluetoothLE.Current.StateChanged += Ble_StateChanged;

            //And things chat affect the SM
            ConnectionStatusChangeRequested += HandleConnectionStatusChangeRequested;
            // Changes in boat settings reuse the ConnectionWanted handler, so each dongle's wish
            // follows the active boat and its installation type.
            UserSettings.BoatPreferenceChanged += HandleConnectionStatusChangeRequested;
            UserSettings.PreferenceActiveBoatChanged += HandleConnectionStatusChangeRequested;

            // The dongles are updated one after another, each awaited before the next starts.
            UpdateOfSubscribtionsRequested += async (sender, e) =>
            {
                foreach (var dongle in dongles)
                {
                    await dongle.UpdateCharacteristicsSubscriptions();
                }
            };

            //Register changes in the underlying dongle
            foreach(var dongle in dongles)
            {
                dongle.StateMachineChanged += HandleDongleStateMachineChanged;
                dongle.SignalsWereUpdated += HandleDongleSignalsWereUpdated;
                dongle.ConnectionError += HandleConnectionError;
            }

            // Only the port dongle's sensor request changes are passed on; the starboard dongle's
            // are not watched here.
            portDongle.InternalHeadingSensorRequestedChanged += (sender, e) =>
            {
                InternalHeadingSensorRequestedChanged?.Invoke(sender, e);
            };
            portDongle.InternalPositionSensorRequestedChanged += (sender, e) =>
            {
                InternalPositionSensorRequested = portDongle.InternalPositionSensorRequested;
            };

            StateMachineChanged += (sender, e) =>
            {
                if (StateMachine == BLEHandlerStates.Connected)
                {
                    TimeOfConnection = DateTime.Now;
                }
                else
                    TimeOfConnection = null;
            };

        }

        /// <summary>
        /// When Bluetooth turns off, each wanted dongle is marked as lost.
        /// </summary>
        private void Ble_StateChanged(object sender, BluetoothStateChangedArgs e)
        {
            if (e.NewState == Plugin.BLE.Abstractions.Contracts.BluetoothState.Off)
            {
                foreach (var dongle in DonglesThatShouldBeConnected)
                {
                    dongle.SetConnectionLost();
                }

                //Userinput may matter that bt was off at start
                if (e.OldState == Plugin.BLE.Abstractions.Contracts.BluetoothState.Unknown)
                    StateMachineChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Chooses the dongle by side, clears its waiting flag and sets its own ConnectionWanted
        /// directly, without going through the aggregate ConnectionWanted.
        /// </summary>
        public void ClearAwaitingUserInteraction(Dongle.DrivelineSide drivelinSide = Dongle.DrivelineSide.Port)
        {
            var dongle = (drivelinSide == Dongle.DrivelineSide.Port) ? this.dongles[0] : this.dongles[1];
            dongle.AwaitUserInteraction = false;
            dongle.ConnectionWanted = true;
        }

        /// <summary>
        /// Waits one second and then raises SignalsWereUpdated with a null UUID; as an async void
        /// method, callers cannot await it.
        /// </summary>
        public async void TriggerHeadingUpdate()
        {
            //Give the values some time to update
            await Task.Delay(1000);
            SignalsWereUpdated?.Invoke(this, new SignalUpdatedEventArgs(null));
        }

        /// <summary>
        /// Raise to trigger a update to all listeners - form main the update is used to prompt reload of viewcontroller and its child views
        /// </summary>
        /// <param name="uuid"></param>
        public void RaiseUuidCharacteristicValueWasUpdated(string uuid = null)
        {
            SignalsWereUpdated?.Invoke(this, new SignalUpdatedEventArgs(uuid));
        }

        /// <summary>
        /// Returns the bytes last stored for the UUID on the chosen side's dongle, or null if none
        /// were stored.
        /// </summary>
        public byte[] GetLastValuesOfCharacteristics(Dongle.DrivelineSide drivelineSide, string uuid)
        {
            Dongle dongle = (drivelineSide == Dongle.DrivelineSide.Port) ? this.dongles[0] : this.dongles[1];
            return dongle.lastValuesOfCharacteristics.ContainsKey(uuid) ? dongle.lastValuesOfCharacteristics[uuid] : null;
        }

        /// <summary>
        /// Clears all three device lists and then starts a scan whose timeout is given in
        /// milliseconds; for example, 1.5 seconds gives 1500. While that scan runs, devices the
        /// adapter already knows about or is connected to are added. After the first scan finishes,
        /// a second scan is started and awaited with the same settings.
        /// </summary>
        public async Task PopulateBLEDeviceList(float timeOutSeconds = 1)
        {
            IBluetoothLE ble = CrossBluetoothLE.Current;
            Plugin.BLE.Abstractions.Contracts.IAdapter adapter = CrossBluetoothLE.Current.Adapter;

            unknownDevices.Clear();
            allDiscoveredDevices.Clear();
            allEasyConnectDevices.Clear();

            // A new handler is attached on each call of this method.
            adapter.DeviceDiscovered += (s, a) =>
            {
                AddToList(a.Device);
            };

            adapter.ScanTimeout = (int)(timeOutSeconds * 1000);
            adapter.ScanMode = ScanMode.LowLatency;
            var t = adapter.StartScanningForDevicesAsync();

            foreach (var device in adapter.DiscoveredDevices)
            {
                AddToList(device);
            }
            foreach (var device in adapter.ConnectedDevices)
            {
                AddToList(device);
            }

            await t;

            await adapter.StartScanningForDevicesAsync();
        }

        /// <summary>
        /// Works out the aggregate state in order of priority. Bluetooth being unavailable, or no
        /// wanted dongles, gives Disconnected. Otherwise any waiting dongle gives
        /// AwaitingUserInteractionOnInstructionView, any dongle Connecting gives Connecting, any
        /// dongle Disconnected gives Disconnected, and only then Connected. For example, a twin
        /// installation with port Connected and starboard Connecting gives Connecting.
        /// </summary>
        public void UpdateStateMachine()
        {
            var donglesThatShouldBeConnected = DonglesThatShouldBeConnected;

            if(!BluetoothAvailable)
            {
                StateMachine = BLEHandlerStates.Disconnected;
                return;
            }

            // With no active boat no dongle is wanted, which is not a connection.
            if (ConnectionWanted && donglesThatShouldBeConnected.Count > 0)
            {
                if(AwaitUserInteraction)
                {
                    StateMachine = BLEHandlerStates.AwaitingUserInteractionOnInstructionView;
                    return;
                }
                foreach (var dongle in donglesThatShouldBeConnected)
                {
                    if (dongle.AwaitUserInteraction)
                    {
                        StateMachine = BLEHandlerStates.AwaitingUserInteractionOnInstructionView;
                        return;
                    }
                }

                foreach (var dongle in donglesThatShouldBeConnected)
                {
                    if(dongle.stateMachine == BLEHandlerStates.Connecting)
                    {
                        StateMachine = BLEHandlerStates.Connecting;
                        return;
                    }
                }

                foreach (var dongle in donglesThatShouldBeConnected)
                {
                    if (dongle.stateMachine == BLEHandlerStates.Disconnected)
                    {
                        StateMachine = BLEHandlerStates.Disconnected;
                        return;
                    }
                }

                StateMachine = BLEHandlerStates.Connected;
            }
            else
            {
                StateMachine = BLEHandlerStates.Disconnected;
            }
        }

        /// <summary>
        /// Re-raised with this object as the sender, keeping the dongle's event arguments.
        /// </summary>
        private void HandleDongleSignalsWereUpdated(object sender, SignalUpdatedEventArgs e)
        {
            SignalsWereUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Any dongle state change may change the aggregate state, so it is worked out again in
        /// full.
        /// </summary>
        private void HandleDongleStateMachineChanged(object sender, EventArgs e)
        {
            //Do we need to update the global state machine?
            UpdateStateMachine();
        }

        /// <summary>
        /// Re-raised with the dongle as the sender, so listeners can tell which side failed.
        /// </summary>
        private void HandleConnectionError(object sender, ConnectionErrorEventArgs e)
        {
            ConnectionError?.Invoke(sender, e);
        }

        /// <summary>
        /// Sets the dongle wishes from the stored field: with no active boat, or with no connection
        /// wanted, both are off. With a connection wanted, a TwinNonEVC installation turns on both
        /// dongles and any other installation turns on only the port dongle.
        /// </summary>
        private void HandleConnectionStatusChangeRequested(object sender, EventArgs e)
        {
            if(UserSettings.ActiveBoat == null)
            {
                dongles[0].ConnectionWanted = false;
                dongles[1].ConnectionWanted = false;
            }
            else if(_connectionWanted)
            {
                if (UserSettings.ActiveBoat.Installation == Boat.InstallationType.TwinNonEVC) 
                {
                    dongles[0].ConnectionWanted = true;
                    dongles[1].ConnectionWanted = true;
                }
                else
                {
                    dongles[0].ConnectionWanted = true;
                    dongles[1].ConnectionWanted = false;
                }
            }
            else
            {
                dongles[0].ConnectionWanted = false;
                dongles[1].ConnectionWanted = false;
            }
        }

        /// <summary>
        /// Adds a device to each matching list unless it is already there, so a device reported
        /// both by the scan and by the adapter's existing lists appears only once.
        /// </summary>
        private void AddToList(IDevice device)
        {

            //So we can check for updates in case the device pass away being captured
            if (!allDiscoveredDevices.Contains(device))
                allDiscoveredDevices.Add(device);

            // The name check ignores case because the name is upper-cased first, and unnamed
            // devices are skipped here.
            if (!allEasyConnectDevices.Contains(device) && device.Name != null && device.Name.ToUpper().Contains("NMEA2000 EASY CONNECT"))
                allEasyConnectDevices.Add(device);

            // Unnamed devices go into the private unknownDevices list.
            if (device.Name == null && !unknownDevices.Contains(device))
            {
                unknownDevices.Add(device);
            }

        }
    }
}
