using System;
using System.Threading.Tasks;
using SelneVio.Android.LocationProvider;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.SignalLogsDatabase;

namespace SelneVio.Android.Utilities
{
    /// <summary>
    /// Provides specific implementations for the android platform used by SelneVio.Shared.
    /// </summary>
    public class SignalAbstractionsNative : Singleton<SignalAbstractionsNative>, SignalAbstractions
    {
        /// <summary>
        /// Tag used to label output from this class.
        /// </summary>
        private const string Tag = "SignalAbstractionsNative";

        /// <summary>
        /// Flag to specify if the position sensor is good enough on the dongle.
        /// </summary>
        public bool DonglePositionSensorGoodEnough
        {
            get
            {
                double? lat = Singleton<SignalDatabase>.Instance.PositionWGS84Latitude.SignalValue;
                double? lon = Singleton<SignalDatabase>.Instance.PositionWGS84Longitude.SignalValue;

                // Both coordinates must be present; one alone is treated as no dongle position.
                if (lat == null || lon == null)
                    return false;

                // A missing accuracy value counts as not good enough, as does a standard deviation
                // above 20.
                if (Singleton<SignalDatabase>.Instance.StdDevResolutionVessel.SignalValue == null || Singleton<SignalDatabase>.Instance.StdDevResolutionVessel.SignalValue > 20)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Flag to specify if the heading is good enough on the dongle.
        /// </summary>
        public bool DongleHeadingSensorGoodEnough
        {
            get
            {
                if (Singleton<SignalDatabase>.Instance.HeadingVessel.SignalValue == null)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Flag to specify if the speed sensor is good enough on the dongle.
        /// </summary>
        public bool DongleSpeedSensorGoodEnough
        {
            get
            {
                if (Singleton<SignalDatabase>.Instance.BoatSpeedVessel.SignalValue == null)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Latitude value for the boat. First attempt to reach from bus signal, if null use internal.
        /// </summary>
        public double? LatitudeWGS84VesselSignalValue
        {
            get
            {
                // The dongle position is preferred whenever its accuracy passes; the phone's last
                // location is used only otherwise, and null is returned when neither qualifies.
                if (DonglePositionSensorGoodEnough)
                    return Singleton<SignalDatabase>.Instance.PositionWGS84Latitude.SignalValue;

                if (AndroidLocationManager.Current.InternalPositionSensorGoodEnough)
                    return AndroidLocationManager.Current.LastLocation.Latitude;

                return null;
            }
        }

        /// <summary>
        /// Longitude value for the boat. First attempt to reach from bus signal, if null use internal.
        /// </summary>
        public double? LongitudeWGS84VesselSignalValue
        {
            get
            {
                if (DonglePositionSensorGoodEnough)
                    return Singleton<SignalDatabase>.Instance.PositionWGS84Longitude.SignalValue;

                if (AndroidLocationManager.Current.InternalPositionSensorGoodEnough)
                    return AndroidLocationManager.Current.LastLocation.Longitude;

                return null;
            }
        }

        /// <summary>
        /// HeadingSignalValue value for the boat. First attempt to reach from bus signal, if null use internal.
        /// </summary>
        public double? HeadingSignalValue
        {
            get
            {
                // Heading has no accuracy check; any dongle value takes precedence over the phone
                // heading.
                if (DongleHeadingSensorGoodEnough)
                    return Singleton<SignalDatabase>.Instance.HeadingVessel.SignalValue;

                if (AndroidLocationManager.Current.InternalHeadingSensorGoodEnough)
                    return AndroidLocationManager.Current.LastHeading;

                return null;
            }
        }

        /// <summary>
        /// BoatSpeedVesselSignalValue value for the boat. First attempt to reach from bus boat speed, if null use internal speed.
        /// </summary>
        public double? BoatSpeedVesselSignalValue
        {
            get
            {
                // Any dongle speed value, including 0, takes precedence over the phone's location
                // speed.
                if (DongleSpeedSensorGoodEnough)
                    return Singleton<SignalDatabase>.Instance.BoatSpeedVessel.SignalValue;

                if (AndroidLocationManager.Current.InternalSpeedSensorGoodEnough)
                    return AndroidLocationManager.Current.LastLocation.Speed;

                return null;
            }
        }

        /// <summary>
        /// Flag to specify whether the position reported is good enough to use.
        /// </summary>
        public bool AnyPositionSensorGoodEnough
        {
            get
            {
                // True if either source would supply a position to the latitude and longitude
                // properties above.
                if (DonglePositionSensorGoodEnough || AndroidLocationManager.Current.InternalPositionSensorGoodEnough)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the last known saved position for the provided boatId.
        /// </summary>
        public async Task<Coordinate> LastKnownPositionOfVessel(string boatId)
        {
            // Returns null when there is no saved log for the boat or when the latest log lacks
            // either coordinate; older logs are not searched.
            if (await Singleton<DatabaseController>.Instance.GetLatestPositionLogOfVesselAsync(boatId) is PositionLog log)
            {
                if (log.Latitude != null && log.Longitude != null)
                {
                    return new Coordinate(log.Latitude.Value, log.Longitude.Value);
                }
            }

            return null;
        }
    }
}
