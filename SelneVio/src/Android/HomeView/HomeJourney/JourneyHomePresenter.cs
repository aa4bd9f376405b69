/*
 * Holds the journey list for the home screen, plus a selection list with one flag per journey at
 * the same index, and drives the view through IView. OnStart hooks DatabaseController's
 * JourneysUpdated event, sets the BLE connection wishes and loads. OnStop removes the hook.
 * LoadJourneyList lets at least one second pass after each load before the next, merging requests
 * made in that time into one follow-up load. It skips loading while editing or merging, so the
 * indices of selected rows keep matching what the user sees. Delete, merge and rename change
 * _journeys in place and notify the view row by row before the database work and the reload.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.SignalLogsDatabase;

namespace SelneVio.Android.HomeView.HomeJourney
{
    class JourneyHomePresenter : IPresenter
    {
        private readonly IView _view;
        /// <summary>
        /// Same indices as _journeys, rebuilt as all false on each load. It stays null until the
        /// first load, but _journeys starts empty, so no row is bound and nothing reads it before
        /// then.
        /// </summary>
        private List<bool> _selectedItems;

        private List<Journey> _journeys = new List<Journey>();
        /// <summary>
        /// Kept in a field so that UnSubscribe removes the same delegate instance it added.
        /// </summary>
        private EventHandler _onJourneysUpdated;
        /// <summary>
        /// Set whenever a reload is wanted. If it is still set when the one-second wait after a
        /// load ends, another load runs.
        /// </summary>
        private bool _updateRequestedSince = false;
        /// <summary>
        /// False from the start of a load until one second after its results are shown; while
        /// false, calls to LoadJourneyList return at once.
        /// </summary>
        private bool _updateDelayHasPassed = true;
        /// <summary>
        /// True between OnStart and UnSubscribe. A click opens details only while it is true, so a
        /// second tap cannot open a second details screen before the next OnStart.
        /// </summary>
        private bool _presenterSubscribed = false;
        private bool _editingMode = false;
        private bool _allRowsSelected = false;
        private bool _merging = false;

        public JourneyHomePresenter(IView view)
        {
            _view = view;
        }

        public async void OnStart()
        {
            _presenterSubscribed = true;
            SubscribeToJourneyUpdates();
            SubscribeSignals();
            // Set before loading so that, if a load is already in its waiting second, this start
            // still gets a fresh reload afterwards.
            _updateRequestedSince = true;
            await LoadJourneyList();
        }

        public void OnStop()
        {
            UnSubscribe();
        }

        private static void SubscribeSignals()
        {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            // The characteristic UUID strings are handed to BLECommunication as the set it should
            // subscribe to.
            List<string> SubscribedCharacteristics = new List<string>
                {

                    "fb3d80d0-605e-408c-95d9-3cfdad60d82f",
                    "fb3d8040-605e-408c-95d9-3cfdad60d82f",
                    "fb3d8140-605e-408c-95d9-3cfdad60d82f",
                    "fb3d8090-605e-408c-95d9-3cfdad60d82f",
                    "fb3d8010-605e-408c-95d9-3cfdad60d82f",
                    "fb3d80b0-605e-408c-95d9-3cfdad60d82f",
                    "fb3d8170-605e-408c-95d9-3cfdad60d82f"
                };
            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = SubscribedCharacteristics;
        }

        public void SubscribeToJourneyUpdates()
        {
            _onJourneysUpdated = async (sender, e) =>
            {
                _updateRequestedSince = true;
                await LoadJourneyList();
            };
            Singleton<DatabaseController>.Instance.JourneysUpdated += _onJourneysUpdated;
        }
        public void UnSubscribe()
        {
            _presenterSubscribed = false;
            Singleton<DatabaseController>.Instance.JourneysUpdated -= _onJourneysUpdated;
        }

        /// <summary>
        /// Example: load A clears both flags and fetches. An update event arrives during the fetch
        /// and sets _updateRequestedSince, but its call returns at once because the wait has not
        /// passed. A shows its rows, waits one second, sees the flag and loads once more. Any
        /// number of events in that window lead to that single extra load.
        /// </summary>
        private async Task LoadJourneyList()
        {
            if (_updateDelayHasPassed && !_editingMode && !_merging)
            {
                _updateRequestedSince = false;
                _updateDelayHasPassed = false;
                var newJourneys = await Singleton<DatabaseController>.Instance.GetJourneysWithAtLeastOnePositionLogAsync(200);
                // Editing or merging may have started during the fetch. The result is thrown away
                // so that selection indices still match the rows on screen. Only the wait flag is
                // restored; the request flag stays cleared, so no retry is queued.
                if (_editingMode || _merging)
                {
                    _updateDelayHasPassed = true;
                    return;
                }

                _journeys = newJourneys;
                // new bool[n] gives n false values, so nothing is selected after a reload.
                _selectedItems = new List<bool>(new bool[_journeys.Count]);
                _view.AdapterNotifyDataSetChanged();
                _view.ShowLoadingProgressBar(false);
                await Task.Delay(1000);
                _updateDelayHasPassed = true;
                if (_updateRequestedSince)
                {
                    await LoadJourneyList();
                }
            }
        }

        /// <summary>
        /// adapterPosition is the row saved when the details activity was opened.
        /// </summary>
        public void UpdateSelectedJourneyName(string name, int adapterPosition)
        {
            _journeys[adapterPosition].Name = name;
            _view.AdapterNotifyItemChanged(adapterPosition);
        }

        public void OnBindJourneysRowViewAtPosition(IRecyclerRowView rowView, int position)
        {
            var journey = _journeys[position];
            rowView.SetName(journey.Name);
            rowView.SetDate(GetDateLable(journey));
        }

        private static string GetDateLable(Journey journey)
        {
            // The "f" format gives the start as a long date with a short time. Ongoing journeys
            // get ", " plus the localized ongoing text; finished ones get the localized until text
            // and the end time in the short "t" format.
            var dateString = string.Format("{0:f}", journey.StartTime);
            if (!journey.EndTime.HasValue)
            {
                dateString += string.Format(", {0}", App.GetLocalizedString(Resource.String.ongoing));
            }
            else
            {
                dateString += string.Format(" {0} {1:t}", App.GetLocalizedString(Resource.String.until), journey.EndTime);
            }
            return dateString;
        }

        public int GetJourneysRowsCount()
        {
            return _journeys.Count;
        }

        public void OnItemViewClicked(int position)
        {
            // Any single tap or long press ends the select-all state, so DeleteRows no longer
            // treats the selection as delete-all.
            _allRowsSelected = false;
            // -1 is RecyclerView's no-position value, reported when the tapped holder is no longer
            // bound to a row.
            if (position == -1)
            {
                return;
            }

            // When not editing and subscribed, the tap sends the journey as JSON to the details
            // screen and unsubscribes, so database updates do not reload the list while details
            // are open. Otherwise it toggles the row and shows the new count.
            if (!_editingMode && _presenterSubscribed)
            {
                var selectedJourney = _journeys[position];
                var jouneryDetailsString = JsonConvert.SerializeObject(selectedJourney);
                _view.OpenDetailsActivity(jouneryDetailsString, position);
                UnSubscribe();
            }
            else
            {
                _selectedItems[position] = !_selectedItems[position];
                _view.SetSelectedCount(_selectedItems.Count(s => s) + " " + App.GetLocalizedString(Resource.String.countselected));
                _view.AdapterNotifyDataSetChanged();
            }
        }

        public void OnItemViewLongClicked(int position)
        {
            _allRowsSelected = false;
            if (position == -1)
            {
                return;
            }
            SetEditingMode(true);
            // A fresh all-false list with only the pressed row set. For example, 5 journeys with
            // position 2 give [F,F,T,F,F].
            _selectedItems = new List<bool>(new bool[_journeys.Count]) { [position] = true };
            _view.AdapterNotifyDataSetChanged();
            // The view opens or closes the action mode here, so the count is set afterwards for
            // the title to land on the new mode.
            _view.OnLongClick();
            _view.SetSelectedCount(_selectedItems.Count(s => s) + " " + App.GetLocalizedString(Resource.String.countselected));
        }

        public bool GetItemSelectedAtPosition(int position)
        {
            return _selectedItems[position];
        }

        public void SelectAllRows()
        {
            // Every row becomes true, and the flag makes the next DeleteRows ask for confirmation
            // and then delete all.
            _selectedItems = Enumerable.Repeat(true, _journeys.Count).ToList();
            _allRowsSelected = true;
            _view.AdapterNotifyDataSetChanged();
        }

        public void DeSelectAllRows()
        {
            _allRowsSelected = false;
            _selectedItems = new List<bool>(new bool[_journeys.Count]);
            _view.AdapterNotifyDataSetChanged();
        }

        public async Task DeleteRows()
        {
            // With select-all on, nothing is removed here; the removal happens only if the user
            // confirms the dialog, which calls DeleteAll.
            if (_allRowsSelected)
            {
                _view.ShowPopUp(App.GetLocalizedString(Resource.String.journeyhome_deleteallrequest), App.GetLocalizedString(Resource.String.joruneyhome_deleteallrequest_warning), App.GetLocalizedString(Resource.String.ok), App.GetLocalizedString(Resource.String.cancel), JourneyHomeFragment.RequestType.DeleteAllRequest);
            }
            else
            {
                var journeysToBeDeleted = new Stack<Journey>();
                // The loop walks backwards so that RemoveAt does not shift rows still to be
                // checked. For example, with rows 1 and 3 selected, row 3 is removed first and row
                // 1 keeps its index. Ongoing journeys (no EndTime) are kept, and a notice is shown
                // for each of them.
                for (int i = _selectedItems.Count - 1; i >= 0; i--)
                {
                    if (_selectedItems[i])
                    {
                        if (!_journeys[i].EndTime.HasValue)
                        {
                            _view.ShowPopUp(App.GetLocalizedString(Resource.String.journyhome_canceldeletlogging), null, App.GetLocalizedString(Resource.String.ok), null, JourneyHomeFragment.RequestType.ConfirmationOnly);
                            continue;
                        }

                        journeysToBeDeleted.Push(_journeys[i]);

                        _journeys.RemoveAt(i);
                        _view.AdapterNotifyItemRemoved(i);
                    }
                }

                // Rows were pushed from high index to low, so popping the stack deletes them in
                // list order.
                foreach (var journey in journeysToBeDeleted)
                {
                    await Singleton<DatabaseController>.Instance.DeleteJourney(journey);
                }
            }
            // The selection is cleared after 500 ms. The reload below is skipped while editing
            // mode is still on.
            DeselectAllRowsWithDelay();
            await LoadJourneyList();
        }

        private async void DeselectAllRowsWithDelay()
        {
            await Task.Delay(500);
            DeSelectAllRows();
        }

        public void SetEditingMode(bool selection)
        {
            _editingMode = selection;
        }

        public void MergeRequest()
        {
            _view.ShowPopUp(App.GetLocalizedString(Resource.String.journeyhome_mergemessage), null, App.GetLocalizedString(Resource.String.yes), App.GetLocalizedString(Resource.String.cancel), JourneyHomeFragment.RequestType.MergeRquest);
        }

        public async Task DeleteAll()
        {
            // If the first journey is ongoing, only finished rows are removed from the screen and
            // ongoing ones stay. Otherwise both lists are emptied. In both cases the database then
            // deletes all.
            if (_journeys.Count > 0 && !_journeys[0].EndTime.HasValue)
            {
                for (int i = _selectedItems.Count - 1; i >= 0; i--)
                {
                    if (_journeys[i].EndTime.HasValue)
                    {
                        _journeys.RemoveAt(i);
                        _view.AdapterNotifyItemRemoved(i);
                    }
                }
            }
            else
            {
                _journeys = new List<Journey>();
                _selectedItems = new List<bool>();
                _view.AdapterNotifyDataSetChanged();
            }
            await Singleton<DatabaseController>.Instance.DeleteAll();
        }

        public async Task MergeSelection()
        {
            var selectedJourneys = GetJourneysToBeMerged().ToList();
            // Fewer than two selected rows leads to a notice and a cleared selection, with no
            // database call.
            if (selectedJourneys.Count() < 2)
            {
                _view.ShowPopUp(App.GetLocalizedString(Resource.String.journeyhome_minmerge), null, App.GetLocalizedString(Resource.String.ok), null, JourneyHomeFragment.RequestType.ConfirmationOnly);
                DeSelectAllRows();
                return;
            }
            // Blocks LoadJourneyList until the merged rows have been applied, so a reload cannot
            // shift indices mid-loop.
            _merging = true;
            _view.ShowLoadingProgressBar(true);

            var mergedJourney = await Singleton<DatabaseController>.Instance.MergeJourneys(selectedJourneys);
            // Walking backwards keeps indices valid while rows are removed. For example, with rows
            // 0, 2 and 4 selected and the merged ID equal to row 4's, row 4 is renamed, then rows
            // 2 and 0 are removed.
            for (int i = _selectedItems.Count - 1; i >= 0; i--)
            {
                if (_selectedItems[i])
                {
                    if (mergedJourney.ID == _journeys[i].ID)
                    {
                        _journeys[i].Name = mergedJourney.Name;
                        _view.AdapterNotifyItemChanged(i);
                    }
                    else
                    {
                        _journeys.RemoveAt(i);
                        _view.AdapterNotifyItemRemoved(i);
                    }
                }
            }

            _merging = false;
            _view.ShowLoadingProgressBar(false);
            DeselectAllRowsWithDelay();
            await LoadJourneyList();
        }

        /// <summary>
        /// Returns the selected journeys in list order, from lowest index to highest.
        /// </summary>
        private IEnumerable<Journey> GetJourneysToBeMerged()
        {
            var journeysToBeMerged = new List<Journey>();
            for (int i = 0; i < _selectedItems.Count; i++)
            {
                if (_selectedItems[i])
                {
                    journeysToBeMerged.Add(_journeys[i]);
                }
            }
            return journeysToBeMerged;
        }
    }
}
