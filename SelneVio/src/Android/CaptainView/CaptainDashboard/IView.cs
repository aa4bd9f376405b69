/*
 * Captain dashboard view contract; the status count is passed as a string.
 */
namespace SelneVio.Android.CaptainView.CaptainDashboard
{
    internal interface IView : IBaseView<IPresenter>
    {
        void SetStatusView(string count);
    }
}
