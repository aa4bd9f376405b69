using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;
using Xunit;
using Unit = SelneVio.Shared.Units.UnitsRepresentation.Unit;

namespace SelneVio.Tests
{
    public class UnitsTests
    {
        [Fact]
        public void ConvertsToTheRequestedUnits()
        {
            Assert.Equal(19.4384449, UnitsRepresentation.GetConvertedSpeed(10, UserSettings.SpeedMeasurementSystem.knots).Value, 6);
            Assert.Equal(36, UnitsRepresentation.GetConvertedSpeed(10, UserSettings.SpeedMeasurementSystem.kmh).Value, 6);
            Assert.Equal(212, UnitsRepresentation.GetConvertedTemperature(100, UserSettings.OverallMeasurementSystem.Imperial).Value, 6);
            Assert.Equal(100, UnitsRepresentation.GetConvertedTemperature(100, UserSettings.OverallMeasurementSystem.Metric));
            Assert.Equal(1, UnitsRepresentation.GetConvertedDistance(1852, Unit.Nm).Value, 3);
            Assert.Equal(23.5214583, UnitsRepresentation.GetConvertedFuelEconomy(0.1, Unit.MilesPerGallon).Value, 6);
            Assert.Equal(0, UnitsRepresentation.GetConvertedFuelEconomy(0, Unit.MilesPerGallon));
            Assert.Null(UnitsRepresentation.GetConvertedFluid(null, Unit.Gallons));
            // Engine speed is shown to the nearest ten.
            Assert.Equal("1240", UnitsRepresentation.GetModifiedValue(1236.7f, UnitsRepresentation.ContentType.EngineSpeed));
        }

        [Fact]
        public void TripComputerCombinesBothEngines()
        {
            UserSettings.PreferenceOverallMeasurementSystem = UserSettings.OverallMeasurementSystem.Metric;
            UserSettings.PreferenceDistanceMeasurementSystem = UserSettings.DistanceMeasurementSystem.Metric;

            // Range and time to empty: the smaller; trip distance: the larger; rates and fuel used: the sum.
            Assert.Equal("12", UnitsRepresentation.GetTripComputerValueFor(TripComputerContentType.DistanceToEmpty, 12.4f, 40f));
            Assert.Equal("40", UnitsRepresentation.GetTripComputerValueFor(TripComputerContentType.TripDistance, 12.4f, 40f));
            Assert.Equal("27", UnitsRepresentation.GetTripComputerValueFor(TripComputerContentType.FuelRate, 12f, 15f));
            // One engine alone counts as it is; none gives "-".
            Assert.Equal("3.5", UnitsRepresentation.GetTripComputerValueFor(TripComputerContentType.TimeToEmpty, null, 3.5f));
            Assert.Equal("-", UnitsRepresentation.GetTripComputerValueFor(TripComputerContentType.FuelUsed, null, null));
            // Economies add their reciprocals: 1/0.5 + 1/0.25 = 6 (in the metric economy unit).
            Assert.Equal(6, float.Parse(UnitsRepresentation.GetTripComputerValueFor(TripComputerContentType.FuelEconomy, 0.5f, 0.25f), System.Globalization.CultureInfo.InvariantCulture), 1);

            UserSettings.PreferenceOverallMeasurementSystem = UserSettings.OverallMeasurementSystem.Imperial;
            Assert.Equal("26", UnitsRepresentation.GetTripComputerValueFor(TripComputerContentType.FuelUsed, 60f, 40f));
            UserSettings.PreferenceOverallMeasurementSystem = UserSettings.OverallMeasurementSystem.Metric;
        }
    }
}
