/*
 * Shows the user's boats in a list, where a tap makes a boat active and a long press starts
 * picking boats for deletion in a contextual action bar. The fragment owns a BoatListAdapter,
 * reloads it from UserSettings on every resume, and is the IActionModeFragment that
 * ActionModeCallback calls back into. Two fields decide what a tap means: _selectionModeEnabled,
 * set by a long press and cleared in DisableActionMode, and mActionMode, set when the action bar
 * starts and nulled when it is destroyed. While resumed, the fragment also listens for BLE
 * connection errors on the shared BLECommunication instance.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Support.V7.View;
using Android.Support.V7.Widget;
using System.Collections.Generic;
using System.IO;
using Android.Net;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Graphics.Drawable;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using File = Java.IO.File;
using ActionMode = Android.Support.V7.View.ActionMode;

namespace SelneVio.Android
{
    public class MyVesselsFragment : Fragment, IActionModeFragment
    {
        private ListView listView;
        public BoatListAdapter mAdapter;
        private FloatingActionButton fab_add_vessel;
        public ActionMode mActionMode;
        public bool _selectionModeEnabled;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            var view = inflater.Inflate(Resource.Layout.activity_my_vessels, container, false);
            ((MainActivity) Activity).UpdateToolBarTitle(Resource.Id.itemMyVessels);

            _selectionModeEnabled = false;

            listView = view.FindViewById<ListView>(Resource.Id.vessel_list);

            // Starts empty; OnResume fills it from UserSettings.AllBoats, which also picks up
            // boats added on another screen.
            mAdapter = new BoatListAdapter(Activity, new List<Boat>());
            listView.Adapter = mAdapter;

            listView.ItemClick += (sender, args) => OnBoatSelection(sender, args);
            listView.ItemLongClick += (sender, args) => OnBoatLongClick(sender, args);

            fab_add_vessel = view.FindViewById<FloatingActionButton>(Resource.Id.fab_add_vessel);
            fab_add_vessel.Click += (sender, args) => OnAddVesselClick(sender, args);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribed here and removed in OnPause, so a paused fragment gets no callbacks and
            // repeated resumes do not stack handlers.
            Singleton<BLECommunication>.Instance.ConnectionError += ConnectionErrorCallback;

            mAdapter.UpdateBoatList(UserSettings.AllBoats);
            mAdapter.NotifyDataSetChanged();
        }

        public override void OnPause()
        {
            base.OnPause();
            Singleton<BLECommunication>.Instance.ConnectionError -= ConnectionErrorCallback;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Reacts only when the active boat's port dongle has no entry yet in the bonding memory.
        /// It then records that dongle as not bonded and asks for the connection again.
        /// </summary>
        private void ConnectionErrorCallback(object sender, EventArgs e)
        {
            if (UserSettings.ActiveBoat != null && 
                !DongleBondingMemory.DongleHasBeenAddedToDongleStatusDictionary(UserSettings.ActiveBoat.DongleGUIDPort))
            {
                DongleBondingMemory.UpdateDongleBondedStatus(UserSettings.ActiveBoat.DongleGUIDPort, false);
                Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            }
        }

        private void OnBoatSelection(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            var position = e.Position;

            // In selection mode a tap toggles the row in the multi-select and updates the count in
            // the action bar title, e.g. "2 selected".
            if (_selectionModeEnabled)
            {
                mAdapter.ToggleSelected(position);

                if (mActionMode != null)
                {
                    mActionMode.Title = mAdapter.GetSelectedCount() + " selected";
                }
            }
            else
            {
                // Otherwise the tap marks the row active, stores the boat as
                // UserSettings.ActiveBoat and asks BLECommunication to connect.
                mAdapter.SetSelectedBoat(position);
                UserSettings.ActiveBoat = mAdapter.GetBoat(e.Position);
                var hasSelectedBoatBeenBondedBefore = UserSettings.ActiveBoat.HasBeenBonded;
                Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            }

            mAdapter.NotifyDataSetChanged();
        }

        private void OnBoatLongClick(object sender, AdapterView.ItemLongClickEventArgs args)
        {
            _selectionModeEnabled = true;
            mAdapter.ToggleSelected(args.Position);
            mAdapter.NotifyDataSetChanged();

            var selection = mAdapter.GetSelectedCount() > 0;
            // The action mode starts on the first pick and is finished once a long press leaves
            // nothing picked. This callback is created without the merge option.
            if (selection && mActionMode == null)
            {
                var hostingActivity = (AppCompatActivity)Activity;
                mActionMode = hostingActivity.StartSupportActionMode(new ActionModeCallback(this));
            }
            else if (!selection && mActionMode != null)
            {
                mActionMode.Finish();
            }

            if (mActionMode != null)
            {
                mActionMode.Title = mAdapter.GetSelectedCount() + " selected";
            }
        }

        private void OnAddVesselClick(object sender, EventArgs args)
        {
            ((MainActivity)Activity).NavigateToView(Resource.Id.itemAddVessel, MainActivity.AddVesselRequest);
        }

        public void DeleteSelection()
        {
            // Deletes through the adapter before redrawing; the callback then finishes the action
            // mode.
            mAdapter.DeleteBoats();
            mAdapter.NotifyDataSetChanged();
        }

        public void SelectAll()
        {
            mAdapter.SetAllSelected();
            mAdapter.NotifyDataSetChanged();

            if (mActionMode != null)
            {
                mActionMode.Title = mAdapter.GetSelectedCount() + " selected";
            }
        }

        public void DeselectAll()
        {
            mAdapter.ClearSelection();
            mAdapter.NotifyDataSetChanged();

            if (mActionMode != null)
            {
                mActionMode.Title = mAdapter.GetSelectedCount() + " selected";
            }
        }

        /// <summary>
        /// Called when the action mode is destroyed, including after delete. Nulling mActionMode
        /// lets the next long press start a new one, and clearing the flag returns taps to choosing
        /// the active boat.
        /// </summary>
        public void DisableActionMode()
        {
            mAdapter.ClearSelection();
            mAdapter.NotifyDataSetChanged();
            _selectionModeEnabled = false;
            mActionMode = null;
        }

        public void MergeSelection()
        {
            throw new NotSupportedException();
        }
    }
}
