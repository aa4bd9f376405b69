/*
 * Holds the gauge and trip-computer enums plus the contracts that link a gauge screen to its
 * presenter. The presenter reports value and attribute changes and asks for a content picker
 * through MyViewPresenterDelegate. The view reports taps, content changes and appearance through
 * MyViewInterface. SignalAbstractions exposes vessel position, heading and speed readings as
 * nullable values alongside sensor-quality flags.
 */
using Coordinate = SelneVio.Shared.Coordinate;

namespace SelneVio.Shared
{
	/// <summary>
	/// The explicit values 0 to 7 fix each content type's integer, so reordering the members does
	/// not change them.
	/// </summary>
	public enum TripComputerContentType {
		FuelEconomy = 0,
		AverageFuelEconomy = 1,
		DistanceToEmpty = 2,
		TimeToEmpty = 3,
		TripDistance = 4,
		FuelUsed = 5,
		FuelRate = 6,
		AverageFuelRate = 7,
	};

	public enum TripComputerPosition
	{
		Left = 0,
		Right = 1,
		BottomLeft = 2,
		BottomRight = 3
	};

	public enum VesselStatusContentType
	{
		Fuel,
		EngineHours
	};

	public enum GaugeContentType
	{
		EngineSpeed,
		Fuel,
		OilPressure,
		CoolantTemperature,
		PowerTrim,
		PowerTrimRelative,
		Voltage,
		Depth,
		Speed,
		RudderAngle,
	};

	public enum GaugeNeedleStyle
	{
		Black,
		Green,
		Red
	};

	public enum GaugeStyle
	{
		Round5Segments,
		Round6Segments,
		Weighted,
		Overview,
		OverviewTwin
	};

	/// <summary>
	/// There are two large, three small and two square slots, matching the three kinds that
	/// GaugeType names.
	/// </summary>
	public enum GaugePosition
	{
		LargeGauge0,
		LargeGauge1,
		SmallGauge0,
		SmallGauge1,
		SmallGauge2,
		SquareGauge0,
		SquareGauge1
	};

	public enum GaugeType
	{
		Large,
		Small,
		Square
	};

	public enum GaugeValueUnit
	{
		Kmph,
		Mph,
		Knots,

		Rpm,
		Kpa,
		Psi,
		Volt,
		Percentage,
		PercentageFull,
		Celcius,
		Fahrenheit,
		Meters,
		Feet,
		Degrees,
		Unknown
	};

	public interface MyViewPresenterDelegate {
		void GaugeValueWasUpdated(MyViewPresenter presenter, GaugeAttributes[] attributes, GaugeValueUpdate update);
		void GaugeAttributesWasUpdated(MyViewPresenter presenter, GaugeAttributes newAttributes, GaugeAttributes oldAttributes);
		void PresentGaugeContentPicker(MyViewPresenter presenter, GaugeAttributes currentGaugeAttributes, GaugeContentType[] availableContentTypes);
	}

	public interface MyViewInterface {
		void DidTapGauge(GaugeAttributes gaugeAttributes);
		/// <summary>
		/// A gauge is identified by its GaugeType together with a uint index.
		/// </summary>
		void DidChangeContentTypeForGauge(GaugeContentType toContentType, GaugeType type, uint index);
		void ViewDidDisappear();
		void ViewDidAppear();
		GaugeAttributes[] GetVisibleGauges();
	}

    public interface SignalAbstractions
    {
        bool DonglePositionSensorGoodEnough { get; }
        bool DongleHeadingSensorGoodEnough { get; }
        bool DongleSpeedSensorGoodEnough { get; }
        /// <summary>
        /// The readings are double? so that a missing value can be told apart from zero.
        /// </summary>
        double? LatitudeWGS84VesselSignalValue { get; }
        double? LongitudeWGS84VesselSignalValue { get; }
        double? HeadingSignalValue { get; }
        double? BoatSpeedVesselSignalValue { get; }
        bool AnyPositionSensorGoodEnough { get; }
        System.Threading.Tasks.Task<Coordinate> LastKnownPositionOfVessel(string boatId); 
    }

    public enum SourceIfTwinNonEVC
    {
        Either,
        Port,
        Starboard
    }
}
