/*
 * Carries the outcome of a location permission request together with the kind of location call
 * that asked for it.
 */
namespace SelneVio.Android
{
    public class LocationPermissionEventArgs
    {
        public enum Request
        {
            StartLocationUpdatesRequest,
            LastKnownLocationRequest
        }

        /// <summary>
        /// Tells a listener which call was waiting on the permission.
        /// </summary>
        public Request PreviousRequest { get; set; }
        public bool PermissionGranted { get; set; }

        public LocationPermissionEventArgs(Request previousRequest, bool permissionGranted = false)
        {
            PreviousRequest = previousRequest;
            PermissionGranted = permissionGranted;
        }
    }
}
