/*
 * Holds one trip-computer row's display state, namely its gauge type, formatted value and unit
 * text; TripListAdapter changes these in place by position.
 */
using SelneVio.Shared;
using Android.Content;
using Android.Views;
using Android.Widget;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Android.GaugeListTrip
{
    public class TripItem
    {
        #region Fields

        private string _value;
        private string _unit;
        private TripComputerContentType _contentType;

        #endregion

        #region Public Properties

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public TripComputerContentType ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        #endregion

        #region Constructors

        public TripItem(TripComputerContentType type)
        {
            // "-" is shown until the first value arrives.
            _value = "-";
            _contentType = type;
            // The unit is set from the type only here; setting ContentType later does not update
            // Unit, so the presenter sets it separately.
            _unit = UnitsRepresentation.GetTripComputerUnitFor(_contentType);
        }

        #endregion
    }
}
