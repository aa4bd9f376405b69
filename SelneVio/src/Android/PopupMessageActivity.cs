/*
 * Shows connection-status popups, connection-error and journey-merge dialogs, and short debug
 * popups for any activity derived from it, driven by static requests that other code can raise
 * without holding an activity reference. The static Show and Hide methods raise static events with
 * a null sender. Each instance subscribes while attached to its window and unsubscribes on detach,
 * and each handler moves the work onto the UI thread. One PopupWindow field holds the current
 * status popup and one AlertDialog field holds the current dialog. The BLE connection-error event
 * drives a retry counter that decides when the error dialog appears.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Serilog;
using SelneVio.Android.Utilities;
using SelneVio.Platform.Android;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.SignalLogsDatabase;

namespace SelneVio.Android
{
    public abstract class PopupMessageActivity : BaseActivity
    {
        /// <summary>
        /// These private static events are reached only through the static Show methods below, so
        /// every attached instance receives each request.
        /// </summary>
        static event EventHandler<ConnectionStatusAlertEventArgs> OnConnectionStatusPopUpRequest;

        static event EventHandler<JourneyMergeRequestAlertEventArgs> OnJourneyMergedPopUpRequest;

        static event EventHandler OnAskToConnectPopUpRequest;

        /// <summary>
        /// These hide events are public, so outside code can also subscribe to them; the Hide
        /// methods raise them with null sender and args.
        /// </summary>
        public static event EventHandler OnHideConnectionStatusPopUpRequest;

        public static event EventHandler OnHideJourneyMergedPopUpRequest;

        /// <summary>
        /// Raised when the user declines a journey merge, right after the database controller
        /// raises its journeys-updated notification.
        /// </summary>
        public static event EventHandler ReloadMapFragmentForActiveJourneyHasChanged;

        /// <summary>
        /// Raised when the user touches a connection-status popup whose request asked for a touch
        /// listener.
        /// </summary>
        public event EventHandler OnAddVesselPopupClicked;

        /// <summary>
        /// Holds the most recent connection-status popup and is replaced on each show, so only the
        /// latest popup can be dismissed through it.
        /// </summary>
        PopupWindow _popupWindow;

        /// <summary>
        /// Shared by the connection-error and journey-merge dialogs, so whichever was created last
        /// is the one checked and dismissed.
        /// </summary>
        AlertDialog _alertDialog;

        /// <summary>
        /// Counts connection errors handled since the last error dialog was shown; stays between 0
        /// and 2.
        /// </summary>
        int _connectionRetryCounter;

        public static void ShowConnectionStatusPopUp(ConnectionStatusAlertEventArgs connectionStatusAlertEventArgs)
        {
            OnConnectionStatusPopUpRequest?.Invoke(null, connectionStatusAlertEventArgs);
        }

        public static void ShowJourneyMergedPopUp(JourneyMergeRequestAlertEventArgs journeyMergeRequestAlertEventArgs)
        {
            OnJourneyMergedPopUpRequest?.Invoke(null, journeyMergeRequestAlertEventArgs);
        }

        public static void ShowAskToConnectPopUp()
        {
            OnAskToConnectPopUpRequest?.Invoke(null, null);
        }

        public static void HideConnectionStatusPopUp()
        {
            OnHideConnectionStatusPopUpRequest?.Invoke(null, null);
        }

        public static void HideJourneyMergedPopUp()
        {
            OnHideJourneyMergedPopUpRequest?.Invoke(null, null);
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // The subscriptions here are matched by removals in OnDetachedFromWindow, which stops
            // the static events from holding and calling instances whose window is gone.
            OnConnectionStatusPopUpRequest += OnConnectionStatusPopUpRequestEvent;
            OnJourneyMergedPopUpRequest += OnJourneyMergedPopUpRequestEvent;
            OnHideConnectionStatusPopUpRequest += HideConnectionStatusPopUpRequestEvent;
            OnHideJourneyMergedPopUpRequest += OnHideJourneyMergedPopUpRequestEvent;
            OnDebugPopUpRequest += OnDebugDebugPopUpRequestEvent;

            Singleton<BLECommunication>.Instance.ConnectionError += ConnectionErrorEvent;

            new ConnectionStatusAlertController(this);

            
        }

        public override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            OnConnectionStatusPopUpRequest -= OnConnectionStatusPopUpRequestEvent;
            OnJourneyMergedPopUpRequest -= OnJourneyMergedPopUpRequestEvent;
            OnHideConnectionStatusPopUpRequest -= HideConnectionStatusPopUpRequestEvent;
            OnHideJourneyMergedPopUpRequest -= OnHideJourneyMergedPopUpRequestEvent;
            OnDebugPopUpRequest -= OnDebugDebugPopUpRequestEvent;
            Singleton<BLECommunication>.Instance.ConnectionError -= ConnectionErrorEvent;

            // Dismisses any open status popup so it does not outlive the window.
            HidePopup(_popupWindow);
        }

        /// <summary>
        /// Anchors to _bleContainer, falling back to _bleContainerAlternative; with neither present
        /// nothing is shown and _popupWindow keeps its earlier value. With dismissable false no
        /// touch handler is attached, so the popup stays until code hides it.
        /// </summary>
        void ShowPopUp(string title, string description, bool hasProgressBar, bool dismissable=true)
        {
            var layout = FindViewById<LinearLayout>(Resource.Id._bleContainer);
            var layoutAlternative = FindViewById<LinearLayout>(Resource.Id._bleContainerAlternative);

            if (layout == null)
            {
                layout = layoutAlternative;
            }

            if (layout == null)
            {
                return;
            }

            LayoutInflater layoutInflater = (LayoutInflater)
#pragma warning disable CA1416
                GetSystemService(LayoutInflaterService);
#pragma warning restore CA1416

            View popupView = layoutInflater.Inflate(Resource.Layout.shared_popup_message, null);

            var title2 = popupView.FindViewById<TextView>(Resource.Id._popupTitle);
            var description2 = popupView.FindViewById<TextView>(Resource.Id._popupDescription);

            // Width comes from the popup_width dimension resource, and height wraps the content.
            _popupWindow = new PopupWindow(popupView, (int) Resources.GetDimension(Resource.Dimension.popup_width), ViewGroup.LayoutParams.WrapContent)
                {
                    AnimationStyle = Resource.Style.PopupAnimation
                };
            _popupWindow.ShowAtLocation(layout, GravityFlags.Center, 0, 0);

            if (dismissable)
            {
                _popupWindow.TouchIntercepted += OnTouch;
            }

            if (hasProgressBar)
            {
                popupView.FindViewById<ProgressBar>(Resource.Id._progressBar).Visibility = ViewStates.Visible;
            }
            title2.Text = title;
            description2.Text = description;
        }

        void OnTouch(object sender, View.TouchEventArgs e)
        {
            HidePopup(_popupWindow);
        }

        void OnConnectionStatusPopUpRequestEvent(object sender, ConnectionStatusAlertEventArgs e)
        {
            // Requests may arrive from any thread, so the popup is built on the UI thread.
            RunOnUiThread(() => ShowConnectionStatusAlert(e));
        }

        void ShowConnectionStatusAlert(ConnectionStatusAlertEventArgs connectionStatus)
        {
            // The previous popup is dismissed first, so only one status popup is shown at a time.
            HidePopup(_popupWindow);


            // Spinner popups show the progress bar and cannot be dismissed by touch; other popups
            // close on touch.
            if (connectionStatus.Spinner)
            {
                // Already on the UI thread: ShowPopUp runs inline, so the subscription below is on
                // the new window.
                ShowPopUp(connectionStatus.Title, connectionStatus.Message, true, false);
            }
            else
            {
                ShowPopUp(connectionStatus.Title, connectionStatus.Message, false);
            }

            if (!connectionStatus.NeedsOnTouchListener || _popupWindow == null)
            {
                return;
            }

            // This handler is added on top of any dismiss handler, so touching a dismissable popup
            // both closes it and raises OnAddVesselPopupClicked.
            _popupWindow.TouchIntercepted += _popupWindow_BluetoothNotSetTouched;

        }

        private void _popupWindow_BluetoothNotSetTouched(object sender, View.TouchEventArgs e)
        {
            OnAddVesselPopupClicked?.Invoke(this, null);

        }

        void HideConnectionStatusPopUpRequestEvent(object sender, EventArgs e)
        {
            RunOnUiThread(() => HidePopup(_popupWindow));
        }

        /// <summary>
        /// Example: the first and second errors raise the counter to 1 and 2 and retry; the third
        /// finds 2, resets it to 0 and shows the dialog, so the cycle repeats every three errors.
        /// </summary>
        void ConnectionErrorEvent(object sender, ConnectionErrorEventArgs e)
        {
            if (_connectionRetryCounter < 2)
            {
                _connectionRetryCounter++;
                log.Error($"{e.ErrorMessage} increasing counter to {_connectionRetryCounter} / 2, retrying connecting before showing popup dialog.", e);

                RetryConnection();
            }
            else
            {
                _connectionRetryCounter = 0;

                // Only the dialog needs the UI thread; retries run on whatever thread raised the
                // error event.
                RunOnUiThread(async () => { ShowConnectionErrorAlert(e.ErrorMessage); });
            }
        }


        void OnJourneyMergedPopUpRequestEvent(object sender, JourneyMergeRequestAlertEventArgs e)
        {
            RunOnUiThread(async () => await ShowMergeJourneyAlert(e));
        }

        /// <summary>
        /// Because _alertDialog also holds the merge dialog, an open merge dialog also stops this
        /// dialog from appearing.
        /// </summary>
        void ShowConnectionErrorAlert(string reason = null)
        {
            // The dongle may go on retrying behind the dialog; one dialog is enough.
            if (_alertDialog != null && _alertDialog.IsShowing)
            {
                return;
            }

            var builder = new AlertDialog.Builder(this);

            builder.SetTitle(GetString(Resource.String.connection_failed_to_open_title));
            builder.SetMessage(GetString(Resource.String.connection_failed_to_open_message));

            // This takes the same path as the automatic retries but leaves the retry counter
            // unchanged.
            builder.SetPositiveButton(Localization.Localized("Try again"),
                async (senderAlert, args) =>
                {
                    RetryConnection();
                });

            // Only MainActivity navigates; on another subclass the dialog just closes.
            builder.SetNeutralButton(Localization.Localized("Boat Details"), (senderAlert, args) =>
            {
                RunOnUiThread(() => { (this as MainActivity)?.NavigateToView(Resource.Id.itemBoatDetails, 0); });
                // Unlike RetryConnection, this steps the state machine without setting
                // ConnectionWanted or clearing the port wait.
                Singleton<BLECommunication>.Instance.UpdateStateMachine();
            });

            _alertDialog = builder.Create();
            _alertDialog.Show();
        }


        /// <summary>
        /// Sets ConnectionWanted and clears the port-side wait for user interaction before stepping
        /// the state machine, so that step sees both changes.
        /// </summary>
        void RetryConnection()
        {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            Singleton<BLECommunication>.Instance.ClearAwaitingUserInteraction(Dongle.DrivelineSide.Port);
            Singleton<BLECommunication>.Instance.UpdateStateMachine();
        }

        /// <summary>
        /// Yes asks the database controller to continue the ongoing journey on the previous one; No
        /// raises journeys-updated and the map reload event.
        /// </summary>
        async Task ShowMergeJourneyAlert(JourneyMergeRequestAlertEventArgs journeyMergeRequest)
        {
            var builder = new AlertDialog.Builder(this);

            builder.SetTitle(journeyMergeRequest.ConnectionStatusAlertEventArgs.Title);
            builder.SetMessage(journeyMergeRequest.ConnectionStatusAlertEventArgs.Message);

            builder.SetPositiveButton(Localization.Localized("yes"),
                                      async (senderAlert, args) =>
                                      {
                                          await Singleton<DatabaseController>.Instance.ContinueOngoingJourneyOnPreviousJourney(
                                              journeyMergeRequest.PreviousJourney, journeyMergeRequest.OngoingJourney);
                                      });

            builder.SetNegativeButton(Localization.Localized("no"), (senderAlert, args) =>
            {
                Singleton<DatabaseController>.Instance.RaiseJourneysUpdated();

                ReloadMapFragmentForActiveJourneyHasChanged?.Invoke(this, null);
            });

            _alertDialog = builder.Create();
            _alertDialog.Show();

            // If the user has not answered within 10 seconds, the dialog is dismissed without
            // running either button's action.
            await Task.Delay(10000);

            if (JourneyMergeRequestActive == false)
            {
                return;
            }


            _alertDialog.Dismiss();
        }

        void OnHideJourneyMergedPopUpRequestEvent(object sender, EventArgs e)
        {
            RunOnUiThread(() => HideJourneyPopUp(_alertDialog));
        }

        /// <summary>
        /// Takes the dialog as IDialogInterface and ignores null, so a hide request made before any
        /// dialog exists does nothing.
        /// </summary>
        static void HideJourneyPopUp(IDialogInterface alert)
        {
            alert?.Dismiss();
        }

        /// <summary>
        /// Ignores null, so a hide request made before any popup was created does nothing.
        /// </summary>
        static void HidePopup(PopupWindow popup)
        {
            popup?.Dismiss();
        }

        /// <summary>
        /// True only while the dialog held in _alertDialog is on screen.
        /// </summary>
        bool JourneyMergeRequestActive =>
            _alertDialog != null
            && _alertDialog.IsShowing;



        /// <summary>
        /// Debug messages use the same static-event pattern as the other requests.
        /// </summary>
        static event EventHandler<string> OnDebugPopUpRequest;

        public static void ShowDebugPopUp(string message)
        {
            OnDebugPopUpRequest?.Invoke(null, message);
        }

        PopupWindow _debugPopup = null;

        /// <summary>
        /// Each message replaces the shown debug popup, appears at the top centre, and closes after
        /// 4 seconds or on touch.
        /// </summary>
        void OnDebugDebugPopUpRequestEvent(object sender, string e)
        {
            RunOnUiThread(async () =>
            {
                if (_debugPopup != null && _debugPopup.IsShowing)
                {
                    HidePopup(_debugPopup);
                }


                // Unlike ShowPopUp there is no alternative container, so without _bleContainer no
                // debug popup appears.
                var layout = FindViewById<LinearLayout>(Resource.Id._bleContainer);

                LayoutInflater layoutInflater = (LayoutInflater)
#pragma warning disable CA1416
                    GetSystemService(LayoutInflaterService);
#pragma warning restore CA1416

                View popupView = layoutInflater.Inflate(Resource.Layout.shared_popup_message, null);

                var title2 = popupView.FindViewById<TextView>(Resource.Id._popupTitle);
                var description2 = popupView.FindViewById<TextView>(Resource.Id._popupDescription);

                if (layout == null)
                {
                    return;
                }

                _debugPopup = new PopupWindow(popupView, (int) Resources.GetDimension(Resource.Dimension.popup_width), ViewGroup.LayoutParams.WrapContent);

                _debugPopup.ShowAtLocation(layout, GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 0);
                _debugPopup.TouchIntercepted += _debugPopup_OnTouch;

                title2.Text = "Debug";
                description2.Text = e;

                // Awaiting here keeps the UI thread free during the 4 seconds.
                await Task.Delay(4000);
                HidePopup(_debugPopup);
            });

            

        }

        private void _debugPopup_OnTouch(object sender, View.TouchEventArgs e)
        {
            HidePopup(_debugPopup);
        }

        /// <summary>
        /// Logger named after this class; it records the connection retry messages.
        /// </summary>
        ILogger log = DebugLogger.GetLogger(nameof(PopupMessageActivity));
    }
}
