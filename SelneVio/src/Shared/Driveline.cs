/*
 * Works out the driveline state a gauge should show and remembers it per content type. The raw
 * state depends only on which of the port and starboard values is present; the content-type
 * overloads combine it with the state cached for that content type, so once Twin has been seen a
 * later reading with fewer values becomes TwinPort or TwinNone instead of Port or None. The cache
 * lives in the singleton instance and nothing here clears it. A separate static method gives the
 * number of drivelines from the active boat's installation type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Parameters;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Shared
{

    /// <summary>
    /// This class is responsible for making decisions regarding the driveline states.
    /// 
    /// Conventions in use:
    /// - None: No driveline is available/active.
    /// - Port: Port driveline is available/active.
    /// - Twin: Both drivelines are available/active.
    /// - TwinPort: A twin installation where only the port driveline is currently active.
    /// - TwinNone: A twin installation where no driveline is currently active.
    /// 
    /// 
    /// The <see cref="GetDrivelineState(double?, double?)"/> method is used to determine the current driveline state given a port and a starboard value.
    /// The overloads taking a content type also take the previously determined state of that content type into account.
    /// </summary>
    public class Driveline : Singleton<Driveline>
    {
        public enum DrivelineState
        {
            Port,
            None,
            Twin,
            TwinPort,
            TwinNone,
        }

        /// <summary>
        /// Holds the last state returned for each content type, so a twin seen on one kind of gauge
        /// does not affect another.
        /// </summary>
        private Dictionary<UnitsRepresentation.ContentType, DrivelineState> _cachedDrivelineState = new Dictionary<UnitsRepresentation.ContentType, DrivelineState>();

        /// <summary>
        /// Worked trace for one content type: (5, 7) returns and caches Twin; then (5, null) gives
        /// raw Port, turned into TwinPort by the cached Twin; then (null, null) gives TwinNone;
        /// then (5, 7) returns Twin again.
        /// </summary>
        public DrivelineState GetDrivelineState(double? portValue, double? starboardValue, UnitsRepresentation.ContentType contentType)
        {
            var currentState = GetDrivelineState(portValue, starboardValue);
            DrivelineState? previousState;
            {
                if (_cachedDrivelineState.TryGetValue(contentType, out DrivelineState newPreviousState))
                {
                    previousState = newPreviousState;
                }
                else
                {
                    // The first call for a content type has nothing cached, so the raw state is
                    // returned and stored unchanged.
                    previousState = null;
                }
            }
            var state = previousState != null ? GetDrivelineState((DrivelineState)previousState, currentState) : currentState;

            _cachedDrivelineState[contentType] = state;
            return state;
        }

        /// <summary>
        /// Each gauge content maps to the unit content type of the same name and shares its cache
        /// entry; any other gauge content throws ArgumentOutOfRangeException.
        /// </summary>
        public DrivelineState GetDrivelineState(GaugeContentType contentType, double? value, double? value2)
        {
            switch (contentType)
            {
                case GaugeContentType.CoolantTemperature:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.CoolantTemperature);
                case GaugeContentType.Depth:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.Depth);
                case GaugeContentType.EngineSpeed:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.EngineSpeed);
                case GaugeContentType.Fuel:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.Fuel);
                case GaugeContentType.OilPressure:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.OilPressure);
                case GaugeContentType.PowerTrim:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.PowerTrim);
                case GaugeContentType.PowerTrimRelative:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.PowerTrimRelative);
                case GaugeContentType.RudderAngle:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.RudderAngle);
                case GaugeContentType.Speed:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.Speed);
                case GaugeContentType.Voltage:
                    return GetDrivelineState(value, value2, UnitsRepresentation.ContentType.Voltage);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Only a twin-family previous state is sticky; after Port or None the current state passes
        /// through, so a starboard value appearing switches straight to Twin.
        /// </summary>
        private static DrivelineState GetDrivelineState(DrivelineState previousState, DrivelineState currentState)
        {
            switch (previousState)
            {
                case DrivelineState.TwinPort:
                case DrivelineState.TwinNone:
                case DrivelineState.Twin:

                    if (currentState == DrivelineState.Port)
                        return DrivelineState.TwinPort;

                    if (currentState == DrivelineState.None)
                        return DrivelineState.TwinNone;

                    // A current state of Twin returns to plain Twin, whichever variant came before.
                    return currentState;

            }
            return currentState;
        }

        private static DrivelineState GetDrivelineState(double? portValue, double? starboardValue)
        {
            // Starboard presence alone decides Twin, so (null, 3) is Twin and (4, null) is Port.
            if (starboardValue != null)
            {
                return DrivelineState.Twin;
            }
            if (portValue != null)
            {
                return DrivelineState.Port;
            }
            return DrivelineState.None;
        }

        public static NumberOfDriveLines GetNumberOfDriveLines()
        {
            try
            {
                // For EVC boats the count comes from the port-side value of the
                // ParamInfoNumDriveLinesPT parameter; an absent active boat falls through to One,
                // not None.
                if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.Installation == Boat.InstallationType.EVC)
                {
                    // Several parameters with that name make SingleOrDefault throw; that, and any
                    // other exception in this block, ends in the catch and yields None.
                    var value = ParametersDatabase.Instance.EVCAbout_Info5PT.Parameters.SingleOrDefault(x => x.Name.Equals("ParamInfoNumDriveLinesPT")).Value(Dongle.DrivelineSide.Port);

                    // The value is narrowed to byte, turned into text and parsed back, then cast
                    // by ordinal, so 2 becomes Two; a byte above 4 gives an enum value with no
                    // name.
                    var numberOfDriveLinesStr = ((byte)value).ToString();

                    var numberOfDrivelines = int.Parse(numberOfDriveLinesStr);
                    return (NumberOfDriveLines)numberOfDrivelines;
                }
                else if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.Installation == Boat.InstallationType.TwinNonEVC)
                {
                    return NumberOfDriveLines.Two;
                }

                return NumberOfDriveLines.One;
            }
            catch (Exception e)
            {
                // The exception is only printed to the console; the caller sees None.
                System.Console.WriteLine(e.Message);
            }

            return NumberOfDriveLines.None;
        }

        /// <summary>
        /// Each member's ordinal equals its count, which the integer cast above relies on.
        /// </summary>
        public enum NumberOfDriveLines
        {
            None,
            One,
            Two,
            Three,
            Four
        }
    }
}
