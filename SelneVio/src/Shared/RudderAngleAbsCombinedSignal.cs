/*
 * Presents one rudder angle taken from three other signals in SignalDatabase, preferring the
 * vessel reading, then the NMEA port one, then the NMEA starboard one.
 */
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared
{
	public class RudderAngleAbsCombinedSignal : Signal
	{
		public static string RudderAngleAbsCombinedSignalId = "rudder_angle_abs_combined_signal_id";

		public RudderAngleAbsCombinedSignal()
			: base("RudderAngleAbsCombinedSignal", RudderAngleAbsCombinedSignalId, 1, 1, 1, 0xFFFE, 0xFFFF, 1, 1, 0, 16)
		{

		}

		/// <summary>
		/// The base decoding is never called here, so the scale and sentinel arguments given to the
		/// constructor do not affect this value.
		/// </summary>
		public override double? SignalValue
		{
			get
			{
				double? bt = Singleton<SignalDatabase>.Instance.RudderAngleAbsVessel.SignalValue;
				double? other = Singleton<SignalDatabase>.Instance.RudderAngleAbsNMEAPort.SignalValue ?? Singleton<SignalDatabase>.Instance.RudderAngleAbsNMEAStarboard.SignalValue;

				if (bt != null)
				{
					return bt;
				}
				if (other != null)
				{
					return other;
				}
				return null;
			}
		}
	}
}
