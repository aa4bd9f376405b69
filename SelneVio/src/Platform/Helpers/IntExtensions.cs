using System;

namespace SelneVio.Platform.Helpers
{
    public static class IntExtensions
    {
        /// <summary>
        /// Rounds to the nearest ten, as engine speed is shown: 1234 gives 1230, 1235 gives 1240.
        /// </summary>
        public static int RoundOff(this int i)
        {
            return ((int)Math.Round(i / 10.0, MidpointRounding.AwayFromZero)) * 10;
        }
    }
}
