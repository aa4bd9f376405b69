/*
 * Declares the contract for a trip-computer text gauge view, through which its presenter sets text
 * per needle, the unit name and the trip content type.
 */
using System;
using SelneVio.Shared;

namespace SelneVio.Android.GaugeTextViewTrip
{
	public interface IView : IBaseView<IPresenter>
	{
		void SetTextValue(NeedlePosition engine, string value);
		void SetGaugeType(TripComputerContentType type, EngineInstallation installation);
		void SetUnit(string unitName);
		bool IsAddedToActivity();
    }

    public enum NeedlePosition
    {
        Port,
        Starboard,
        Single
    }
}
