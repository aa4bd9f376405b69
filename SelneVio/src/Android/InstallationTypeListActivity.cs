/*
 * Lets the user pick an installation type from a list and returns it to the caller as an int
 * extra. The rows are the enum names of the entries in _availableInstallationTypes, with
 * TwinNonEVC left out, and a tap maps the row position back to that list. NoHistory finishes the
 * activity once the user leaves it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using static SelneVio.Shared.Boat;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace SelneVio.Android
{
    [Activity(Theme = "@style/AppTheme.NoActionBar",
        Label = "InstallationTypeListActivity",
        WindowSoftInputMode = SoftInput.StateUnchanged, NoHistory = true)]
    public class InstallationTypeListActivity : AppCompatActivity
    {
        private ListView _listView;
        /// <summary>
        /// Row positions index this list, so the skipped TwinNonEVC entry must stay last; an entry
        /// skipped earlier would shift every row after it onto the wrong type.
        /// </summary>
        private List<InstallationType> _availableInstallationTypes = new List<InstallationType>() { InstallationType.EVC, InstallationType.NonEVC, InstallationType.TwinNonEVC };
        private ArrayAdapter<string> _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_listview);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            var titleTextView = FindViewById<TextView>(Resource.Id.toolbar_title_only_text_view);
            titleTextView.Text = GetString(Resource.String.installation_type_activity_title);

            _listView = FindViewById<ListView>(Resource.Id.listview);
            var list = new List<string>();

            foreach (var installationType in _availableInstallationTypes)
            {
                if (installationType.Equals(InstallationType.TwinNonEVC)) continue;
                // ToString gives the enum member name, for example "NonEVC", which is the text
                // shown in the row.
                list.Add(installationType.ToString());
            }

            _adapter = new ArrayAdapter<string>(this, Resource.Layout.line_with_text_and_radio_button, list);

            _listView.Adapter = _adapter;

            _listView.ItemClick += ListView_ItemClick;
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // With the shown list, row 0 gives EVC and row 1 gives NonEVC.
            var installationType = _availableInstallationTypes[e.Position];
            var intent = new Intent(this, typeof(AddVesselActivity));

            // Sent as the enum's int value, so the reader must cast it back to InstallationType.
            intent.PutExtra("INSTALLATION_TYPE", (int)installationType);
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
    }
}
