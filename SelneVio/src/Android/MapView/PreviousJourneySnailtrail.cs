/*
 * Holds an earlier journey's trail polyline together with the thinned points it was built from, so
 * DrawInitialSnailtrails can draw both together.
 */
using System.Collections.Generic;

using Android.Gms.Maps.Model;

namespace SelneVio.Android.MapView
{
    internal class PreviousJourneySnailtrail
    {
        public PolylineOptions PolylineOptions { get; private set; }
        public List<LatLng> LatLngs { get; private set; }

        public PreviousJourneySnailtrail(PolylineOptions polylineOptions, List<LatLng> latLngs)
        {
            PolylineOptions = polylineOptions;
            LatLngs = latLngs;
        }
    }
}
