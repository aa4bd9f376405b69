/*
 * Gathers the Bluetooth LE UUID strings of one device profile as public constants: a service id, a
 * characteristic id pattern, ids for fault codes, parameter requests and responses and dongle
 * status, and one characteristic id per measured value. The class has no state or methods. All of
 * the ids share every group after the first and differ only in the last four hex digits of that
 * group.
 */
using Plugin.BLE.Abstractions.Contracts;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared
{
	public class BLEEasyConnectProfile
	{
		public const string SignalReaderServiceUUID = "fb3d8000-605e-408c-95d9-3cfdad60d82f";
		/// <summary>
		/// This is not a complete UUID: four letters stand where the hex digits vary, so it is a
		/// pattern and fails Guid parsing as it stands.
		/// </summary>
		public const string SignalReaderCharacteristicBaseUUID = "fb3dxxxx-605e-408c-95d9-3cfdad60d82f";
		public const string FaultCodesUuid = "fb3d7000-605e-408c-95d9-3cfdad60d82f";
		public const string ParameterRequestUuid = "fb3d6500-605e-408c-95d9-3cfdad60d82f";
		public const string ParameterResponseUuid = "fb3d6000-605e-408c-95d9-3cfdad60d82f";

		/// <summary>
		/// The 24 per-value ids are listed by name rather than by number and run from fb3d8010 to
		/// fb3d8180 in steps of 0x10 with no gaps; the dongle status, fault code and parameter ids
		/// sit below them at 5000, 6000, 6500 and 7000.
		/// </summary>
		public const string AverageFuelEconomyUuid = "fb3d80f0-605e-408c-95d9-3cfdad60d82f";
		public const string AverageFuelRateUuid = "fb3d8160-605e-408c-95d9-3cfdad60d82f";
		public const string BatteryVoltageUuid = "fb3d8080-605e-408c-95d9-3cfdad60d82f";
		public const string BoatSpeedUuid = "fb3d8090-605e-408c-95d9-3cfdad60d82f";
		public const string CurrentDepthUuid = "fb3d80a0-605e-408c-95d9-3cfdad60d82f";
		public const string DistanceToEmptyUuid = "fb3d8100-605e-408c-95d9-3cfdad60d82f";
		public const string DongleStatusUuid = "fb3d5000-605e-408c-95d9-3cfdad60d82f";
		public const string EngineCoolantTemperatureUuid = "fb3d8030-605e-408c-95d9-3cfdad60d82f";
		public const string EngineHoursUuid = "fb3d80d0-605e-408c-95d9-3cfdad60d82f";
		public const string EngineOilPressureUuid = "fb3d8020-605e-408c-95d9-3cfdad60d82f";
		public const string EngineSpeedUuid = "fb3d8010-605e-408c-95d9-3cfdad60d82f";
		public const string FuelEconomyUuid = "fb3d8140-605e-408c-95d9-3cfdad60d82f";
		public const string FuelLevelUuid = "fb3d8040-605e-408c-95d9-3cfdad60d82f";
		public const string FuelRateUuid = "fb3d8150-605e-408c-95d9-3cfdad60d82f";
		public const string FuelUsedUuid = "fb3d8120-605e-408c-95d9-3cfdad60d82f";
		public const string HeadingUuid = "fb3d80c0-605e-408c-95d9-3cfdad60d82f";
		public const string PositionWGS84Uuid = "fb3d80b0-605e-408c-95d9-3cfdad60d82f";
		public const string PowerTrimAngleUuid = "fb3d8050-605e-408c-95d9-3cfdad60d82f";
		public const string PowerTrimRelUuid = "fb3d80e0-605e-408c-95d9-3cfdad60d82f";
		public const string RudderAngleAbsUuid = "fb3d8060-605e-408c-95d9-3cfdad60d82f";
		public const string RudderAngleAbsNMEAUuid = "fb3d8180-605e-408c-95d9-3cfdad60d82f";
		public const string RudderAngleRelUuid = "fb3d8070-605e-408c-95d9-3cfdad60d82f";
		public const string StdDevResolutionUuid = "fb3d8170-605e-408c-95d9-3cfdad60d82f";
		public const string TimeToEmptyFuelUuid = "fb3d8130-605e-408c-95d9-3cfdad60d82f";
		public const string TripDistanceUuid = "fb3d8110-605e-408c-95d9-3cfdad60d82f";
	}
}
