/*
 * Runs the journey list screen. It inflates a layout holding a RecyclerView and a progress bar,
 * builds a JourneyHomePresenter bound to this fragment, and builds a JourneyHomeRecyclerAdapter
 * that reads its rows from that presenter. The presenter starts when the fragment resumes while
 * visible or becomes visible, and stops on pause or when hidden. Action mode commands (delete,
 * merge, select) go to the presenter, which calls back into the IView methods here. Those
 * callbacks post adapter and progress bar changes to the UI thread, so they still work when the
 * presenter calls them after an await.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using SelneVio.Android.HomeView.HomeJourney.JourneyDetails;
using ActionMode = Android.Support.V7.View.ActionMode;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Fragment = Android.Support.V4.App.Fragment;

namespace SelneVio.Android.HomeView.HomeJourney
{
    public class JourneyHomeFragment : Fragment, IActionModeFragment, IView
    {
        /// <summary>
        /// Created in OnCreateView, so the adapter notify callbacks below assume the view has
        /// already been created.
        /// </summary>
        private RecyclerView.Adapter _adapter;
        /// <summary>
        /// Non-null only while the support action mode is open; OnLongClick and DisableActionMode
        /// open and close it.
        /// </summary>
        private ActionMode actionMode;
        private ProgressBar _loadingProgressBar;
        /// <summary>
        /// Set by delete or merge so that DisableActionMode leaves the selection alone; the
        /// presenter clears it itself after its short delay. Reset on every DisableActionMode.
        /// </summary>
        private bool _actionModeOperationDone;

        private IPresenter _presenter;
        public const string JourneyDetailsKey = "journey_details_key";
        public const string SavedJourneyNameKey = "saved_journey_name_key";
        public const int JourneyDetailsRequestCode = 1000;

        /// <summary>
        /// Row index saved when the details activity opens, so OnActivityResult renames the same
        /// row.
        /// </summary>
        private int _selectedRecyclerviewRow = 0;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_homejourney, container, false);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerview);
            var layoutManager = new LinearLayoutManager(Activity);
            recyclerView.SetLayoutManager(layoutManager);

            // The presenter must exist before the adapter, because the adapter asks it for the row
            // count and row contents.
            _presenter = new JourneyHomePresenter(this);
            _adapter = new JourneyHomeRecyclerAdapter(_presenter);
            _loadingProgressBar = view.FindViewById<ProgressBar>(Resource.Id.loadingprogressbar);

            recyclerView.SetAdapter(_adapter);
            _adapter.NotifyDataSetChanged();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // UserVisibleHint is set by pager-style hosts. Resuming starts the presenter only for
            // a visible page, and the setter below covers visibility changes that come later.
            if (UserVisibleHint)
            {
                _presenter.OnStart();
            }
        }

        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;
                // The hint can be set before OnCreateView has created the presenter, which is why
                // the calls below use ?.
                if (value)
                {
                    _presenter?.OnStart();
                }
                else
                {
                    _presenter?.OnStop();
                }
            }
        }

        public enum RequestType
        {
            MergeRquest,
            DeleteAllRequest,
            ConfirmationOnly
        }

        /// <summary>
        /// The dialog is built on the UI thread. Only the positive button does anything:
        /// requestType picks the presenter action, and ConfirmationOnly just dismisses. A null
        /// title leaves the dialog untitled, and a null cancelButton leaves out the negative
        /// button, so the dialog has a single button.
        /// </summary>
        public void ShowPopUp(string title, string message, string actionButton, string cancelButton, RequestType requestType)
        {
            Activity?.RunOnUiThread(() =>
            {
                var alert = new AlertDialog.Builder(Activity);
                if (title != null)
                {
                    alert.SetTitle(title);
                }
                alert.SetMessage(message);
                alert.SetPositiveButton(actionButton, (senderAlert, args) =>
                {
                    switch (requestType)
                    {
                        case RequestType.MergeRquest:
                            _presenter.MergeSelection();
                            break;
                        case RequestType.DeleteAllRequest:
                            _presenter.DeleteAll();
                            break;
                        case RequestType.ConfirmationOnly:
                            break;
                    }
                });

                if (cancelButton != null)
                {
                    alert.SetNegativeButton(cancelButton, (senderAlert, args) =>
                    {
                    });
                }
                var dialog = alert.Create();
                dialog.Show();
            });
        }

        public override void OnPause()
        {
            base.OnPause();
            // Removes the presenter's database update handler; it pairs with the OnStart call in
            // OnResume.
            _presenter.OnStop();
        }

        public void DeleteSelection()
        {
            // Marks the action as taken so that closing the action mode afterwards does not clear
            // the selection that the delete is still using.
            _actionModeOperationDone = true;
            _presenter.DeleteRows();
        }

        public void SelectAll()
        {
            _presenter.SelectAllRows();
        }

        public void DeselectAll()
        {
            _presenter.DeSelectAllRows();
        }

        /// <summary>
        /// Closes the action mode, which must be open here. It turns editing mode off so that list
        /// reloads can run again, and clears the selection only when the mode is closed without a
        /// delete or merge.
        /// </summary>
        public void DisableActionMode()
        {
            actionMode.Finish();
            actionMode = null;
            _presenter.SetEditingMode(false);
            if (!_actionModeOperationDone)
            {
                DeselectAll();
            }
            _actionModeOperationDone = false;
        }

        public void MergeSelection()
        {
            _actionModeOperationDone = true;
            _presenter.MergeRequest();
        }

        public void AdapterNotifyDataSetChanged()
        {
            Activity?.RunOnUiThread(() =>
            {
                _adapter.NotifyDataSetChanged();
            });
        }

        public void AdapterNotifyItemRemoved(int position)
        {
            Activity?.RunOnUiThread(() =>
            {
                _adapter.NotifyItemRemoved(position);
            });
        }

        public void AdapterNotifyItemChanged(int position)
        {
            Activity?.RunOnUiThread(() =>
            {
                _adapter.NotifyItemChanged(position);
            });
        }

        public void OpenDetailsActivity(string serializedJourney, int position)
        {
            // Remembered for OnActivityResult, because the activity result does not carry the row
            // index back.
            _selectedRecyclerviewRow = position;
            var intent = new Intent(Activity, typeof(JourneyDetailsActivity));
            intent.PutExtra(JourneyDetailsKey, serializedJourney);
            StartActivityForResult(intent, JourneyDetailsRequestCode);
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only a successful result from the details activity is applied, using the row saved
            // in OpenDetailsActivity.
            if (resultCode == Result.Ok && requestCode == JourneyDetailsRequestCode)
            {
                _presenter.UpdateSelectedJourneyName(data.GetStringExtra(SavedJourneyNameKey), _selectedRecyclerviewRow);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Called by the presenter on a row long press. If no action mode is open, one starts; if
        /// one is open, the long press closes it and clears every selection.
        /// </summary>
        public void OnLongClick()
        {
            if (actionMode == null)
            {
                AppCompatActivity activity = (AppCompatActivity)Activity;
                actionMode = activity.StartSupportActionMode(new ActionModeCallback(this, true));
            }
            else
            {
                actionMode.Finish();
                actionMode = null;
                _presenter.DeSelectAllRows();
            }
        }

        public void SetSelectedCount(string count)
        {
            // The count text only has somewhere to go while the action mode is open; otherwise it
            // is dropped.
            if (actionMode != null)
            {
                actionMode.Title = count;
            }
        }

        public void ShowLoadingProgressBar(bool show)
        {
            Activity?.RunOnUiThread(() =>
            {
                // Invisible hides the bar but keeps its layout space, so the list does not shift.
                _loadingProgressBar.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            });
        }
    }
}
