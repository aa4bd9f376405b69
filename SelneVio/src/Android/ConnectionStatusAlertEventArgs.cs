using System;
using SelneVio.Shared.SignalLogsDatabase;

namespace SelneVio.Android
{
    /// <summary>
    /// Texts of a connection popup; Spinner shows a progress bar and makes the popup stay until
    /// hidden, NeedsOnTouchListener makes a touch raise OnAddVesselPopupClicked.
    /// </summary>
    public class ConnectionStatusAlertEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool Spinner { get; set; }
        public bool NeedsOnTouchListener { get; set; }
    }

    /// <summary>
    /// A journey-merge request with the title and message of the question put to the user.
    /// </summary>
    public class JourneyMergeRequestAlertEventArgs : JourneyMergeRequestEventArgs
    {
        public ConnectionStatusAlertEventArgs ConnectionStatusAlertEventArgs { get; set; }
    }
}
