/*
 * Presenter contract for journey details; renaming a journey runs asynchronously.
 */
using System.Threading.Tasks;

namespace SelneVio.Android.HomeView.HomeJourney.JourneyDetails
{
	public interface IPresenter : IBasePresenter
	{
        Task UpdateJourneyName(string name);
	}
}
