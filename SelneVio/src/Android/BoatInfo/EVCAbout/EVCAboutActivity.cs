/*
 * Shows EVC parameter lists in a tabbed pager. The activity sets up its toolbar with an up button,
 * reads the number of drivelines and passes it to TabsAdapter. The adapter builds Vessel and Port
 * tabs, adding Starboard only for two drivelines, each tab a ParamterListFragment for one
 * parameter index. Up and back both finish the activity, and NoHistory keeps it off the back stack
 * once the user leaves it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using SelneVio.Shared;
using SelneVio.Shared.Helpers;

namespace SelneVio.Android.BoatInfo.EVCAbout
{
    [Activity
        (Theme = "@style/AppTheme.NoActionBar",
        Label = "EVCAboutActivity",
        WindowSoftInputMode = SoftInput.StateUnchanged,
        NoHistory = true)]
    public class EVCAboutActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_evcabout);

            var toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // The toolbar's own title is hidden, and the title is shown in the txtviewtitle text
            // view instead.
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            var txtTitle = FindViewById<TextView>(Resource.Id.txtviewtitle);
            txtTitle.Text = GetString(Resource.String.evc_about);

            Driveline.NumberOfDriveLines drivelines = Driveline.GetNumberOfDriveLines();
            var adapter = new TabsAdapter(SupportFragmentManager, drivelines);
            var mViewPager = (ViewPager)FindViewById(Resource.Id.evc_about_viewpager);
            mViewPager.Adapter = adapter;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;

            switch (id)
            {
                // Up finishes the activity and then still passes the item to the base class.
                case global::Android.Resource.Id.Home:
                    {
                        Finish();
                        break;
                    }
                default:
                    return base.OnOptionsItemSelected(item);
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            Finish();
        }
    }


    internal class TabsAdapter : FragmentPagerAdapter
    {
        private System.Collections.Generic.List<ParamterListFragment> _fragments;
		/// <summary>
		/// There are always three titles, but possibly only two fragments. Titles are looked up by
		/// the same position, so the Starboard title appears only when its tab exists.
		/// </summary>
		private System.Collections.Generic.List<string> _titles;

		public TabsAdapter(global::Android.Support.V4.App.FragmentManager fm, Driveline.NumberOfDriveLines drivelines) : base(fm) 
        {
			// Any value other than Two gives the two-tab layout.
			if (drivelines == Driveline.NumberOfDriveLines.Two)
			{
				_fragments = new System.Collections.Generic.List<ParamterListFragment>() {
					ParamterListFragment.newInstance(ParameterDatabaseHelper.ParameterIndex.Vessel),
					ParamterListFragment.newInstance(ParameterDatabaseHelper.ParameterIndex.Port),
					ParamterListFragment.newInstance(ParameterDatabaseHelper.ParameterIndex.Starboard)
				};
			}
			else 
			{
				_fragments = new System.Collections.Generic.List<ParamterListFragment>() {
					ParamterListFragment.newInstance(ParameterDatabaseHelper.ParameterIndex.Vessel),
					ParamterListFragment.newInstance(ParameterDatabaseHelper.ParameterIndex.Port)
				};
			}

			_titles = new System.Collections.Generic.List<string>() {
				ParameterDatabaseHelper.ParameterIndex.Vessel.ToString(),
				ParameterDatabaseHelper.ParameterIndex.Port.ToString(),
				ParameterDatabaseHelper.ParameterIndex.Starboard.ToString()
			};
		}

        public override int Count 
        {
            get { return _fragments.Count; }
        }

        public override global::Android.Support.V4.App.Fragment GetItem(int position)
        {
            return _fragments[position];
        }
		/// <summary>
		/// Wraps the title in a Java string because the pager title API takes a Java char sequence.
		/// The titles are the ParameterIndex enum names.
		/// </summary>
		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
		{
			return new Java.Lang.String(_titles[position]);
        }
	}
}
