/*
 * Trip gauge list view contract, plus enums for needle side and engine installation. The list
 * setters address items by listPosition.
 */
using System.Collections.Generic;

using SelneVio.Shared;

namespace SelneVio.Android.GaugeListTrip
{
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
		void AddTripItemList(List<TripItem> itemList);

		void SetTextValue(int listPosition, string value);

		void SetUnit(int listPosition, string unit);

		void SetGaugeType(int listPosition, TripComputerContentType type);
	}
}
