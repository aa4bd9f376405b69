/*
 * Loads and formats one journey for the details screen. The view's serialized journey is
 * deserialized with Json.NET, its coordinates are fetched from the DatabaseController singleton,
 * and the name, date, distance, times and total time are pushed to the view as strings. The
 * deserialized object is kept, so UpdateJourneyName renames and saves that same instance and
 * depends on OnStart having run first.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.SignalLogsDatabase;
using SelneVio.Shared.Units;
using Journey = SelneVio.Shared.SignalLogsDatabase.Journey;

namespace SelneVio.Android.HomeView.HomeJourney.JourneyDetails
{
    public class JourneyDetailsPresenter : IPresenter
    {
        private readonly IView _view;
        private Journey _journey;

        public JourneyDetailsPresenter(IView view)
        {
            _view = view;
        }
        public void OnStart()
        {
            PopulateJourney();
        }

        public void OnStop()
        {
            
        }

        /// <summary>
        /// Runs on every OnStart and, as async void, returns to the caller at the first await; the
        /// view setters run only after the coordinates arrive.
        /// </summary>
        private async void PopulateJourney()
        {
            var serialized = _view.GetSerializedJourney();
            _journey = JsonConvert.DeserializeObject<Journey>(serialized);
            var journeyCoordinates = await Singleton<DatabaseController>.Instance.GetCoordinatesToJourney(_journey.ID);
            
            //Business logic
            // A journey with no end is treated as ongoing, so its total time is measured up to
            // now.
            var endOrNow = _journey.EndTime ?? DateTime.Now;

            // Because endOrNow is never null, the "-" result from GetElapsedTime can only come
            // from a missing start time.
            var totalTime = GetElapsedTime(_journey.StartTime, endOrNow);
            var distanceInMeters = Coordinate.CalculateDistance(journeyCoordinates.ToArray());
            var convertedDistanceToSetting = UnitsRepresentation.GetConvertedDistance(distanceInMeters, UserSettings.PreferenceDistanceUnit);
            // F0 rounds to whole units: 12.6 becomes "13" followed by the unit setting's text.
            var formattedDistanceString = $"{convertedDistanceToSetting:F0} {UserSettings.PreferenceDistanceUnit}";

            //View
            _view.SetName(_journey.Name);
            _view.SetDate(_journey.StartTime?.ToLongDateString());
            _view.SetDistance(formattedDistanceString);
            _view.SetStartTime(_journey.StartTime?.ToLongTimeString());
            // A missing end time becomes "-", which the view uses to lock the name field.
            _view.SetEndTime(_journey.EndTime?.ToLongTimeString()??"-");
            _view.SetTotalTime(totalTime);
        }

        /// <summary>
        /// Returns "-" when either end is missing. Otherwise it shows the TimeSpan's component
        /// days, hours and minutes, and drops the seconds. Example: 1 day 2 h 5 min 30 s gives
        /// "1{day} 2{hour} 5{minute}", and 45 min gives "0{hour} 45{minute}" because days appear
        /// only when above zero.
        /// </summary>
        public static string GetElapsedTime(DateTime? start, DateTime? end)
        {
            if (start == null || end == null)
                return "-";
            var timeSpan = (TimeSpan)(end - start);
            string hourUnit = UnitsRepresentation.GetUnitShortString(UnitsRepresentation.Unit.Hours);
            string minuteUnit = UnitsRepresentation.GetUnitShortString(UnitsRepresentation.Unit.Minutes);
            string dayUnit = UnitsRepresentation.GetUnitShortString(UnitsRepresentation.Unit.Days);
            string day = timeSpan.Days > 0 ? $"{timeSpan.Days}{dayUnit} " : string.Empty;
            return $"{string.Format($"{day}{timeSpan.Hours}{hourUnit} {timeSpan.Minutes}{minuteUnit}")}";
        }

        /// <summary>
        /// Changes the kept journey's name and saves that object through the database singleton.
        /// </summary>
        public async Task UpdateJourneyName(string name)
        {
            _journey.Name = name;
            await Singleton<DatabaseController>.Instance.SaveEditedJourney(_journey);
        }
    }
}
