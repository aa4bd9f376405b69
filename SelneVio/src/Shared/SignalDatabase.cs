/*
 * Holds a fixed set of signal definitions as public fields, each a Signal or a subtype, and
 * indexes them two ways: by name and by UUID string. Field initializers create every instance
 * before the constructor body runs. PopulateSignalDictionary then adds those same objects to both
 * dictionaries, so a lookup returns the object held in the field. Several signals share one UUID,
 * so the UUID index maps each key to a list. Every field except RudderAngleAbsCombined is
 * registered in both indexes.
 */
using System.Collections.Generic;
using SelneVio.Platform.Helpers;

namespace SelneVio.Shared {
    /// <summary>
    /// All state is per instance, so a second SignalDatabase created with new has its own Signal
    /// objects and dictionaries. Fields and dictionaries are public and mutable, so any caller can
    /// replace a field or change a dictionary after construction.
    /// </summary>
    public class SignalDatabase : Singleton<SignalDatabase> {
        /// <summary>
        /// Keys match each Signal's first constructor argument and the field names. The default
        /// comparer is ordinal and case-sensitive, so "fuellevelport" finds nothing. The indexer
        /// throws KeyNotFoundException for an unknown name, while TryGetValue returns false. There
        /// are 47 names.
        /// </summary>
        public Dictionary<string, Signal> SignalNameDictionary = new Dictionary<string, Signal>();
        /// <summary>
        /// Maps a UUID string to every Signal built with that string as its second argument, in
        /// field declaration order; the fb3d8010 key, for example, leads to the four engine speed
        /// signals. Its 25 keys cover all 47 named signals, and each signal appears in exactly one
        /// list.
        /// </summary>
        public Dictionary<string, List<Signal>> SignalUuidDictionary = new Dictionary<string, List<Signal>>();

        /// <summary>
        /// Built with no arguments, unlike every other field, and added to neither dictionary, so
        /// it is reachable only through this field.
        /// </summary>
        public Signal RudderAngleAbsCombined = new RudderAngleAbsCombinedSignal();

        /// <summary>
        /// The second argument is the UUID string that PopulateSignalDictionary repeats as a key,
        /// so a change here needs the same change below. Port and Starboard entries share a UUID
        /// and differ in name and last argument. That last argument steps by the value of the one
        /// before it: 16, 0 here, then 16, 16 on the next line. Every shared-UUID group except the
        /// dongle-status one keeps this step.
        /// </summary>
        public Signal AverageFuelEconomyPort = new Signal("AverageFuelEconomyPort", "fb3d80f0-605e-408c-95d9-3cfdad60d82f", 1, 512, 0, 65534, 65535, 0, 127f, 16, 0);
        public Signal AverageFuelEconomyStarboard = new Signal("AverageFuelEconomyStarboard", "fb3d80f0-605e-408c-95d9-3cfdad60d82f", 1, 512, 0, 65534, 65535, 0, 127f, 16, 16);
        public Signal AverageFuelRatePort = new Signal("AverageFuelRatePort", "fb3d8160-605e-408c-95d9-3cfdad60d82f", 1, 20, 0, 65534, 65535, 0, 3276f, 16, 0);
        public Signal AverageFuelRateStarboard = new Signal("AverageFuelRateStarboard", "fb3d8160-605e-408c-95d9-3cfdad60d82f", 1, 20, 0, 65534, 65535, 0, 3276f, 16, 16);
        public Signal BatteryVoltagePort = new Signal("BatteryVoltagePort", "fb3d8080-605e-408c-95d9-3cfdad60d82f", 1, 20, 0, 65534, 65535, 0, 50f, 16, 0);
        public Signal BatteryVoltageStarboard = new Signal("BatteryVoltageStarboard", "fb3d8080-605e-408c-95d9-3cfdad60d82f", 1, 20, 0, 65534, 65535, 0, 50f, 16, 16);
        public Signal BoatSpeedVessel = new Signal("BoatSpeedVessel", "fb3d8090-605e-408c-95d9-3cfdad60d82f", 1, 100, 0, 65534, 65535, 0, 655, 16, 0);
        /// <summary>
        /// Across the table, the sixth and seventh arguments equal 2^w−2 and 2^w−1, where w is the
        /// tenth argument. So 8 gives 254 and 255, 16 gives 65534 and 65535, and 32, as here, gives
        /// 4294967294 and 4294967295. The dongle-status and NMEA rudder entries break this pattern.
        /// </summary>
        public Signal CurrentDepthVessel = new Signal("CurrentDepthVessel", "fb3d80a0-605e-408c-95d9-3cfdad60d82f", 1, 100, 0, 4294967294, 4294967295, 0, 42949670f, 32, 0);
        public Signal DistanceToEmptyPort = new Signal("DistanceToEmptyPort", "fb3d8100-605e-408c-95d9-3cfdad60d82f", 5, 10000, 0, 4294967294, 4294967295, 0, 42949673000f, 32, 0);
        public Signal DistanceToEmptyStarboard = new Signal("DistanceToEmptyStarboard", "fb3d8100-605e-408c-95d9-3cfdad60d82f", 5, 10000, 0, 4294967294, 4294967295, 0, 42949673000f, 32, 32);
        /// <summary>
        /// These three share one UUID, all have a tenth argument of 1, and have last arguments 0, 1
        /// and 8, so they do not follow the step seen in the other groups.
        /// </summary>
        public Signal DongleStatusMultilink = new Signal("DongleStatusMultilink", "fb3d5000-605e-408c-95d9-3cfdad60d82f", 1, 1, 0, 4294967294, 4294967295, 0, 7, 1, 0);
        public Signal DongleStatusNMEA2000 = new Signal("DongleStatusNMEA2000", "fb3d5000-605e-408c-95d9-3cfdad60d82f", 1, 1, 0, 4294967294, 4294967295, 0, 7, 1, 1);
        public Signal DongleStatusFaultCodeBufferAvailable = new Signal("DongleStatusFaultCodeBufferAvailable", "fb3d5000-605e-408c-95d9-3cfdad60d82f", 1, 1, 0, 4294967294, 4294967295, 0, 7, 1, 8);
        public Signal EngineCoolantTemperaturePort = new Signal("EngineCoolantTemperaturePort", "fb3d8030-605e-408c-95d9-3cfdad60d82f", 1, 1, -40, 254, 255, -40, 210f, 8, 0);
        public Signal EngineCoolantTemperatureStarboard = new Signal("EngineCoolantTemperatureStarboard", "fb3d8030-605e-408c-95d9-3cfdad60d82f", 1, 1, -40, 254, 255, -40, 210f, 8, 8);
        /// <summary>
        /// The dictionary key for this signal comes from this constant, while the Signal below gets
        /// the same text as a literal. The two must stay equal, or a lookup by the constant returns
        /// a Signal whose own name differs. As a const, its value is compiled into code that uses
        /// it, so changing it needs those callers rebuilt.
        /// </summary>
        public const string EngineHoursPortName = "EngineHoursPort";
        /// <summary>
        /// The EngineHours and FuelLevel entries are the only plain Signals passed a twelfth
        /// argument, true here; the rest compile with eleven.
        /// </summary>
        public Signal EngineHoursPort = new Signal("EngineHoursPort", "fb3d80d0-605e-408c-95d9-3cfdad60d82f", 1, 20, 0, 4294967294, 4294967295, 0, 32704, 32, 0, true);
        public const string EngineHoursStarboardName = "EngineHoursStarboard";
        public Signal EngineHoursStarboard = new Signal("EngineHoursStarboard", "fb3d80d0-605e-408c-95d9-3cfdad60d82f", 1, 20, 0, 4294967294, 4294967295, 0, 32704, 32, 32, true);
        public Signal EngineOilPressurePort = new Signal("EngineOilPressurePort", "fb3d8020-605e-408c-95d9-3cfdad60d82f", 4, 1, 0, 254, 255, 0, 1000, 8, 0);
        public Signal EngineOilPressureStarboard = new Signal("EngineOilPressureStarboard", "fb3d8020-605e-408c-95d9-3cfdad60d82f", 4, 1, 0, 254, 255, 0, 1000, 8, 8);
        /// <summary>
        /// EngineSpeedSignal is stored under the base Signal type, so the dictionaries hold it
        /// alongside plain Signals, and callers reach subtype members only by casting. The four
        /// engine speed entries share one UUID, with last arguments 0, 16, 32 and 48.
        /// </summary>
        public Signal EngineSpeedPort = new EngineSpeedSignal("EngineSpeedPort", "fb3d8010-605e-408c-95d9-3cfdad60d82f", 1, 8, 0, 65534, 65535, 0, 8191f, 16, 0);
        public Signal EngineSpeedStarboard = new EngineSpeedSignal("EngineSpeedStarboard", "fb3d8010-605e-408c-95d9-3cfdad60d82f", 1, 8, 0, 65534, 65535, 0, 8191f, 16, 16);
        public Signal EngineSpeedPortCenter = new EngineSpeedSignal("EngineSpeedPortCenter", "fb3d8010-605e-408c-95d9-3cfdad60d82f", 1, 8, 0, 65534, 65535, 0, 8191f, 16, 32);
        public Signal EngineSpeedStarboardCenter = new EngineSpeedSignal("EngineSpeedStarboardCenter", "fb3d8010-605e-408c-95d9-3cfdad60d82f", 1, 8, 0, 65534, 65535, 0, 8191f, 16, 48);
        public Signal FuelEconomyPort = new Signal("FuelEconomyPort", "fb3d8140-605e-408c-95d9-3cfdad60d82f", 1, 512, 0, 65534, 65535, 0, 127, 16, 0);
        public Signal FuelEconomyStarboard = new Signal("FuelEconomyStarboard", "fb3d8140-605e-408c-95d9-3cfdad60d82f", 1, 512, 0, 65534, 65535, 0, 127, 16, 16);
        public const string FuelLevelPortName = "FuelLevelPort";
        public Signal FuelLevelPort = new Signal("FuelLevelPort", "fb3d8040-605e-408c-95d9-3cfdad60d82f", 4, 10, 0, 254, 255, 0, 100, 8, 0, true);
        public const string FuelLevelStarboardName = "FuelLevelStarboard";
        public Signal FuelLevelStarboard = new Signal("FuelLevelStarboard", "fb3d8040-605e-408c-95d9-3cfdad60d82f", 4, 10, 0, 254, 255, 0, 100, 8, 8, true);
        public Signal FuelRatePort = new Signal("FuelRatePort", "fb3d8150-605e-408c-95d9-3cfdad60d82f", 1, 20, 0, 65534, 65535, 0, 3276, 16, 0);
        public Signal FuelRateStarboard = new Signal("FuelRateStarboard", "fb3d8150-605e-408c-95d9-3cfdad60d82f", 1, 20, 0, 65534, 65535, 0, 3276, 16, 16);
        public Signal FuelUsedPort = new Signal("FuelUsedPort", "fb3d8120-605e-408c-95d9-3cfdad60d82f", 1, 2, 0, 4294967294, 4294967295, 0, 2147483648, 32, 0);
        public Signal FuelUsedStarboard = new Signal("FuelUsedStarboard", "fb3d8120-605e-408c-95d9-3cfdad60d82f", 1, 2, 0, 4294967294, 4294967295, 0, 2147483648, 32, 32);
        public Signal HeadingVessel = new Signal("HeadingVessel", "fb3d80c0-605e-408c-95d9-3cfdad60d82f", 1, 128, 0, 65534, 65535, 0, 511, 16, 0);
        public Signal PositionWGS84Latitude = new Signal("PositionWGS84Latitude", "fb3d80b0-605e-408c-95d9-3cfdad60d82f", 1, 10000000, -210, 4294967294, 4294967295, -90, 90, 32, 0);
        public Signal PositionWGS84Longitude = new Signal("PositionWGS84Longitude", "fb3d80b0-605e-408c-95d9-3cfdad60d82f", 1, 10000000, -210, 4294967294, 4294967295, -180, 180, 32, 32);
        public Signal PowerTrimAnglePort = new Signal("PowerTrimAnglePort", "fb3d8050-605e-408c-95d9-3cfdad60d82f", 1, 128, -200, 65534, 65535, -190, 300, 16, 0);
        public Signal PowerTrimAngleStarboard = new Signal("PowerTrimAngleStarboard", "fb3d8050-605e-408c-95d9-3cfdad60d82f", 1, 128, -200, 65534, 65535, -190, 300, 16, 16);
        public Signal PowerTrimRelPort = new Signal("PowerTrimRelPort", "fb3d80e0-605e-408c-95d9-3cfdad60d82f", 1, 2, 0, 254, 255, 0, 127, 8, 0);
        public Signal PowerTrimRelStarboard = new Signal("PowerTrimRelStarboard", "fb3d80e0-605e-408c-95d9-3cfdad60d82f", 1, 2, 0, 254, 255, 0, 127, 8, 8);
        public Signal RudderAngleAbsVessel = new Signal("RudderAngleAbsVessel", "fb3d8060-605e-408c-95d9-3cfdad60d82f", 1, 20, -1638, 65534, 65535, -360, 360, 16, 0);
        /// <summary>
        /// These two pass 32768 and 33024 as the sixth and seventh arguments, outside the 2^w
        /// pattern for w = 16, and pass two extra arguments, false and true. Their ±3.1415 limits
        /// are the only non-integer eighth and ninth arguments.
        /// </summary>
        public Signal RudderAngleAbsNMEAPort = new RudderAngleNMEASignal("RudderAngleAbsNMEAPort", "fb3d8180-605e-408c-95d9-3cfdad60d82f", 1, 10000, 0, 32768, 33024, -3.1415f, 3.1415f, 16, 0, false, true);
        public Signal RudderAngleAbsNMEAStarboard = new RudderAngleNMEASignal("RudderAngleAbsNMEAStarboard", "fb3d8180-605e-408c-95d9-3cfdad60d82f", 1, 10000, 0, 32768, 33024, -3.1415f, 3.1415f, 16, 16, false, true);
        public Signal RudderAngleRelVessel = new Signal("RudderAngleRelVessel", "fb3d8070-605e-408c-95d9-3cfdad60d82f", 1, 1, -125, 254, 255, -100, 100, 8, 0);
        public Signal StdDevResolutionVessel = new Signal("StdDevResolutionVessel", "fb3d8170-605e-408c-95d9-3cfdad60d82f", 1, 10, 0, 254, 255, 0, 250, 8, 0);
        public Signal TimeToEmptyFuelPort = new Signal("TimeToEmptyFuelPort", "fb3d8130-605e-408c-95d9-3cfdad60d82f", 1, 10, 0, 65534, 65535, 0, 6553, 16, 0);
        public Signal TimeToEmptyFuelStarboard = new Signal("TimeToEmptyFuelStarboard", "fb3d8130-605e-408c-95d9-3cfdad60d82f", 1, 10, 0, 65534, 65535, 0, 6553, 16, 16);
        public Signal TripDistancePort = new Signal("TripDistancePort", "fb3d8110-605e-408c-95d9-3cfdad60d82f", 1, 8, 0, 4294967294, 4294967295, 0, 536870910, 32, 0);
        public Signal TripDistanceStarboard = new Signal("TripDistanceStarboard", "fb3d8110-605e-408c-95d9-3cfdad60d82f", 1, 8, 0, 4294967294, 4294967295, 0, 536870910, 32, 32);

        /// <summary>
        /// C# runs all field initializers before this body, so both dictionaries and every Signal
        /// field exist when PopulateSignalDictionary reads them. If any Add throws, the constructor
        /// throws and no instance is returned.
        /// </summary>
        public SignalDatabase() {
            PopulateSignalDictionary();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a key already present. A second call on the
        /// same instance therefore fails at its first line, and a duplicate name or UUID in the
        /// lists below fails at construction instead of replacing an entry.
        /// </summary>
        protected void PopulateSignalDictionary() {
            SignalNameDictionary.Add("AverageFuelEconomyPort", AverageFuelEconomyPort);
            SignalNameDictionary.Add("AverageFuelEconomyStarboard", AverageFuelEconomyStarboard);
            SignalNameDictionary.Add("AverageFuelRatePort", AverageFuelRatePort);
            SignalNameDictionary.Add("AverageFuelRateStarboard", AverageFuelRateStarboard);
            SignalNameDictionary.Add("BatteryVoltagePort", BatteryVoltagePort);
            SignalNameDictionary.Add("BatteryVoltageStarboard", BatteryVoltageStarboard);
            SignalNameDictionary.Add("BoatSpeedVessel", BoatSpeedVessel);
            SignalNameDictionary.Add("CurrentDepthVessel", CurrentDepthVessel);
            SignalNameDictionary.Add("DistanceToEmptyPort", DistanceToEmptyPort);
            SignalNameDictionary.Add("DistanceToEmptyStarboard", DistanceToEmptyStarboard);
            SignalNameDictionary.Add("DongleStatusMultilink", DongleStatusMultilink);
            SignalNameDictionary.Add("DongleStatusNMEA2000", DongleStatusNMEA2000);
            SignalNameDictionary.Add("DongleStatusFaultCodeBufferAvailable", DongleStatusFaultCodeBufferAvailable);
            SignalNameDictionary.Add("EngineCoolantTemperaturePort", EngineCoolantTemperaturePort);
            SignalNameDictionary.Add("EngineCoolantTemperatureStarboard", EngineCoolantTemperatureStarboard);
            // Keyed by the public constant rather than a literal, as are the FuelLevel lines
            // below.
            SignalNameDictionary.Add(EngineHoursPortName, EngineHoursPort);
            SignalNameDictionary.Add(EngineHoursStarboardName, EngineHoursStarboard);
            SignalNameDictionary.Add("EngineOilPressurePort", EngineOilPressurePort);
            SignalNameDictionary.Add("EngineOilPressureStarboard", EngineOilPressureStarboard);
            SignalNameDictionary.Add("EngineSpeedPort", EngineSpeedPort);
            SignalNameDictionary.Add("EngineSpeedStarboard", EngineSpeedStarboard);
            SignalNameDictionary.Add("EngineSpeedPortCenter", EngineSpeedPortCenter);
            SignalNameDictionary.Add("EngineSpeedStarboardCenter", EngineSpeedStarboardCenter);
            SignalNameDictionary.Add("FuelEconomyPort", FuelEconomyPort);
            SignalNameDictionary.Add("FuelEconomyStarboard", FuelEconomyStarboard);
            SignalNameDictionary.Add(FuelLevelPortName, FuelLevelPort);
            SignalNameDictionary.Add(FuelLevelStarboardName, FuelLevelStarboard);
            SignalNameDictionary.Add("FuelRatePort", FuelRatePort);
            SignalNameDictionary.Add("FuelRateStarboard", FuelRateStarboard);
            SignalNameDictionary.Add("FuelUsedPort", FuelUsedPort);
            SignalNameDictionary.Add("FuelUsedStarboard", FuelUsedStarboard);
            SignalNameDictionary.Add("HeadingVessel", HeadingVessel);
            SignalNameDictionary.Add("PositionWGS84Latitude", PositionWGS84Latitude);
            SignalNameDictionary.Add("PositionWGS84Longitude", PositionWGS84Longitude);
            SignalNameDictionary.Add("PowerTrimAnglePort", PowerTrimAnglePort);
            SignalNameDictionary.Add("PowerTrimAngleStarboard", PowerTrimAngleStarboard);
            SignalNameDictionary.Add("PowerTrimRelPort", PowerTrimRelPort);
            SignalNameDictionary.Add("PowerTrimRelStarboard", PowerTrimRelStarboard);
            SignalNameDictionary.Add("RudderAngleAbsVessel", RudderAngleAbsVessel);
            SignalNameDictionary.Add("RudderAngleAbsNMEAPort", RudderAngleAbsNMEAPort);
            SignalNameDictionary.Add("RudderAngleAbsNMEAStarboard", RudderAngleAbsNMEAStarboard);
            SignalNameDictionary.Add("RudderAngleRelVessel", RudderAngleRelVessel);
            SignalNameDictionary.Add("StdDevResolutionVessel", StdDevResolutionVessel);
            SignalNameDictionary.Add("TimeToEmptyFuelPort", TimeToEmptyFuelPort);
            SignalNameDictionary.Add("TimeToEmptyFuelStarboard", TimeToEmptyFuelStarboard);
            SignalNameDictionary.Add("TripDistancePort", TripDistancePort);
            SignalNameDictionary.Add("TripDistanceStarboard", TripDistanceStarboard);

            // Each UUID literal repeats one from the field initializers, and keys compare
            // ordinally. A difference in case, a hyphen or one digit therefore creates a separate
            // key, and lookups with the string given to the Signal constructor miss this list.
            // Each list is a new List, so editing one changes only this index, not the fields.
            SignalUuidDictionary.Add("fb3d80f0-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { AverageFuelEconomyPort, AverageFuelEconomyStarboard });
            SignalUuidDictionary.Add("fb3d8160-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { AverageFuelRatePort, AverageFuelRateStarboard });
            SignalUuidDictionary.Add("fb3d8080-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { BatteryVoltagePort, BatteryVoltageStarboard });
            SignalUuidDictionary.Add("fb3d8090-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { BoatSpeedVessel });
            SignalUuidDictionary.Add("fb3d80a0-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { CurrentDepthVessel });
            SignalUuidDictionary.Add("fb3d8100-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { DistanceToEmptyPort, DistanceToEmptyStarboard });
            // The only three-member list. Every two-member list puts the Port or Latitude entry
            // first, matching field order, so index 0 holds the entry whose last argument is 0.
            SignalUuidDictionary.Add("fb3d5000-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { DongleStatusMultilink, DongleStatusNMEA2000, DongleStatusFaultCodeBufferAvailable });
            SignalUuidDictionary.Add("fb3d8030-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { EngineCoolantTemperaturePort, EngineCoolantTemperatureStarboard });
            SignalUuidDictionary.Add("fb3d80d0-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { EngineHoursPort, EngineHoursStarboard });
            SignalUuidDictionary.Add("fb3d8020-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { EngineOilPressurePort, EngineOilPressureStarboard });
            // Indexes 0 to 3 hold Port, Starboard, PortCenter and StarboardCenter, whose last
            // arguments run 0, 16, 32, 48.
            SignalUuidDictionary.Add("fb3d8010-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { EngineSpeedPort, EngineSpeedStarboard, EngineSpeedPortCenter, EngineSpeedStarboardCenter });
            SignalUuidDictionary.Add("fb3d8140-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { FuelEconomyPort, FuelEconomyStarboard });
            SignalUuidDictionary.Add("fb3d8040-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { FuelLevelPort, FuelLevelStarboard });
            SignalUuidDictionary.Add("fb3d8150-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { FuelRatePort, FuelRateStarboard });
            SignalUuidDictionary.Add("fb3d8120-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { FuelUsedPort, FuelUsedStarboard });
            SignalUuidDictionary.Add("fb3d80c0-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { HeadingVessel });
            SignalUuidDictionary.Add("fb3d80b0-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { PositionWGS84Latitude, PositionWGS84Longitude });
            SignalUuidDictionary.Add("fb3d8050-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { PowerTrimAnglePort, PowerTrimAngleStarboard });
            SignalUuidDictionary.Add("fb3d80e0-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { PowerTrimRelPort, PowerTrimRelStarboard });
            SignalUuidDictionary.Add("fb3d8060-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { RudderAngleAbsVessel });
            SignalUuidDictionary.Add("fb3d8180-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { RudderAngleAbsNMEAPort, RudderAngleAbsNMEAStarboard });
            SignalUuidDictionary.Add("fb3d8070-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { RudderAngleRelVessel });
            SignalUuidDictionary.Add("fb3d8170-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { StdDevResolutionVessel });
            SignalUuidDictionary.Add("fb3d8130-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { TimeToEmptyFuelPort, TimeToEmptyFuelStarboard });
            // Adding a signal takes three edits that nothing here checks against each other: a
            // field, a name entry, and membership in its UUID key's list, with a new key if the
            // UUID is new.
            SignalUuidDictionary.Add("fb3d8110-605e-408c-95d9-3cfdad60d82f", new List<Signal>() { TripDistancePort, TripDistanceStarboard });
        }
    }
}
