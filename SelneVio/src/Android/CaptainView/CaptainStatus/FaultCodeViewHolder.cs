/*
 * Holds one fault-code row. It looks up the title, status icon and engine-hours views once at
 * construction and exposes setters that the presenter calls while binding. A tap on the row
 * becomes a click reported at the row's current adapter position.
 */
using System;
using Android.Content;
using Android.Support.V7.Content.Res;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using SelneVio.Platform.FaultCodes;

namespace SelneVio.Android.CaptainView.CaptainStatus
{
    public class FaultCodeViewHolder : RecyclerView.ViewHolder, IFaultCodeViewRow
    {
        private readonly IPresenter _presenter;

        public TextView Title { get; }

        public ImageView StatusIcon { get; }

        public TextView EngineHoursTimestamp { get; }

        public FaultCodeViewHolder(View itemView, IPresenter presenter) : base(itemView)
        {
            _presenter = presenter;
            Title = itemView.FindViewById<TextView>(Resource.Id.title);
            StatusIcon = itemView.FindViewById<ImageView>(Resource.Id.status);
            EngineHoursTimestamp = itemView.FindViewById<TextView>(Resource.Id.engineHoursTimestamp);
            // The position is read when the click happens, not at bind time, because recycled
            // holders are reused for different positions.
            itemView.Click += (a, b) => OnRowClick();
        }

        public void SetIcon(FaultCode.Icon icon)
        {
            var context = App.GetContext();
            var idDrawable = GetIconDrawableId(icon);
            StatusIcon.SetImageDrawable(AppCompatResources.GetDrawable(context, idDrawable));
        }

        /// <summary>
        /// Maps severity to a coloured icon: Stop gives red, Warning gives yellow, Info gives
        /// green. Any other value throws NotSupportedException out of the bind call, so a new icon
        /// value needs a case here.
        /// </summary>
        private static int GetIconDrawableId(FaultCode.Icon icon)
        {
            switch (icon)
            {
                case FaultCode.Icon.Stop:
                    return Resource.Drawable.icon_status_red;
                case FaultCode.Icon.Warning:
                    return Resource.Drawable.icon_status_yellow;
                case FaultCode.Icon.Info:
                    return Resource.Drawable.icon_status_green;
                default:
                    throw new NotSupportedException($"Type: {icon} is not supported");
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

        /// <summary>
        /// AdapterPosition can be NO_POSITION (-1) while the row is being removed or rebound; such
        /// clicks are not passed to the presenter.
        /// </summary>
        private void OnRowClick()
        {
            var position = AdapterPosition;
            if (position == RecyclerView.NoPosition)
            {
                return;
            }
            // The position indexes the presenter's current snapshot, the same one that supplies
            // the adapter's item count.
            _presenter?.OnFaultCodeClick(position);
        }
    }
}
