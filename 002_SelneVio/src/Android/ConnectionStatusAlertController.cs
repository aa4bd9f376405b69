namespace SelneVio.Android
{
    /// <summary>
    /// Made by each PopupMessageActivity when it is attached to its window: it turns the
    /// connection state and journey-merge requests into that activity's popups.
    /// </summary>
    public class ConnectionStatusAlertController
    {
        private readonly PopupMessageActivity _activity;

        public ConnectionStatusAlertController(PopupMessageActivity activity)
        {
            _activity = activity;
        }
    }
}
