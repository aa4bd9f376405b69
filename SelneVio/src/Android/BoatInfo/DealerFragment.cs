/*
 * Lets the user edit the preferred dealer email kept in the shared user settings and save it from
 * an options menu item. Each text change revalidates the input, and saving writes the text and
 * disables the item. A link opens the dealer web view activity.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace SelneVio.Android.BoatInfo
{
	public class DealerFragment : Fragment
	{
		private EditText _dealerEmail;
		private TextView _findDealerLink;
		private IMenu _optionsMenu;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Needed for OnCreateOptionsMenu to be called, and that is where the save item comes
			// from.
			HasOptionsMenu = true;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.boat_overview_save, menu);
			// Kept so validation can toggle the save item. Until the menu exists,
			// SetSaveBtnEnabled does nothing.
			_optionsMenu = menu;

			base.OnCreateOptionsMenu(menu, inflater);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_dealer, container, false);
			(Activity as MainActivity).UpdateToolBarTitle(Resource.Id.itemDealer);

			_dealerEmail = view.FindViewById<EditText>(Resource.Id.input_dealer_email);
			if (Shared.Settings.UserSettings.PreferedDealerEmail != null)
			{
				// Set before the listener is attached, so filling in the stored email does not
				// trigger validation.
				_dealerEmail.Text = Shared.Settings.UserSettings.PreferedDealerEmail;
			}

			_dealerEmail.AfterTextChanged += _dealerEmail_AfterTextChanged;

            _findDealerLink = view.FindViewById<TextView>(Resource.Id.link_findyourdealer);
            _findDealerLink.Click += OpenFindDealer;

            return view;
		}

		private void _dealerEmail_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			ValidateUserInput();
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		public override void OnPause()
		{
			base.OnPause();
		}

	    public override bool OnOptionsItemSelected(IMenuItem item)
	    {
	        var id = item.ItemId;
	        if (id == Resource.Id.menu_boat_settings_save)
	        {
	            // Disabled right after saving; the next edit enables it again if the text differs
	            // from the new stored value.
	            item.SetEnabled(false);
	            Shared.Settings.UserSettings.PreferedDealerEmail = _dealerEmail.Text;
	            return true;
	        }

	        return base.OnOptionsItemSelected(item);
	    }

        private void OpenFindDealer(object sender, EventArgs eventArgs)
        {
            Intent intent = new Intent(Activity, typeof(DealerWebViewActivity));
            intent.PutExtra("MyData", "Data from Activity1");
            StartActivity(intent);
        }

        private void ValidateUserInput()
		{
			if (_dealerEmail.Text.Length > 0) 
            {
				// Save is enabled for non-empty text that differs from the stored email, or when
				// none is stored. For example, with "a@b" stored, the text "a@b" gives false and
				// "a@c" gives true; with nothing stored, any non-empty text gives true.
				SetSaveBtnEnabled((Shared.Settings.UserSettings.PreferedDealerEmail != null && _dealerEmail.Text != Shared.Settings.UserSettings.PreferedDealerEmail) ||
				                  (Shared.Settings.UserSettings.PreferedDealerEmail == null));
			}
			else
			{
				SetSaveBtnEnabled(false);
			}
		}

		private void SetSaveBtnEnabled(bool state)
		{
			_optionsMenu?.FindItem(Resource.Id.menu_boat_settings_save).SetEnabled(state);
		}
	}
}
