/*
 * Shows the active boat's name in the top-right text and as the hint of the name field, shows its
 * port dongle GUID, and lists two fixed entries.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using SelneVio.Shared.Settings;

namespace SelneVio.Android
{
    [Activity(Label = "VesselDetailsActivity", Theme = "@style/AppTheme.NoActionBar", WindowSoftInputMode = SoftInput.StateUnchanged)]
    public class VesselDetailsActivity : BaseActivity
    {
        /// <summary>
        /// Fixed labels for the list; no values are attached to them.
        /// </summary>
        List<String> allDevices = new List<string>() { "Engine type", "Engine Hours" };

        ListView listView;
        EditText boatName;
        TextView dongleId;

        ArrayAdapter adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_vessel_details);

            TextView topRightText = FindViewById<TextView>(Resource.Id._textViewTopRightCorner);
            boatName = FindViewById<EditText>(Resource.Id._boatNameSettings);
            dongleId = FindViewById<TextView>(Resource.Id._dongleID);

            // Without an active boat, these views keep their layout defaults.
            if(UserSettings.ActiveBoat != null)
            {
                topRightText.Text = UserSettings.ActiveBoat.Name;
                boatName.Hint = UserSettings.ActiveBoat.Name;
                dongleId.Text = UserSettings.ActiveBoat.DongleGUIDPort;
            }
            

            listView = FindViewById<ListView>(Resource.Id._listViewVesselDetails);

            adapter = new ArrayAdapter<string>(this, Resource.Layout.abc_list_menu_item_layout, allDevices);

            listView.Adapter = adapter;
            // Typing while the list has focus filters its entries through the adapter.
            listView.TextFilterEnabled = true;
        }
    }
}
