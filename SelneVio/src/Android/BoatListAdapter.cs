/*
 * Feeds the vessel list from Boat objects wrapped in BoatInfo and keeps two separate kinds of
 * selection. The SelectedBoat flag marks the one active boat and is labelled in its row. The
 * selectedBoats list holds the rows picked for multi-select and drives their highlight. The
 * fragment changes either through the public methods and then calls NotifyDataSetChanged, after
 * which GetView redraws each row from this state. DeleteBoats also removes the picked boats from
 * UserSettings and deletes their stored images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using Object = Java.Lang.Object;

namespace SelneVio.Android
{
    public class BoatListAdapter : BaseAdapter
    {
        private Activity context;
        public List<BoatInfo> boats;
        /// <summary>
        /// Holds BoatInfo instances compared by reference, so after UpdateBoatList builds fresh
        /// wrappers, earlier picks no longer match any row.
        /// </summary>
        private List<BoatInfo> selectedBoats;

        public BoatListAdapter(Activity context, List<Boat> allBoats)
        {
            this.context = context;
            selectedBoats = new List<BoatInfo>();
            UpdateBoatList(allBoats);
        }

        public void UpdateBoatList(List<Boat> newBoats)
        {
            boats = new List<BoatInfo>();
            foreach (var b in newBoats)
            {
                boats.Add(new BoatInfo(b));
            }
        }

        public override int Count => boats.Count;

        public override Object GetItem(int position)
        {
            return position;
        }

        public Boat GetBoat(int position)
        {
            return boats[position].Boat;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var currentItem = boats[position];
            var view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.list_item_boat, parent, false)) as RelativeLayout;

            var boatName = view.FindViewById(Resource.Id.boatName) as TextView;
            var boatNotificationLED = view.FindViewById(Resource.Id.BoatNotification) as TextView;

            boatName.SetText(currentItem.Boat.Name, TextView.BufferType.Normal);

            // Marking happens while drawing: the row whose ID matches the active boat clears every
            // other flag and sets its own, so the label follows UserSettings.
            if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.ID == currentItem.Boat.ID)
            {
                SetSelectedBoat(position);
            }

            string s = "";

            if (currentItem.SelectedBoat)
            {
                s = context.GetString(Resource.String.menu_active);
            }

            boatNotificationLED.SetText(s, TextView.BufferType.Normal);

            if (selectedBoats.Contains(currentItem))
            {
                // Both branches set the background because recycled rows keep whatever background
                // their previous item had.
                view.SetBackgroundResource(Resource.Drawable.list_selector);
            }
            else
            {
                view.SetBackgroundColor(Color.White);
            }

            return view;
        }

        public void Clear()
        {
            boats = new List<BoatInfo>();
            selectedBoats = new List<BoatInfo>();
        }

        public void ClearSelection()
        {
            selectedBoats = new List<BoatInfo>();
        }

        public void Add(Boat boat)
        {
            boats.Add(new BoatInfo(boat));
        }

        public void SetSelectedBoat(int position)
        {
            UnSelectAllBoats();
            // Only one wrapper carries SelectedBoat at a time because all flags are cleared first.
            boats[position].SelectedBoat = true;
        }

        public void UnSelectAllBoats()
        {
            foreach (var b in boats)
            {
                b.SelectedBoat = false;
            }
        }

        public void ToggleSelected(int position)
        {
            if (selectedBoats.Contains(boats[position]))
            {
                selectedBoats.Remove(boats[position]);
            }
            else
            {
                selectedBoats.Add(boats[position]);
            }
        }

        public void SetSelected(int position)
        {
            if (!selectedBoats.Contains(boats[position]))
            {
                selectedBoats.Add(boats[position]);
            }
        }

        public void SetAllSelected()
        {
            foreach (var b in boats)
            {
                // IndexOf finds each wrapper's own position, since every BoatInfo in the list is a
                // separate instance. SetSelected skips rows already picked, so no duplicates
                // arise.
                var index = boats.IndexOf(b);
                SetSelected(index);
            }
        }

        public void DeleteBoats()
        {
            foreach (var selected in selectedBoats)
            {
                boats.Remove(selected);
                // The connection is no longer wanted when the deleted boat shares the active
                // boat's port dongle, or a non-null starboard dongle.
                if (UserSettings.ActiveBoat != null &&
                    (selected.Boat.DongleGUIDPort == UserSettings.ActiveBoat.DongleGUIDPort ||
                    (selected.Boat.DongleGUIDStarboard != null && selected.Boat.DongleGUIDStarboard == UserSettings.ActiveBoat.DongleGUIDStarboard)))
                {
                    Singleton<BLECommunication>.Instance.ConnectionWanted = false;
                }

                // Removes the boat from UserSettings and deletes its image file, which is named by
                // the boat ID.
                UserSettings.RemoveBoat(selected.Boat);
                ImageHandler.DeleteBoatImage(selected.Boat);
            }
        }

        public int GetSelectedCount()
        {
            return selectedBoats.Count;
        }

        public class BoatInfo
        {
            public Boat Boat;
            public bool SelectedBoat;

            public BoatInfo(Boat boat)
            {
                Boat = boat;
                SelectedBoat = false;
            }
        }

    }
}
