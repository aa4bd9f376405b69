/*
 * Connects the fault-code list to a RecyclerView while the data stays in the presenter. The
 * adapter asks the presenter for the row count, and passes each holder back to it, as
 * IFaultCodeViewRow, to be filled. Each holder sends row clicks to the presenter with its current
 * position and maps the fault's icon kind to one of three drawables.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using SelneVio.Platform.FaultCodes;

namespace SelneVio.Android.HomeView.HomeStatus
{
    /// <summary>
    /// Holds no data of its own; after the presenter's list changes, the view must call
    /// NotifyDataSetChanged.
    /// </summary>
    class FaultCodeAdapter : RecyclerView.Adapter
    {
        private readonly IPresenter presenter;

        public FaultCodeAdapter(IPresenter presenter)
        {
            this.presenter = presenter;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView attaches the row itself.
            View itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.faultcode_recyclerview_layout, parent, false);

            return new FaultCodeViewHolder(itemView, presenter);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast holds because OnCreateViewHolder only creates FaultCodeViewHolder
            // instances.
            presenter.OnBindFaultCodeRowViewAtPosition((IFaultCodeViewRow) holder, position);
        }

        public override int ItemCount => presenter.GetFaulCodeRowsCount();
    }

    public class FaultCodeViewHolder : RecyclerView.ViewHolder, IFaultCodeViewRow
    {
        private readonly IPresenter _presenter;
        public TextView Title { get; }
        public ImageView StatusIcon { get; }
        public TextView EngineHoursTimestamp { get; }

        public FaultCodeViewHolder(View itemView, IPresenter presenter) : base(itemView)
        {
            _presenter = presenter;
            Title = itemView.FindViewById<TextView>(Resource.Id.faultcode_title_tv);
            StatusIcon = itemView.FindViewById<ImageView>(Resource.Id.faultcode_status_icon);
            EngineHoursTimestamp = itemView.FindViewById<TextView>(Resource.Id.engine_hours_timestamp_tv);
            // Subscribed once per holder; holders are reused for other rows, so the position is
            // read when the click happens.
            itemView.Click += (a, b) => { OnRowClick(); };
        }

        public void SetIcon(FaultCode.Icon icon)
        {
            int drawableId = GetIconDrawableId(icon);
            // The drawable is loaded with the application context returned by App.GetContext.
            StatusIcon.SetImageDrawable(global::Android.Support.V7.Content.Res.AppCompatResources.GetDrawable(App.GetContext(), drawableId));
        }

        private static int GetIconDrawableId(FaultCode.Icon icon)
        {
            switch (icon)
            {
                case FaultCode.Icon.Stop: return Resource.Drawable.error_critical;
                case FaultCode.Icon.Warning: return Resource.Drawable.error_warning;
                case FaultCode.Icon.Info: return Resource.Drawable.error_info;
                // Any other icon value throws, so each new Icon member needs a drawable here.
                default: throw new System.NotSupportedException($"Type: {icon} is not supported");
            }
        }

        public void SetTitle(string title)
        {
            Title.Text = title;
        }

        public void SetEngineHoursWhenActivated(string engineHours)
        {
            EngineHoursTimestamp.Text = engineHours;
        }

        private void OnRowClick()
        {
            // AdapterPosition is NoPosition (-1) while the row is being removed; such clicks are
            // not passed to the presenter.
            var position = AdapterPosition;
            if (position == RecyclerView.NoPosition)
            {
                return;
            }
            // A holder built with a null presenter ignores clicks.
            _presenter?.OnFaultCodeClick(position);
        }
    }
}
