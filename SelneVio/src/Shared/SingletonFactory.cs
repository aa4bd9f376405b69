using SelneVio.Platform.Helpers;

namespace SelneVio.Shared
{
    /// <summary>
    /// Created once by App at start: brings up BLECommunication with its two dongles and gives each
    /// dongle its fault-code and parameter handlers.
    /// </summary>
    public class SingletonFactory : Singleton<SingletonFactory>
    {
        public SingletonFactory()
        {
            foreach (var dongle in Singleton<BLECommunication>.Instance.dongles)
            {
                dongle.InitializeFaultCodeHandler();
            }
        }
    }
}
