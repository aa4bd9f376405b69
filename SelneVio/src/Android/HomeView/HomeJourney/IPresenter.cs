/*
 * Presenter contract for the journey list: it backs a recycler adapter through row count, per-row
 * binding and selection lookups, switches an editing mode for multi-select, and runs delete, merge
 * and delete-all as tasks.
 */
using System.Threading.Tasks;
using SelneVio.Android.GaugeView;

namespace SelneVio.Android.HomeView.HomeJourney
{
	public interface IPresenter : IBasePresenter
	{
		void SubscribeToJourneyUpdates();
		void UnSubscribe();
		void UpdateSelectedJourneyName(string name, int adapterPosition);

		void OnBindJourneysRowViewAtPosition(IRecyclerRowView rowView, int position);
		int GetJourneysRowsCount();
		void OnItemViewClicked(int position);
		void OnItemViewLongClicked(int position);
		bool GetItemSelectedAtPosition(int position);
		void SelectAllRows();
		void DeSelectAllRows();
		Task DeleteRows();
		void SetEditingMode(bool selection);
		Task MergeSelection();
		void MergeRequest();
		Task DeleteAll();
	}

	/// <summary>
	/// Row view holders pass taps and long taps to the adapter by adapter position.
	/// </summary>
	public interface IViewHolderToAdapterInteraction
	{
		void OnItemClick(int position);
		void OnItemLongClick(int position);
	}

}
