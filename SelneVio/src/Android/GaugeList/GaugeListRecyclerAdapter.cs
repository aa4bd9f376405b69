using Android.Views;
using Android.App;
using Android.Content;

using Android.Support.V7.Widget;

using SelneVio.Shared;

namespace SelneVio.Android.GaugeList
{
	// View for showing value rows
	public class GaugeListRecyclerAdapter : RecyclerView.Adapter, IViewHolderToAdapterInteraction
	{
			/// <summary>
			/// Tag for logging.
			/// </summary>
			public const string Tag = nameof(GaugeListRecyclerAdapter);

			private readonly IPresenter _presenter;
			private readonly IView _view;

			// constructor
			public GaugeListRecyclerAdapter (IView view, IPresenter presenter)
			{
					_presenter = presenter;
					_view = view;
			}

			// return row count from presenter.
			public override int ItemCount { get => _presenter.GetGaugeRowsCount (); }

			// Create ViewHolders for RecyclerView based on row layout.
			// the ViewHolders are most like counterpart to iOS row view that gets reused.
			// ie we create X number of child views for this ViewHolder and just update the content on those
			public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
			{
					// The attach flag is false because RecyclerView adds the row view itself.
					// Attaching here would add it twice.
					View view = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.GaugeListItem, parent, false);
					var viewHolder = new ViewHolder (view, adapter: this);

					return viewHolder;
			}

			// Binding each ViewHolder.
			// This is where we actually update the text views.
			// OnCreateViewHolder is for inflating layout and getting references to child views.
			// OnBindViewHolder(... is for binding view holders data to the UI
			public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
			{
					var viewHolder = holder as ViewHolder;

					// Ignores holders of any other type, leaving them unbound.
					if (viewHolder == null)	return;

					_presenter.OnBindGaugeRowViewAtPosition (viewHolder, position);
			}

			/// <summary>
			/// The icon view is passed as the anchor so the popup menu opens next to the row's
			/// icon.
			/// </summary>
			public void OnItemClick (int position, View anchorview)
			{
					 _view.ShowPopupMenu (position, anchorview);
			}
	}
}
