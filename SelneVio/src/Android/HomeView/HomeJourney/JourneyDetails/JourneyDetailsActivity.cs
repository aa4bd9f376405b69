/*
 * Shows one journey's details and lets the user rename or share it. The serialized journey from
 * the launching Intent is handed to a JourneyDetailsPresenter, which fills the name, date,
 * distance and time fields through the IView setters, and to a GoogleMapFragment placed in the
 * layout. A save menu item is enabled only while the edited name differs, ignoring surrounding
 * whitespace, from the last saved one. Sharing is a handshake over static events:
 * GoogleMapFragment.ReadyForSnapShot enables the share item, pressing it raises SnapShotRequest,
 * and a bitmap arriving through SnapShotCreated is joined with a drawing of the info panel,
 * written to the cache and offered to a share chooser.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text;
using SelneVio.Android.MapView;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace SelneVio.Android.HomeView.HomeJourney.JourneyDetails
{
    [Activity(Theme = "@style/AppTheme.NoActionBar")]
    public class JourneyDetailsActivity : AppCompatActivity, IView
    {
        private Toolbar _toolbar;
        private TextView _toolbarTitle;
        private EditText _journeyName;

        /// <summary>
        /// Raw string from the Intent extra, used by both the presenter (through
        /// GetSerializedJourney) and the map fragment; it is null if the extra was not supplied.
        /// </summary>
        private string _journeySerialized;
        /// <summary>
        /// Source of the save item's enabled state; OnPrepareOptionsMenu reads it after each
        /// InvalidateOptionsMenu.
        /// </summary>
        private bool _saveButtonShouldBeEnabled;
        /// <summary>
        /// Set by the first save; OnBackPressed reports Result.Ok only when it is true.
        /// </summary>
        private bool _nameHasBeenSaved;
        /// <summary>
        /// Baseline the edit field is compared with; SetName sets it when the presenter fills in
        /// the journey, and each save sets it again.
        /// </summary>
        private string _savedJourneyName = string.Empty;

        /// <summary>
        /// Captured in OnPrepareOptionsMenu so the snapshot-ready handler can enable it later; it
        /// is null until the menu has been prepared.
        /// </summary>
        private IMenuItem _shareButton;

        private IPresenter _presenter;

        /// <summary>
        /// Static, so every subscriber hears it no matter which activity instance raises it; it is
        /// raised with null sender and args.
        /// </summary>
        public static event EventHandler SnapShotRequest;

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.journey_details_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_journey_details);
            
            _journeySerialized = Intent.GetStringExtra(JourneyHomeFragment.JourneyDetailsKey);

            _toolbar = FindViewById<Toolbar>(Resource.Id.journey_details_toolbar);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            _toolbarTitle = FindViewById<TextView>(Resource.Id.journey_details_title);
            _toolbarTitle.Text = GetString(Resource.String.journey_details_title);

            _journeyName = FindViewById<EditText>(Resource.Id.ed_journey_detail_name);
            // Subscribed before the presenter fills the field, so SetName's text change also runs
            // this handler; because SetName updates the baseline first, loading a name leaves save
            // disabled.
            _journeyName.TextChanged += _journeyName_TextChanged;

            SetupJourneyViews();
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false); //remove title from toolbar
            SupportActionBar.SetDisplayHomeAsUpEnabled(true); //create back arrow button
            SupportActionBar.SetHomeButtonEnabled(true); //create back arrow button

            // The presenter reads nothing yet; it populates the views only when OnResume starts it
            // through StartPresenter.
            _presenter = new JourneyDetailsPresenter(this);
            SetMapFragment();
        }


        /// <summary>
        /// Sees every touch before the views do: a press landing outside the rectangle of a focused
        /// EditText clears its focus and hides the keyboard, and the event is still dispatched
        /// normally afterwards.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                View v = CurrentFocus;
                if (v is EditText)
                {
                    Rect outRect = new Rect();
                    v.GetGlobalVisibleRect(outRect);

                    // The raw coordinates are cast to int, so fractional pixels are truncated
                    // before the containment test.
                    if (!outRect.Contains((int)ev.RawX, (int)ev.RawY))
                    {
                        HideKeyboard(v);
                    }
                }
            }

            return base.DispatchTouchEvent(ev);
        }

        private void HideKeyboard(View view)
        {
            view.ClearFocus();
            InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
            imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Changes the flag, and rebuilds the menu, only when the "differs from saved" state flips,
        /// not on every keystroke. Example: with "Trip" saved, typing "Trip " trims to equal and
        /// keeps save off, while "Trips" turns it on.
        /// </summary>
        private void _journeyName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_savedJourneyName.Trim().Equals(_journeyName.Text.Trim()))
            {
                if (_saveButtonShouldBeEnabled)
                    return;
                _saveButtonShouldBeEnabled = true;
                InvalidateOptionsMenu();
                return;
            }
            if (!_saveButtonShouldBeEnabled)
                return;
            _saveButtonShouldBeEnabled = false;
            InvalidateOptionsMenu();
        }

        private void SetMapFragment()
        {
            // The map gets the same serialized journey, in its JourneyDetails mode.
            var googleMapFragment = GoogleMapFragment.NewInstance(GoogleMapFragment.MapMode.JourneyDetails, _journeySerialized);
            var transaction = SupportFragmentManager.BeginTransaction();
            // Replace leaves this fragment as the only one in the container, even if one was
            // already there.
            transaction.Replace(Resource.Id.info_details_map_fragment_container, googleMapFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Runs after each InvalidateOptionsMenu: the save item follows the flag, and the share
        /// item is captured again.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var saveButton = menu.FindItem(Resource.Id.save_journey_detail);
            _shareButton = menu.FindItem(Resource.Id.share_journey_detail);
            SetSaveButtonEnabled(saveButton);
            // Share is switched off on every preparation; only GoogleMapFragment_ReadyForSnapShot
            // turns it on, so after a menu invalidation it stays off until that event fires again.
            _shareButton.SetEnabled(false);
            return base.OnPrepareOptionsMenu(menu);
        }

        private void SetSaveButtonEnabled(IMenuItem item)
        {
            item.SetEnabled(_saveButtonShouldBeEnabled);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.share_journey_detail:
                    // The snapshot itself comes back asynchronously through
                    // GoogleMapFragment.SnapShotCreated into GoogleMapFragment_SnapShotReady.
                    SnapShotRequest?.Invoke(null, null);
                    break;
                // The up arrow goes through OnBackPressed so that it returns the same result as
                // the back button.
                case global::Android.Resource.Id.Home://should finish the opened activity and return to previous
                    OnBackPressed();
                    break;
                case Resource.Id.save_journey_detail:
                    //Save new edited name
                    var editedNameFromEditText = _journeyName.Text;
                    // The presenter is told first, then the baseline moves to the new text, so
                    // later TextChanged comparisons are against the saved name.
                    _presenter.UpdateJourneyName(editedNameFromEditText);
                    _savedJourneyName = editedNameFromEditText;
                    _saveButtonShouldBeEnabled = false;
                    InvalidateOptionsMenu();
                    HideKeyboard(_journeyName);
                    _nameHasBeenSaved = true;
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Draws the infoDetails panel at its current size, stacks it under the map bitmap, writes
        /// the result as a PNG in the cache directory and shares it through a FileProvider content
        /// URI. A failed write shows an error toast; a null combined bitmap shows the same toast
        /// and nothing is shared.
        /// </summary>
        private void CreateSharableBitmap(Bitmap map)
        {
            LinearLayout namesAndDate = FindViewById<LinearLayout>(Resource.Id.infoDetails);
            var bitmapFromNamesAndDate = LoadBitmapFromView(namesAndDate, namesAndDate.Width, namesAndDate.Height);
            var combinedBitMap = CombineBitMaps(map, bitmapFromNamesAndDate);

            if (combinedBitMap != null)
            {
                //Saving to disk as in memory is not granted by system
                var mypath = $"{CacheDir}{Java.IO.File.Separator}journey.png";
                FileStream fileOutputStream = null;
                try
                {
                    using (fileOutputStream = new FileStream(mypath, FileMode.Create))
                    {
                        // PNG is lossless, so Android ignores the quality argument for this
                        // format.
                        combinedBitMap.Compress(Bitmap.CompressFormat.Png, 10, fileOutputStream);
                    }
                }
                catch (System.Exception)
                {
                    Toast.MakeText(this, $"Error sharing the journey..", ToastLength.Long).Show();
                }
                finally
                {
                    fileOutputStream?.Close();
                }

                try
                {
                    // The URI is built by the FileProvider registered under this authority; any
                    // exception here, from building the URI or from starting the chooser, shows
                    // the same "no app" toast.
                    global::Android.Net.Uri contentUri = FileProvider.GetUriForFile(this, "com.example.dashboard.android.fileprovider", new Java.IO.File(mypath));
                    Intent sendIntent = new Intent();
                    sendIntent.SetAction(Intent.ActionSend);
                    sendIntent.SetType("image/png");
                    sendIntent.PutExtra(Intent.ExtraStream, contentUri);
                    // Lets the app picked in the chooser read the content URI without storage
                    // permission.
                    sendIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    StartActivity(Intent.CreateChooser(sendIntent, "Share journey using:"));
                }
                catch (Exception)
                {
                    Toast.MakeText(this, $"Could not find any app to share the journey with..", ToastLength.Long).Show();
                }
            }
            else
            {
                Toast.MakeText(this, $"Error sharing the journey..", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Lays the view out at the origin with the given size, then draws it into a new ARGB_8888
        /// bitmap. Width and height must be positive, because CreateBitmap rejects zero, so the
        /// view must already have been measured.
        /// </summary>
        public static Bitmap LoadBitmapFromView(View view, int width, int height)
        {
            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            view.Layout(0, 0, width, height);
            view.Draw(canvas);
            return bitmap;
        }

        /// <summary>
        /// The output is as wide as the map and as tall as both images together. Example: a
        /// 1080x800 map and a 1080x300 panel give 1080x1100, with the panel starting at y = 800; a
        /// wider panel is cropped, and a narrower one leaves the right side unpainted.
        /// </summary>
        public static Bitmap CombineBitMaps(Bitmap map, Bitmap journeyDetails)
        {
            var combinedBitmap = Bitmap.CreateBitmap(map.Width, map.Height + journeyDetails.Height, map.GetConfig());
            var canvas = new Canvas(combinedBitmap);
            // The identity matrix draws the map unscaled at (0, 0).
            canvas.DrawBitmap(map, new Matrix(), null);
            canvas.DrawBitmap(journeyDetails, 0f, map.Height, null);
            return combinedBitmap;
        }
        private void GoogleMapFragment_ReadyForSnapShot(object sender, System.EventArgs e)
        {
            _shareButton.SetEnabled(true);
        }
        /// <summary>
        /// A null snapshot ends the share with a toast; otherwise the bitmap goes on to be combined
        /// and shared.
        /// </summary>
        private void GoogleMapFragment_SnapShotReady(object sender, Bitmap e)
        {
            if (e == null)
            {
                Toast.MakeText(this, $"Could not create bitmap..", ToastLength.Long).Show();
                return;
            }
            CreateSharableBitmap(e);
        }

        /// <summary>
        /// Finishes without calling base. The extra always carries the current baseline name, but
        /// the result is Ok only if a save happened during this visit.
        /// </summary>
        public override void OnBackPressed()
        {
            Intent returnIntent = new Intent();
            returnIntent.PutExtra(JourneyHomeFragment.SavedJourneyNameKey, _savedJourneyName);
            SetResult(_nameHasBeenSaved ? Result.Ok : Result.Canceled, returnIntent);
            Finish();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The presenter is started on each resume, and the static map events are subscribed
            // here and removed in OnPause, so handlers are not stacked and a paused activity
            // receives none.
            StartPresenter(true);
            GoogleMapFragment.ReadyForSnapShot += GoogleMapFragment_ReadyForSnapShot;
            GoogleMapFragment.SnapShotCreated += GoogleMapFragment_SnapShotReady;
        }

        protected override void OnPause()
        {
            base.OnPause();
            StartPresenter(false);
            GoogleMapFragment.ReadyForSnapShot -= GoogleMapFragment_ReadyForSnapShot;
            GoogleMapFragment.SnapShotCreated -= GoogleMapFragment_SnapShotReady;
        }

        /// <summary>
        /// Starts or stops the presenter, then forwards the same call to each child fragment that
        /// implements IChildFragment.
        /// </summary>
        private void StartPresenter(bool start)
        {
            //Views
            if (start)
            {
                _presenter?.OnStart();
            }
            else
            {
                _presenter?.OnStop();
            }

            //Child fragments
            foreach (var childFragment in SupportFragmentManager.Fragments.OfType<IChildFragment>())
            {
                if (!childFragment.IsAddedToActivity())
                {
                    // The method returns here instead of skipping to the next child, so any
                    // children after the first unattached one are not notified either.
                    return;
                }
                if (start)
                {
                    childFragment.OnResumeFromParent();
                }
                else
                {
                    childFragment.OnPauseFromParent();
                }
            }
        }

        #region Layout

        /// <summary>
        /// Looked up with the same id as _journeyName, so both refer to one EditText.
        /// </summary>
        private EditText Name { get; set; }

        private TextView Date { get; set; }

        private TextView Distance { get; set; }

        private TextView StartTime { get; set; }

        private TextView EndTime { get; set; }

        private TextView TotalTime { get; set; }

        /// <summary>
        /// Called in OnCreate before the presenter exists, so the IView setters always have their
        /// views.
        /// </summary>
        private void SetupJourneyViews()
        {
            Name = FindViewById<EditText>(Resource.Id.ed_journey_detail_name);
            Date = FindViewById<TextView>(Resource.Id.journey_info_detail_date);
            Distance = FindViewById<TextView>(Resource.Id.journey_info_detail_distance);
            StartTime = FindViewById<TextView>(Resource.Id.journey_info_detail_start_time);
            EndTime = FindViewById<TextView>(Resource.Id.journey_info_detail_end_time);
            TotalTime = FindViewById<TextView>(Resource.Id.journey_info_detail_total_time);
        }
        #endregion

        #region IView

        public string GetSerializedJourney()
        {
            return _journeySerialized;
        }

        /// <summary>
        /// The baseline is set before the text so that the TextChanged handler finds them equal and
        /// keeps save disabled.
        /// </summary>
        public void SetName(string name)
        {
            _savedJourneyName = name;
            Name.Text = name;
        }

        public void SetDate(string date)
        {
            Date.Text = date;
        }

        public void SetDistance(string distance)
        {
            Distance.Text = distance;
        }

        public void SetStartTime(string time)
        {
            StartTime.Text = time;
        }
        public void SetEndTime(string time)
        {
            // "-" is what the presenter sends when the journey has no end time; that journey's
            // name cannot be edited.
            if (time.Equals("-"))
            {
                Name.Enabled = false;
            }
            EndTime.Text = time;
        }

        public void SetTotalTime(string time)
        {
            TotalTime.Text = time;
        }
        #endregion
    }
}
