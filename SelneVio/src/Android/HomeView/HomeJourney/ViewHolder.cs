/*
 * Row holder that caches the name and date text views and registers itself as the row's click and
 * long-click listener. Both handlers pass the current AdapterPosition to the adapter. That value
 * is -1 when the row is no longer bound, and the presenter ignores it. The long click returns true
 * to consume the event, so the same press does not also fire a normal click.
 */
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace SelneVio.Android.HomeView.HomeJourney
{
    public class ViewHolder : RecyclerView.ViewHolder, IRecyclerRowView, View.IOnClickListener, View.IOnLongClickListener
    {
        private readonly IViewHolderToAdapterInteraction _adapter;

        public ViewHolder(View view, IViewHolderToAdapterInteraction adapter)
            : base(view)
        {
            _adapter = adapter;
            JourneyNameTextView = view.FindViewById<TextView>(Resource.Id.journeyName);
            JourneyDateTextView = view.FindViewById<TextView>(Resource.Id.date);
            view.SetOnClickListener(this);
            view.SetOnLongClickListener(this);
        }

        public TextView JourneyNameTextView { get; }

        public TextView JourneyDateTextView { get; }

        public void SetName(string name)
        {
            JourneyNameTextView.Text = name;
        }

        public void SetDate(string date)
        {
            JourneyDateTextView.Text = date;
        }

        public void OnClick(View v)
        {
            _adapter.OnItemClick(AdapterPosition);
        }

        public bool OnLongClick(View v)
        {
            _adapter.OnItemLongClick(AdapterPosition);
            return true;
        }
    }
}
