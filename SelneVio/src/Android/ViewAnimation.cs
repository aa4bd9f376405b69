namespace SelneVio.Android
{
	/// <summary>
	/// Direction in which the next view slides in (MainActivity.NavigateToView).
	/// </summary>
	public enum ViewAnimation
	{
		RightToLeft,
		BottomToUp,
		LeftToRight
	}
}
