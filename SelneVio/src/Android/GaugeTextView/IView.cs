using SelneVio.Shared;

namespace SelneVio.Android.GaugeTextView
{
    /// <summary>
    /// Port, starboard or single value slot in a gauge text view.
    /// </summary>
    public enum NeedlePosition
    {
		Port,
		Starboard,
        Single
    }

	public enum EngineInstallation
	{
		Single,
		Twin,
 	}

    /// <summary>
    /// IView interface
    /// </summary>
    public interface IView : IBaseView<IPresenter>
    {
        /// <summary>
        /// Sets the text shown in this fragment to the given {value}.
        /// </summary>
        /// <param name="engine">The position of the gauge text view, e.g. port or starboard</param>
        /// <param name="value">The text to show in the fragment</param>
		void SetTextValue(NeedlePosition engine, string value);

        /// <summary>
        /// Sets the Gauge type that should should be shown in this
        /// fragment
        /// </summary>
        /// <param name="type">The Gauge type that should be shown by this
        /// fragment</param>
        /// <param name="installation">The installation type of the gauge text view,
        /// e.g. port only, starboard only or port and starboard</param>
		void SetGaugeType(GaugeContentType type, EngineInstallation installation);

        /// <summary>
        /// The fragment manager may remove and destroy a fragment without our control
        /// In a few rare cases, our tasks may be performed /after/ the fragment is
        /// destroyed in which case it is better NOT to do them.
        /// Android offers a builtin function Fragment.isAdded()
        /// </summary>
        /// <returns></returns>
        bool IsAddedToActivity();

		/// <summary>
		/// Sets the unit label shown with the value.
		/// </summary>
		void SetUnit(string unitName);
    }
}
