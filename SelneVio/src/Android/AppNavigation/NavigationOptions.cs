namespace SelneVio.Android.AppNavigation
{
	/// <summary>
	/// Captain pages in the tablet's page order (NavigationPagerAdapter); the phone's list has no
	/// dashboard, so its indexes are one lower.
	/// </summary>
	public enum CaptainOption
	{
		Dashboard = 0,
		Custom = 1,
		Map = 2,
		Trip = 3,
		VesselStatus = 4
	}

	/// <summary>
	/// Home pages in NavigationPagerAdapter's order.
	/// </summary>
	public enum HomeOption
	{
		BoatDashboard = 0,
		Map = 1,
		Trip = 2,
		VessleStatus = 3
	}
}
