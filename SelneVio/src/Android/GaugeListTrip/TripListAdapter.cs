/*
 * Backs the trip list with a list of TripItem, one row per item, where the row position equals the
 * list index. The presenter's updates change items by position, and NotifyDataSetChanged is called
 * by the caller, not here.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using SelneVio.Shared;

namespace SelneVio.Android.GaugeListTrip
{
    class TripListAdapter : BaseAdapter
    {
        private readonly Activity context;
        public List<TripItem> _tripItems;


        public TripListAdapter(Activity context)
        {
            this.context = context;
            _tripItems = new List<TripItem>();
        }

        public override int Count => _tripItems.Count;

        /// <summary>
        /// Returns the position itself, not the TripItem.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }


        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _tripItems[position];
            // Reuses a recycled row when one is given; every field is overwritten below, so no old
            // content remains.
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.ListitemTripComputer, parent, false);

            var unitText = view.FindViewById(Resource.Id.textUnit) as TextView;
            var valueText = view.FindViewById(Resource.Id.textValue) as TextView;
            var icon = view.FindViewById(Resource.Id.imgIcon) as ImageView;

            unitText.SetText(item.Unit, TextView.BufferType.Normal);
            valueText.SetText(item.Value, TextView.BufferType.Normal);
            icon.SetImageResource(GetIconResId(item.ContentType));

            return view;
        }

        private int GetIconResId(TripComputerContentType type)
        {
            // Default icon for any type not matched by the switch.
            var resource = Resource.Drawable.tripcomputer_throtle;

            switch (type)
            {
                case TripComputerContentType.AverageFuelEconomy:
                    resource = Resource.Drawable.tripcomputer_averagefuel;
                    break;
                case TripComputerContentType.DistanceToEmpty:
                    resource = Resource.Drawable.tripcomputer_distanceempty;
                    break;
                case TripComputerContentType.FuelEconomy:
                    resource = Resource.Drawable.tripcomputer_fuel;
                    break;
                case TripComputerContentType.TimeToEmpty:
                    resource = Resource.Drawable.tripcomputer_timetoempty;
                    break;
                case TripComputerContentType.TripDistance:
                    resource = Resource.Drawable.tripcomputer_trip;
                    break;
                case TripComputerContentType.FuelUsed:
                    resource = Resource.Drawable.tripcomputer_fuelused;
                    break;
                case TripComputerContentType.FuelRate:
                    resource = Resource.Drawable.tripcomputer_fuelrate;
                    break;
                case TripComputerContentType.AverageFuelRate:
                    resource = Resource.Drawable.tripcomputer_averagefuelrate;
                    break;
            }

            return resource;
        }

        public void Clear()
        {
            // Replaces the list without notifying the ListView.
            _tripItems = new List<TripItem>();
        }

        public void Add(TripItem item)
        {
            _tripItems.Add(item);
        }

        public void UpdateValue(int position, string value)
        {
            // Positions index the list directly; an index outside the list throws
            // ArgumentOutOfRangeException.
            _tripItems[position].Value = value;
        }

        public void UpdateUnit(int position, string unit)
        {
            _tripItems[position].Unit = unit;
        }

        public void UpdateType(int position, TripComputerContentType type)
        {
            // The new icon appears on the next GetView; the unit is not changed here.
            _tripItems[position].ContentType = type;
        }
    }
}
