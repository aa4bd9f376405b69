/*
 * Lets the user pick a BLE dongle from a scanned list and returns its id to the caller. On create
 * it subscribes to the shared device collection of the BLE singleton and starts a refresh. Each
 * refresh clears the adapter and asks the singleton to repopulate the collection, and every device
 * added to it is appended to the adapter as it arrives. Tapping a row looks up the device at the
 * same position in the shared collection, so the adapter and the collection must keep the same
 * order. The subscription is removed in OnDestroy, and NoHistory finishes the activity once the
 * user leaves it.
 */
using System;
using System.Collections.Specialized;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Parameters;
using SelneVio.Shared;
using System.Linq;
using Plugin.BLE.Abstractions.Contracts;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace SelneVio.Android
{
    [Activity(Theme = "@style/AppTheme.NoActionBar",
        Label = "BluetoothDeviceListActivity",
        WindowSoftInputMode = SoftInput.StateUnchanged,
        NoHistory = true)]
    public class BluetoothDeviceListActivity : AppCompatActivity
    {
        ListView listView;
        BluetoothDeviceListAdapter mAdapter;
        SwipeRefreshLayout refresher;
        NotifyCollectionChangedEventHandler devicesChangedHandler;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_easyconnect_device_list);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.EasyConnectDevicetoolbar);
            SetSupportActionBar(toolbar);


            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            var titleTextView = FindViewById<TextView>(Resource.Id.toolbar_title_only_text_view);
            titleTextView.Text = GetString(Resource.String.ble_device_select_title);



            refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.EasyConnectDevicelistRefresher);
            refresher.SetColorSchemeResources(Resource.Color.accentColor);
            refresher.Refresh += HandleRefresh;

            listView = FindViewById<ListView>(Resource.Id.easyconnectdevicelist);
            mAdapter = new BluetoothDeviceListAdapter(this);
            listView.Adapter = mAdapter;
            listView.ItemClick += (sender, args) => OnDongleSelection(sender, args);

            Singleton<BLECommunication>.Instance.ConnectionWanted = false;

            var allEasyConnectDevices = Singleton<BLECommunication>.Instance.allEasyConnectDevices;
            // Subscribes to a shared singleton collection on each create and unsubscribes in
            // OnDestroy.
            devicesChangedHandler = (sender, e) =>
            {
                // update listview when new device is found
                if (e.NewItems == null)
                {
                    return;
                }
                foreach (IDevice device in e.NewItems)
                {
                    mAdapter.Add(device.Id, device.Name);
                    mAdapter.NotifyDataSetChanged();
                }
            };
            allEasyConnectDevices.CollectionChanged += devicesChangedHandler;
            // The spinner is switched on by hand because calling HandleRefresh directly bypasses
            // the swipe gesture that normally shows it.
            refresher.Refreshing = true;
            HandleRefresh(this, EventArgs.Empty);
        }

        private void OnDongleSelection(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // e.Position indexes the shared collection, not the adapter; ElementAt throws if the
            // collection holds fewer items than that position.
            var easyConnectDevice = Singleton<BLECommunication>.Instance.allEasyConnectDevices.ElementAt(e.Position);
            var bleDongleId = easyConnectDevice.Id.ToString();
            var intent = new Intent(this, typeof(AddVesselActivity));

            // The caller reads the selected dongle id under this key from the result intent.
            intent.PutExtra("BLE_DONGLE_ID", bleDongleId);
            SetResult(Result.Ok, intent);
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == global::Android.Resource.Id.Home)
            {
                Finish();
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            Finish();
        }

        protected override void OnDestroy()
        {
            if (devicesChangedHandler != null)
            {
                // Removing the handler drops the singleton's reference to this activity, which the
                // lambda captures through mAdapter.
                Singleton<BLECommunication>.Instance.allEasyConnectDevices.CollectionChanged -= devicesChangedHandler;
                devicesChangedHandler = null;
            }
            base.OnDestroy();
        }

        async void HandleRefresh(object sender, EventArgs e)
        {
            // Clearing first leaves only the devices reported during the new scan; the spinner
            // stops once PopulateBLEDeviceList(2) completes.
            mAdapter.Clear();
            await Singleton<BLECommunication>.Instance.PopulateBLEDeviceList(2);
            refresher.Refreshing = false;
        }
    }
}
