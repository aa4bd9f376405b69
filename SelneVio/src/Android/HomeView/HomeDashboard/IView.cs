/*
 * Contract for the home dashboard view, through which the presenter sets the boat image, fuel
 * levels and engine hours for each engine position, and a journey's name and date.
 */
using Plugin.Settings.Abstractions;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using static Android.Widget.ListView;

namespace SelneVio.Android.HomeView.HomeDashboard
{
	public enum EnginePosition
	{
		Single,
		Port,
		Starboard
	}

	/// <summary>
	/// Only DateTime comes with a date string, so the view has to supply the Today and Yesterday
	/// labels itself.
	/// </summary>
	public enum DateType
	{
		Today,
		Yesterday,
		DateTime
	}

	public interface IView : IBaseView<IPresenter>
	{
		void SetActiveBoatImage(string imgUri);
		void SetSingleFuelTank(bool isSingleFuelTank);
		void SetSingleEngineHours(bool isSingleEngine);
		void SetEngineHours(string hours, EnginePosition enginePosition);
		void SetFuelLevel(string fuelLevel, EnginePosition enginePosition);
		void SetJourneyName(string name);
		/// <summary>
		/// date may be left null unless dateType is DateType.DateTime.
		/// </summary>
		void SetJourneyDate(DateType dateType, string date = null);
		bool IsAddedToActivity();
	}
}
