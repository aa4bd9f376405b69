/*
 * Shows a live debug page with the active boat, the first dongle's connection state and counters,
 * port, starboard and vessel signal values, and the app version. OnCreate subscribes the BLE
 * singleton to every signal UUID in the SignalDatabase, asks for a connection, and attaches
 * handlers for signal updates and state changes. Each handler rebuilds the whole text on the UI
 * thread. The handlers are detached in OnStop and reattached in OnRestart.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using SelneVio.Shared.Settings;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;

namespace SelneVio.Android
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", Label = "Debug Activity")]
    public class DebugActivity : BaseActivity
    {
        private TextView debugText;
        private string versionName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Keeps the screen on while this activity's window is visible, so the values can be
            // watched without the display sleeping.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.DebugActivity);

            var toolBar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.debug_activity_toolbar);
            SetSupportActionBar(toolBar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);  // Hides lib name next to back button, no idea why it is there
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            var titleText = FindViewById<TextView>(Resource.Id.toolbarTitleText);
            titleText.Text = GetString(Resource.String.debug_title);

            debugText = FindViewById<TextView>(Resource.Id.debugText);


            try
            {
                // If the package lookup throws, versionName stays null and is shown as "null".
                versionName = this.ApplicationContext.PackageManager.GetPackageInfo(this.ApplicationContext.PackageName, 0).VersionName;
            }
            catch (global::Android.Content.PM.PackageManager.NameNotFoundException e)
            {
                e.PrintStackTrace();
            }

            // Subscribes to every key in SignalUuidDictionary, so all the signals shown below
            // receive updates.
            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = new System.Collections.Generic.List<string>(Singleton<SignalDatabase>.Instance.SignalUuidDictionary.Keys);
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += Instance_UuidCharacteristicValueWasUpdated;
            Singleton<BLECommunication>.Instance.StateMachineChanged += Instance_BLECommunicationStatusChanged;
        }

        /// <summary>
        /// Handlers are removed in OnStop and added again in OnRestart, so updates resume when
        /// the activity returns from the background.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= Instance_UuidCharacteristicValueWasUpdated;
            Singleton<BLECommunication>.Instance.StateMachineChanged -= Instance_BLECommunicationStatusChanged;
        }

        /// <summary>
        /// OnRestart does not run on first launch, where OnCreate has already added the handlers.
        /// Each later OnStop/OnRestart pair removes and re-adds them, so each handler stays
        /// attached once.
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += Instance_UuidCharacteristicValueWasUpdated;
            Singleton<BLECommunication>.Instance.StateMachineChanged += Instance_BLECommunicationStatusChanged;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            switch (id)
            {
                case global::Android.Resource.Id.Home:  // Back button in toolbar
                    Finish();
                    break;

                default:
                    return base.OnOptionsItemSelected(item);
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// View changes are made through RunOnUiThread because views may only be touched on the UI
        /// thread.
        /// </summary>
        private void Instance_BLECommunicationStatusChanged(object sender, EventArgs e)
        {
            RunOnUiThread(() => {
                updateDebugText();
            });
        }

        private void Instance_UuidCharacteristicValueWasUpdated(object sender, EventArgs e)
        {
            RunOnUiThread(() => {
                updateDebugText();
            });
        }

        /// <summary>
        /// Until the first event arrives, the text view keeps its layout text. The placeholders {0}
        /// to {44} must stay in the same order as the 45 arguments below. F0, F1, F2 and F8 set the
        /// number of decimals, so a latitude shows eight decimals and engine speed none. Only
        /// dongles[0] is reported.
        /// </summary>
        private void updateDebugText()
        {

            debugText.Text = String.Format(
           "\r\n" +
           "Dongle: \r\n" +
           "Name: {0}\r\n" +
           "UUID: {1}\r\n" +
           "ConnectionWanted: {2}\r\n" +
           "stateMachine: {3}\r\n" +
           "AverageCycleTime: {4} ms\r\n" +
           "NumberOfConnects: {5}\r\n" +
           "NumberOfDisconnects: {6}\r\n" +
           "\r\n\r\n"+
           "Port:\r\n"+
            "EngineSpeed: {7:F0} rpm\r\n" +
           "OilPressure: {8:F0} kPa\r\n" +
           "EngineCoolantTemperature: {9:F0} C\r\n" +
           "FuelLevel: {10:F0} %\r\n" +
           "PowerTrim: {11:F0} deg\r\n" +
           "BatteryVoltage: {12:F1} V\r\n" +
            "EngineHours:  {13:F1} h\r\n" +
            "PowerTrimRel:  {14:F1} %\r\n" +
            "FuelEconomy: {15:F2} l/km\r\n" +
            "DistanceToEmpty: {16:F2} km\r\n" +
            "TripDistance: {17:F2} km\r\n" +
            "FuelUsed: {18:F2} l\r\n" +
            "TimeToEmptyFuel: {19:F2} h\r\n" +
            "AverageFuelEconomy: {20:F2} l/km\r\n" +
            "FuelRate: {21:F2} l/h\r\n" +
           "\r\n" +
            "Starboard:\r\n" +
            "EngineSpeed: {22:F0} rpm\r\n" +
           "OilPressure: {23:F0} kPa\r\n" +
           "EngineCoolantTemperature: {24:F0} C\r\n" +
           "FuelLevel: {25:F0} %\r\n" +
           "PowerTrim: {26:F0} deg\r\n" +
           "BatteryVoltage: {27:F1} V\r\n" +
            "EngineHours:  {28:F1} h\r\n" +
            "PowerTrimRel:  {29:F1} %\r\n" +
            "FuelEconomy: {30:F2} l/km\r\n" +
            "DistanceToEmpty: {31:F2} km\r\n" +
            "TripDistance: {32:F2} km\r\n" +
            "FuelUsed: {33:F2} l\r\n" +
            "TimeToEmptyFuel: {34:F2} h\r\n" +
            "AverageFuelEconomy: {35:F2} l/km\r\n" +
            "FuelRate: {36:F2} l/h\r\n" +
           "\r\n" +
            "Vessel:\r\n" +
            "RudderAngleAbs: {37:F0} deg\r\n" +
            "RudderAngleRelative: {38:F0} %\r\n" +
            "BoatSpeed: {39:F2} m/s\r\n" +
            "CurrentDepth: {40:F2} m\r\n" +
            "LatitudeWGS84: {41:F8} deg\r\n" +
            "LongitudeWGS84: {42:F8} deg\r\n" +
            "Heading: {43:F2} deg\r\n" +
           "\r\n" +
            "App Version: {44}\r\n" +
            "            ",

           UserSettings.ActiveBoat?.Name ?? "null",
           UserSettings.ActiveBoat?.DongleGUIDPort ?? "null",
           Singleton<BLECommunication>.Instance.ConnectionWanted,
           Singleton<BLECommunication>.Instance.dongles[0].stateMachine,
           Singleton<BLECommunication>.Instance.dongles[0].DEBUG_AverageCycleTime,
           Singleton<BLECommunication>.Instance.dongles[0].DEBUG_NumberOfConnects,
           Singleton<BLECommunication>.Instance.dongles[0].DEBUG_NumberOfDisconnects,
           Singleton<SignalDatabase>.Instance.EngineSpeedPort.SignalValue,
           Singleton<SignalDatabase>.Instance.EngineOilPressurePort.SignalValue,
           Singleton<SignalDatabase>.Instance.EngineCoolantTemperaturePort.SignalValue,
           Singleton<SignalDatabase>.Instance.FuelLevelPort.SignalValue,
           Singleton<SignalDatabase>.Instance.PowerTrimAnglePort.SignalValue,
           Singleton<SignalDatabase>.Instance.BatteryVoltagePort.SignalValue,
           Singleton<SignalDatabase>.Instance.EngineHoursPort.SignalValue,
           Singleton<SignalDatabase>.Instance.PowerTrimRelPort.SignalValue,
           Singleton<SignalDatabase>.Instance.FuelEconomyPort.SignalValue,
           Singleton<SignalDatabase>.Instance.DistanceToEmptyPort.SignalValue,
           Singleton<SignalDatabase>.Instance.TripDistancePort.SignalValue,
           Singleton<SignalDatabase>.Instance.FuelUsedPort.SignalValue,
           Singleton<SignalDatabase>.Instance.TimeToEmptyFuelPort.SignalValue,
           Singleton<SignalDatabase>.Instance.AverageFuelEconomyPort.SignalValue,
           Singleton<SignalDatabase>.Instance.FuelRatePort.SignalValue,
           Singleton<SignalDatabase>.Instance.EngineSpeedStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.EngineOilPressureStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.EngineCoolantTemperatureStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.FuelLevelStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.PowerTrimAngleStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.BatteryVoltageStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.EngineHoursStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.PowerTrimRelStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.FuelEconomyStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.DistanceToEmptyStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.TripDistanceStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.FuelUsedStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.TimeToEmptyFuelStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.AverageFuelEconomyStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.FuelRateStarboard.SignalValue,
           Singleton<SignalDatabase>.Instance.RudderAngleAbsCombined.SignalValue,
           Singleton<SignalDatabase>.Instance.RudderAngleRelVessel.SignalValue,
           Singleton<SignalDatabase>.Instance.BoatSpeedVessel.SignalValue,
           Singleton<SignalDatabase>.Instance.CurrentDepthVessel.SignalValue,
           Singleton<SignalDatabase>.Instance.PositionWGS84Latitude.SignalValue,
           Singleton<SignalDatabase>.Instance.PositionWGS84Longitude.SignalValue,
           Singleton<SignalDatabase>.Instance.HeadingVessel.SignalValue,
           versionName??"null"

            );
        }
    }
}
