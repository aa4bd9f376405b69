/*
 * Adapts the status presenter's fault-code snapshot to a RecyclerView. The row count and each
 * row's contents are read from the presenter on demand, and every row is a FaultCodeViewHolder
 * that reports clicks back to that same presenter.
 */
using Android.Support.V7.Widget;
using Android.Views;

namespace SelneVio.Android.CaptainView.CaptainStatus
{
    internal class FaultCodeAdapter : RecyclerView.Adapter
    {
        private readonly IPresenter _presenter;

        public FaultCodeAdapter(IPresenter presenter)
        {
            _presenter = presenter;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.faultcode_info_page_captain, parent, false);
            return new FaultCodeViewHolder(itemView, _presenter);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast holds because OnCreateViewHolder only ever creates FaultCodeViewHolder
            // instances.
            _presenter.OnBindFaultCodeRowViewAtPosition((IFaultCodeViewRow)holder, position);
        }

        public override int ItemCount => _presenter.GetFaulCodeRowsCount();
    }
}
