/*
 * Checks how the shared BLE communication singleton merges its dongles' states into one connection
 * state, how a connected dongle reacts when the simulated radio stops listing it, where manually
 * read signal values are stored on a twin non-EVC boat, and how a Driveline remembers a twin
 * history for each gauge content type. Each BLE test first makes a boat active through
 * UserSettings and then indexes dongles[0] or dongles[1]. The tests that change connection state
 * call Reset in a finally block, so the next test again finds ConnectionWanted off and every
 * dongle Disconnected.
 */
using System;
using System.Threading.Tasks;
using Plugin.BLE;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.MockupDevices;
using SelneVio.Shared.Settings;
using Xunit;
using States = SelneVio.Shared.BLECommunication.BLEHandlerStates;

namespace SelneVio.Tests
{
    /// <summary>The rules under the live data: the connection state, a dongle leaving reach, last valid values, driveline state.</summary>
    public class LiveDataTests
    {
        /// <summary>
        /// Every test reads and writes this one process-wide instance, so state left behind by one
        /// test is seen by the next; Reset exists for that reason.
        /// </summary>
        static BLECommunication Ble => Singleton<BLECommunication>.Instance;

        /// <summary>
        /// xUnit creates a new instance of the class for each test, so AppStart.Run is called
        /// before every test here.
        /// </summary>
        public LiveDataTests()
        {
            AppStart.Run();
        }

        /// <summary>
        /// Registers the boat and makes it the active one before any dongle is used. The boat's
        /// name is taken from the installation name. The dongle id stays null unless one is passed;
        /// the first test relies on that.
        /// </summary>
        static Boat ActiveBoat(Boat.InstallationType installation, string dongle = null)
        {
            var boat = new Boat { Name = installation.ToString(), Installation = installation, DongleGUIDPort = dongle };
            UserSettings.AddBoat(boat);
            UserSettings.ActiveBoat = boat;
            return boat;
        }

        /// <summary>
        /// Sets ConnectionWanted off, and sets every dongle to Disconnected with no pending user
        /// interaction. It does not clear the active boat or the boats added by the tests.
        /// </summary>
        static void Reset()
        {
            Ble.ConnectionWanted = false;
            foreach (var dongle in Ble.dongles)
            {
                dongle.AwaitUserInteraction = false;
                dongle.stateMachine = States.Disconnected;
            }
        }

        [Fact]
        public void ConnectionStateTakesUnwantedThenWaitingThenConnectingThenDisconnectedBeforeConnected()
        {
            // Two dongles without ids, so neither connects by itself.
            ActiveBoat(Boat.InstallationType.TwinNonEVC);
            try
            {
                // Trace: dongle 0 Connected with dongle 1 Connecting gives Connecting, and
                // Disconnected on either dongle gives Disconnected. Only when both are Connected
                // is the result Connected, and a dongle that awaits the user overrides even that.
                Ble.ConnectionWanted = true;
                Ble.dongles[0].stateMachine = States.Connected;
                Ble.dongles[1].stateMachine = States.Connecting;
                Assert.Equal(States.Connecting, Ble.StateMachine);
                Ble.dongles[1].stateMachine = States.Disconnected;
                Assert.Equal(States.Disconnected, Ble.StateMachine);
                Ble.dongles[1].stateMachine = States.Connected;
                Assert.Equal(States.Connected, Ble.StateMachine);
                Ble.dongles[1].AwaitUserInteraction = true;
                Assert.Equal(States.AwaitingUserInteractionOnInstructionView, Ble.StateMachine);
                // The merged state reads Disconnected as soon as no connection is wanted, although
                // both dongles are still marked Connected and one still awaits the user.
                Ble.ConnectionWanted = false;
                Assert.Equal(States.Disconnected, Ble.StateMachine);

                // No active boat wants no dongle, which is no connection.
                Ble.dongles[1].AwaitUserInteraction = false;
                UserSettings.ActiveBoat = null;
                // ConnectionWanted is on again and no dongle awaits the user, so only the missing
                // active boat can account for the Disconnected result below.
                Ble.ConnectionWanted = true;
                Assert.Equal(States.Disconnected, Ble.StateMachine);
            }
            finally
            {
                Reset();
            }
        }

        [Fact]
        public async Task ADongleThatLeavesReachWhileConnectedLosesItsConnection()
        {
            // The same id serves as the boat's dongle and as the single entry the simulated radio
            // lists.
            const string far = "00000000-0000-0000-0000-a0b1c2d3e4f5";
            ActiveBoat(Boat.InstallationType.EVC, far);
            var dongle = Ble.dongles[0];
            // The BLE_DONGLES value is read before SetDonglesInRange changes the simulated reach.
            // The finally block passes it back to SetDonglesInRange.
            var inRange = Environment.GetEnvironmentVariable("BLE_DONGLES");
            // An entry is an id, '=', and a name. With this entry in reach, Connect must end with
            // IsConnected true.
            CrossBluetoothLE.SetDonglesInRange(far + "=NMEA2000 EASY CONNECT");
            try
            {
                await dongle.Connect();
                Assert.True(dongle.IsConnected);

                // An empty list leaves no dongle in reach. No await comes before the asserts, so
                // the loss must already be handled when this call returns.
                CrossBluetoothLE.SetDonglesInRange("");

                // What the connection status popup shows as "Connection lost".
                Assert.True(dongle.ConnectionLost);
                Assert.Equal(States.Disconnected, dongle.stateMachine);
                Assert.Null(dongle.ActiveDevice);
            }
            finally
            {
                CrossBluetoothLE.SetDonglesInRange(inRange);
                Reset();
            }
        }

        [Fact]
        public async Task ManualReadsStoreLastValidValuesOnlyForTheDonglesOwnSideOnTwinNonEvc()
        {
            var boat = ActiveBoat(Boat.InstallationType.TwinNonEVC);
            // The starboard dongle of a twin non-EVC boat sends its own engine in the first slot.
            var fuel = new MockupBLECharacteristic { Uuid = "fb3d8040-605e-408c-95d9-3cfdad60d82f" };
            // Each simulated value is an array of nullable doubles, and only its first slot is
            // filled here.
            fuel.SetSimulatedValue(new double?[] { 40 });
            var hours = new MockupBLECharacteristic { Uuid = "fb3d80d0-605e-408c-95d9-3cfdad60d82f" };
            hours.SetSimulatedValue(new double?[] { 321 });
            // dongles[1] is the dongle under test. The asserts below expect its first-slot values
            // in the starboard signals and none of them in the stored port values.
            var dongle = Ble.dongles[1];
            // Putting the mock-ups into the dongle's map lets ManualReadSignals read them without
            // a device. The map is cleared after the wait, so they do not linger in the shared
            // singleton.
            dongle.availableSignalCharacteristicsUuidMap[fuel.Uuid] = fuel;
            dongle.availableSignalCharacteristicsUuidMap[hours.Uuid] = hours;

            // The read completes in the background. The loop polls engine hours at most 50 times
            // with 20 ms pauses, about one second, and stops as soon as a value appears.
            dongle.ManualReadSignals(true);
            var signals = Singleton<SignalDatabase>.Instance;
            for (int i = 0; i < 50 && signals.EngineHoursStarboard.LastValidValue == null; i++)
            {
                await Task.Delay(20);
            }
            dongle.availableSignalCharacteristicsUuidMap.Clear();

            Assert.Equal(40, signals.FuelLevelStarboard.LastValidValue);
            Assert.Equal(321, signals.EngineHoursStarboard.LastValidValue);
            // The stored last valid values are looked up by boat id. The port side of this boat
            // must have nothing stored.
            Assert.Null(UserSettings.GetLastValidValue(LastValidValue.LastValidValueType.FuelLevelPort, boat.ID));
            Assert.Null(UserSettings.GetLastValidValue(LastValidValue.LastValidValueType.EngineHoursPort, boat.ID));
        }

        [Fact]
        public void DrivelineStaysTwinOnceTwin()
        {
            // Trace for Fuel: port only gives Port, and both sides give Twin. After that, port
            // only gives TwinPort instead of Port, and no side gives TwinNone instead of None.
            var driveline = new Driveline();
            Assert.Equal(Driveline.DrivelineState.Port, driveline.GetDrivelineState(GaugeContentType.Fuel, 50, null));
            Assert.Equal(Driveline.DrivelineState.Twin, driveline.GetDrivelineState(GaugeContentType.Fuel, 50, 60));
            Assert.Equal(Driveline.DrivelineState.TwinPort, driveline.GetDrivelineState(GaugeContentType.Fuel, 50, null));
            Assert.Equal(Driveline.DrivelineState.TwinNone, driveline.GetDrivelineState(GaugeContentType.Fuel, null, null));
            // Each content type has its own history.
            Assert.Equal(Driveline.DrivelineState.None, driveline.GetDrivelineState(GaugeContentType.Voltage, null, null));
        }
    }
}
