/*
 * Pairs a journey's ID with its raw coordinates so DrawInitialSnailTrail can collect them before
 * thinning them into a trail on a background task.
 */
using System.Collections.Generic;

using SelneVio.Shared;

namespace SelneVio.Android.MapView
{
    internal class JourneyLocation
    {
        private readonly int _id;
        private readonly List<Coordinate> _locations;

        public int Id => _id;
        public List<Coordinate> Locations => _locations;

        public JourneyLocation(int id, List<Coordinate> locations)
        {
            _id = id;
            _locations = locations;
        }
    }
}
