/*
 * Backs a list view of Bluetooth devices, showing each one as a name and a short identifier.
 * Callers fill the public device list through Add and reset it with Clear. Neither method notifies
 * the view, so callers must do that themselves.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using SelneVio.Shared;
using Object = Java.Lang.Object;

namespace SelneVio.Android
{
    class BluetoothDeviceListAdapter : BaseAdapter
    {
        private Activity context;
        public List<BTDevice> btDevices;

        public BluetoothDeviceListAdapter(Activity context)
        {
            this.context = context;
            btDevices = new List<BTDevice>();
        }

        public override int Count => btDevices.Count;

        public override Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var currentItem = btDevices[position];
            // Reuses a recycled row when the list offers one and inflates a new row otherwise; the
            // cast expects the row layout's root to be a RelativeLayout.
            var view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.list_item_device, parent, false)) as RelativeLayout;

            var deviceNamefield = view.FindViewById(Resource.Id.deviceName) as TextView;
            var deviceGuidfield = view.FindViewById(Resource.Id.deviceGuid) as TextView;

            deviceNamefield.SetText(currentItem.Name, TextView.BufferType.Normal);
            // Guid.ToString() gives five hyphen-separated groups, so index 4 is the last twelve
            // hex digits: a GUID ending in -0123456789ab shows as 0123456789ab.
            deviceGuidfield.SetText(currentItem.Guid.ToString().Split('-')[4], TextView.BufferType.Normal);

            return view;
        }

        public void Clear()
        {
            // Assigns a new list rather than emptying the old one, so anyone holding the previous
            // btDevices reference still sees the old entries.
            btDevices = new List<BTDevice>();
        }

        public void Add(Guid deviceId, string device)
        {
            btDevices.Add(new BTDevice(device, deviceId));
        }

        public class BTDevice
        {
            public string Name;
            public Guid Guid;

            public BTDevice(string name, Guid guid)
            {
                Name = name;
                Guid = guid;
            }
        }
    }
}
