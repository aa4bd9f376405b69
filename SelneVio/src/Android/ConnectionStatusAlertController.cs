using System;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.SignalLogsDatabase;

namespace SelneVio.Android
{
    /// <summary>
    /// Made by each PopupMessageActivity when it is attached to its window: it turns the
    /// connection state and journey-merge requests into that activity's popups.
    /// </summary>
    public class ConnectionStatusAlertController
    {
        private readonly PopupMessageActivity _activity;

        /// <summary>
        /// The popups reach every attached activity, so only the latest controller listens;
        /// otherwise each state change would be shown once per activity made.
        /// </summary>
        private static ConnectionStatusAlertController _current;

        private BLECommunication.BLEHandlerStates _lastState;

        public ConnectionStatusAlertController(PopupMessageActivity activity)
        {
            _activity = activity;

            if (_current != null)
            {
                Singleton<BLECommunication>.Instance.StateMachineChanged -= _current.StateMachineChanged;
                Singleton<DatabaseController>.Instance.JourneyMergeRequest -= _current.JourneyMergeRequest;
            }
            _current = this;
            Singleton<BLECommunication>.Instance.StateMachineChanged += StateMachineChanged;
            Singleton<DatabaseController>.Instance.JourneyMergeRequest += JourneyMergeRequest;

            StateMachineChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Connecting shows a spinner that stays until the state changes; Connected and waiting
        /// for the user (the connection-error dialog) hide it. Disconnected tells why: no dongle
        /// set (a touch opens add vessel), the connection lost, or, right after an attempt, the
        /// dongle not reachable.
        /// </summary>
        private void StateMachineChanged(object sender, EventArgs e)
        {
            var ble = Singleton<BLECommunication>.Instance;
            var boat = UserSettings.ActiveBoat;
            var lastState = _lastState;
            _lastState = ble.StateMachine;

            switch (_lastState)
            {
                case BLECommunication.BLEHandlerStates.Connecting:
                    Show(Resource.String.bluetooth_dongle_connecting_to_title, boat?.Name, true);
                    break;

                case BLECommunication.BLEHandlerStates.Disconnected:
                    if (boat == null || boat.DongleGUIDPort == null)
                    {
                        // Only MainActivity answers the touch by opening add vessel.
                        if (_activity is MainActivity)
                            Show(Resource.String.bluetooth_dongle_not_set_title, _activity.GetString(Resource.String.bluetooth_dongle_not_set_description), false, true);
                    }
                    else if (!ble.ConnectionWanted)
                    {
                        PopupMessageActivity.HideConnectionStatusPopUp();
                    }
                    else if (ble.ConnectionLost)
                    {
                        Show(Resource.String.bluetooth_dongle_lost_connection_title, _activity.GetString(Resource.String.bluetooth_dongle_lost_connection_description), false);
                    }
                    else if (lastState == BLECommunication.BLEHandlerStates.Connecting)
                    {
                        Show(Resource.String.bluetooth_dongle_not_available_title, _activity.GetString(Resource.String.bluetooth_dongle_not_available_description), false);
                    }
                    break;

                default:
                    PopupMessageActivity.HideConnectionStatusPopUp();
                    break;
            }
        }

        private void Show(int title, string message, bool spinner, bool needsOnTouchListener = false)
        {
            PopupMessageActivity.ShowConnectionStatusPopUp(new ConnectionStatusAlertEventArgs
            {
                Title = _activity.GetString(title),
                Message = message,
                Spinner = spinner,
                NeedsOnTouchListener = needsOnTouchListener,
            });
        }

        /// <summary>
        /// A journey started today after an earlier one ended: the user is asked whether to
        /// continue the earlier one.
        /// </summary>
        private void JourneyMergeRequest(object sender, JourneyMergeRequestEventArgs e)
        {
            PopupMessageActivity.ShowJourneyMergedPopUp(new JourneyMergeRequestAlertEventArgs
            {
                PreviousJourney = e.PreviousJourney,
                OngoingJourney = e.OngoingJourney,
                ConnectionStatusAlertEventArgs = new ConnectionStatusAlertEventArgs
                {
                    Title = _activity.GetString(Resource.String.continue_on_previous_journey_title),
                    Message = _activity.GetString(Resource.String.continue_on_previous_journey_description),
                },
            });
        }
    }
}
