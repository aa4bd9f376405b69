/*
 * Journey details view: the presenter reads the serialized journey from it and writes each field
 * back as display text.
 */
namespace SelneVio.Android.HomeView.HomeJourney.JourneyDetails
{
	public interface IView
	{
		string GetSerializedJourney();
		void SetName(string name);
		void SetDate(string date);
		void SetDistance(string distance);
		void SetStartTime(string time);
		void SetEndTime(string time);
		void SetTotalTime(string time);
	}
}
