using SelneVio.Shared;

namespace SelneVio.Android.GaugeList
{
    /// <summary>
    /// Gauge RecyclerRow view interface
    /// </summary>
    public interface IRecyclerRowView
    {
        /// <summary>
        /// Sets the port and starboard text view values
        /// with the given arguments
        /// </summary>
        /// <param name="portValue">Port text view value</param>
        /// <param name="starboardVal">Starboard text view value</param>
        void SetValues(string portValue, string starboardVal);

        /// <summary>
        /// Sets the unit to the given string
        /// </summary>
        /// <param name="endTime">The value of the unit</param>
        void SetUnit(string unit);

        /// <summary>
        /// Sets the icon which is used with the given {GaugeContentType}
        /// </summary>
        /// <param name="type">The Gauge type which has the icon</param>
		void SetIcon(GaugeContentType type);

		/// <summary>
		/// Shows which way the rudder points: port, center or starboard.
		/// </summary>
		void SetRudderIndicator(RudderDirection direction);
	}

	public enum RudderDirection
	{
		Port,
		Center,
        Starboard
	}
}
