/*
 * Adapter that holds no data: the row count, row text and selection state all come from the
 * presenter, and taps reported by each ViewHolder go back to it. Selected rows get a drawable
 * background and others a white one. Each bind sets one or the other, because a recycled row view
 * keeps its last background.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

namespace SelneVio.Android.HomeView.HomeJourney
{
    public class JourneyHomeRecyclerAdapter : RecyclerView.Adapter, IViewHolderToAdapterInteraction
    {
        public const string Tag = "HomeJourneysRecyclerAdapter";

        private readonly IPresenter _presenter;

        public JourneyHomeRecyclerAdapter(IPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// Asked on every layout pass, so the count follows whatever list the presenter holds at
        /// that moment.
        /// </summary>
        public override int ItemCount => _presenter.GetJourneysRowsCount();

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context)
                                           .Inflate(Resource.Layout.listrow_homejourney_item, parent, false);

            var viewHolder = new ViewHolder(view, this);

            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A holder that is not this ViewHolder type is left unbound.
            if (!(holder is ViewHolder rowView))
            {
                return;
            }

            _presenter.OnBindJourneysRowViewAtPosition(rowView, position);

            bool isSelected = _presenter.GetItemSelectedAtPosition(position);
            if (isSelected)
            {
                rowView.ItemView.SetBackgroundResource(Resource.Drawable.edittext_background);
            }
            else
            {
                rowView.ItemView.SetBackgroundColor(Color.White);
            }
        }

        public void OnItemClick(int position)
        {
            _presenter.OnItemViewClicked(position);
        }

        public void OnItemLongClick(int position)
        {
            _presenter.OnItemViewLongClicked(position);
        }
    }
}
