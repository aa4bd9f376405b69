/*
 * Converts a north-south or east-west distance in kilometres to degrees on a sphere of radius 6371
 * km; longitude uses that radius times cos(latitude), so 1 km is about 0.009° of latitude but
 * about 0.018° of longitude at 60°, growing without bound near the poles.
 */
using System;

namespace SelneVio.Shared
{
    public class MapHelper
    {
        public MapHelper()
        {

        }

        public static double KilometresToLatitudeDegrees(double kms)
        {
            double earthRadius = 6371; //in kms
            double radiansToDegrees = (180 / Math.PI);
            return (kms / earthRadius) * radiansToDegrees;
        }

        public static double KilometresToLongitudeDegrees(double kms, double atLatitude)
        {
            double earthRadius = 6371; //in kms
            double degreesToRadians = (Math.PI / 180);
            double radiansToDegrees = (180 / Math.PI);
            // derive the earth's radius at that point in latitude:
            double radiusAtLatitude = earthRadius * Math.Cos(atLatitude * degreesToRadians);
            return (kms / radiusAtLatitude) * radiansToDegrees;
        }
    }
}
