/*
 * Holds the newest software package known to the app, version 1.0.23.0.
 */
namespace SelneVio.Platform.OAD
{
    public static class MostRecentSoftwarePackage
    {
        public static OADSoftwarePackage MostRecent { get; } = new OADSoftwarePackage("1.0.23.0");
    }
}
