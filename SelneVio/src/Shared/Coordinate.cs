using System;
using static System.Math;

namespace SelneVio.Shared
{
    public class Coordinate
    {
        public double Latitude;
        public double Longitude;

        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Formula: degrees × π / 180. For example, 180 gives π.
        /// </summary>
        private static double DegreesToRadians(double degrees) => degrees * PI / 180;

        /// <summary>
        /// Algorithm: https://stackoverflow.com/a/35046425
        /// </summary>
        public static Coordinate AddDistanceToCoordinate(Coordinate location, Double latitudeAdditionInMetres, Double longitudeAdditionInMetres)
        {
            var latitudeRadians = DegreesToRadians(location.Latitude);
            var longitudeRadians = DegreesToRadians(location.Longitude);

            // Metres per degree of latitude and of longitude at this latitude. At the equator this
            // gives about 110574 m and 111320 m.
            var lat = 111132.92 - 559.82 * Cos(2 * latitudeRadians) + 1.175 * Cos(4 * latitudeRadians) - 0.0023 * Cos(6 * latitudeRadians);
            var lon = 111412.84 * Cos(latitudeRadians) - 93.5 * Cos(3 * latitudeRadians) - 0.118 * Cos(5 * latitudeRadians);

            // Longitude metres per degree approach zero near the poles, so the longitude offset
            // grows without bound there.
            return new Coordinate(location.Latitude + latitudeAdditionInMetres / lat, location.Longitude + longitudeAdditionInMetres / lon);
        }

        /// <summary>
        /// Return the distance between two locations, in metres, using
        /// the great-circle distance.
        /// </summary>
        public static double CalculateDistance(Coordinate location1, Coordinate location2)
        {
            // Equal points return 0 directly; Acos of a dot product slightly above 1 would
            // otherwise give NaN.
            if (location1.Latitude == location2.Latitude && location1.Longitude == location2.Longitude)
                return 0;

            var D = 40000.0; // Mean Circumferenceof the Earth in km. (See https://en.wikipedia.org/wiki/Earth#Dimensions)
            double distance = 0;

            var latRad1 = DegreesToRadians(location1.Latitude);
            var lonRad1 = DegreesToRadians(location1.Longitude);
            var latRad2 = DegreesToRadians(location2.Latitude);
            var lonRad2 = DegreesToRadians(location2.Longitude);

            var dLon = Abs(lonRad1 - lonRad2);
            // Uses the shorter way around the globe, so 170° and −170° are 20° apart.
            if (dLon > PI)
            {
                dLon = 2 * PI - dLon;
            }

            var a = Acos(Sin(latRad2) * Sin(latRad1) + Cos(latRad2) * Cos(latRad1) * Cos(dLon));
            // Arc angle divided by 2π, multiplied by 40000 km. For example, a = π/2 gives 10000
            // km.
            distance = D * a / (2 * PI);

            distance *= 1000; // Convert from km to m

            // Any remaining rounding NaN is reported as zero distance.
            if (!Double.IsNaN(distance))
            {
                return distance;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Return the distance between two or more locations, in metres.
        /// </summary>
        public static double CalculateDistance(params Coordinate[] locations)
        {
            double distance = 0;

            // Sums consecutive legs; zero or one location gives 0.
            for (int i = 0; i < locations.Length - 1; i++)
            {
                var l1 = locations[i];
                var l2 = locations[i + 1];

                distance += CalculateDistance(l1, l2);
            }

            return distance;
        }

        /// <summary>
        /// Returns <code>true</code> if the <param name="coordinate"/> is valid.
        /// e.g. latitude in range [-90,90] and longitude in range [-180,180].
        /// Otherwise, <code>false</code> is returned.
        /// </summary>
        public static bool IsValid(Coordinate coordinate)
        {
            if (coordinate.Latitude < -90 || coordinate.Latitude > 90) return false;
            if (coordinate.Longitude < -180 || coordinate.Longitude > 180) return false;

            return true;
        }

        /// <summary>
        /// The function checks if a <param name="distance"/> exceeds the maximum travel distance between <param name="previousDate"/> and now.
        /// The maximum travel distance is determined by a velocity of 55 m/s.
        /// </summary>
        public static bool IsNotReachableInPeriod(DateTime previousDate, double distance)
        {
            var now = DateTime.Now;
            var timeSpan = now - previousDate;
            var timeInSeconds = timeSpan.TotalSeconds;
            // For example, 10 seconds allows 550 m. If previousDate is in the future, the limit is
            // negative and any positive distance counts as unreachable.
            var maxDistanceInMeters = timeInSeconds * 55; //in m/s

            if (distance > maxDistanceInMeters)
            {
                return true;
            }
            return false;
        }
    }
}
