namespace SelneVio.Android
{
	/// <summary>
	/// Marks a screen's view; the type parameter names the presenter that drives it.
	/// </summary>
	public interface IBaseView<TPresenter>
	{
	}
}
