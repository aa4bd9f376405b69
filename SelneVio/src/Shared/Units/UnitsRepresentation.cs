/*
 * Converts readings held in base units (m/s, °C, kPa, meters, liters, liters per kilometer, liters
 * per hour) into the user's chosen units and turns them into display strings and unit labels for
 * gauges, vessel status and trip computer views. The conversion methods return null for a null
 * input, and the formatting path runs from GetValue (rounding) to GetModifiedValue (string
 * formatting) to DefaultConvert. Several methods read static UserSettings preferences each time
 * they are called, so their results follow the current settings. Trip computer values take a port
 * and a starboard reading, combine them first, and only then convert and format the result. Enum
 * members a method does not handle fall back to 0, "-" or the unchanged value, or throw
 * ArgumentOutOfRangeException, depending on the method.
 */
using System;
using System.Linq;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared.Units
{
    /// <summary>
    /// Holds only static members and nested enums, so callers use it without creating an instance.
    /// </summary>
    public class UnitsRepresentation
    {
        /// <summary>
        /// Converts m/s to the requested speedunit.
        /// </summary>
        public static double? GetConvertedSpeed(double? speedInMeterPerSecond, UserSettings.SpeedMeasurementSystem requestedUnit) {
            if (!speedInMeterPerSecond.HasValue) {
                return null;
            }

            // Starts at 0, so a SpeedMeasurementSystem member not listed below returns 0 rather
            // than null or the input speed.
            double convertedSpeed = 0;

            switch (requestedUnit) {
                case UserSettings.SpeedMeasurementSystem.kmh:
                    // 1 m/s is 3.6 km/h, so 10 m/s returns 36.
                    convertedSpeed = speedInMeterPerSecond.Value * 3.6;
                    break;
                case UserSettings.SpeedMeasurementSystem.knots:
                    // The knots and mph factors are per m/s. For example, 10 m/s gives about 19.44
                    // kn or 22.37 mph.
                    convertedSpeed = speedInMeterPerSecond.Value * 1.94384449;
                    break;
                case UserSettings.SpeedMeasurementSystem.mph:
                    convertedSpeed = speedInMeterPerSecond.Value * 2.23693629;
                    break;
            }

            return (convertedSpeed);
        }

        /// <summary>
        /// Converts the temperature to imperial system.
        /// </summary>
        public static double? GetConvertedTemperature(double? temperatureInCelcius, UserSettings.OverallMeasurementSystem measuringUnit) {
            if (!temperatureInCelcius.HasValue) {
                return null;
            }

            // Only Imperial converts. Any other system returns the Celsius value unchanged.
            if (measuringUnit == UserSettings.OverallMeasurementSystem.Imperial) {
                // Fahrenheit is Celsius times 1.8 plus 32, so 20 °C gives 36 + 32 = 68 °F.
                double? convertedTemperature = temperatureInCelcius * 1.8;
                const int temperatureOffset = 32;

                return (convertedTemperature + temperatureOffset);
            }

            return temperatureInCelcius;
        }

        /// <summary>
        /// Converts the pressure to imperial system.
        /// </summary>
        public static double? GetConvertedPressure(double? pressureInKpa, UserSettings.OverallMeasurementSystem measuringUnit) {
            if (!pressureInKpa.HasValue) {
                return null;
            }

            // Only Imperial converts, to psi. For example, 100 kPa gives about 14.5 psi. Any other
            // system returns kPa unchanged.
            if (measuringUnit == UserSettings.OverallMeasurementSystem.Imperial) {
                return (pressureInKpa * 0.145037738);
            }

            return pressureInKpa;
        }

        /// <summary>
        /// Converts meters to requested unit.
        /// </summary>
        public static double? GetConvertedDistance(double? distanceInMeters, Unit requestedUnit) {
            if (!distanceInMeters.HasValue) {
                return null;
            }

            // Starts at 0, so a Unit with no case below, such as Unit.Hours, returns 0 instead of
            // the input.
            double? result = 0;

            switch (requestedUnit) {
                case Unit.Kilometers:
                    // For example, 12500 m gives 12.5 km, about 7.77 miles, about 6.75 nm or about
                    // 41010 ft.
                    result = distanceInMeters / 1000;
                    break;
                case Unit.Miles:
                    result = distanceInMeters * 0.000621371192;
                    break;
                case Unit.Nm:
                    result = distanceInMeters * 0.000539956803;
                    break;
                case Unit.Feet:
                    result = distanceInMeters * 3.2808399;
                    break;
                case Unit.Meters:
                    result = distanceInMeters;
                    break;
            }

            return (result);
        }

        /// <summary>
        /// Converts liters to requested unit.
        /// </summary>
        public static double? GetConvertedFluid(double? fluidInLiters, Unit requestedUnit) {
            if (!fluidInLiters.HasValue) {
                return null;
            }

            // Only Gallons converts. For example, 50 L gives about 13.2 gallons. Every other Unit
            // returns the liter value unchanged.
            if (requestedUnit == Unit.Gallons) {
                return (fluidInLiters * 0.264172052);
            }

            return fluidInLiters;
        }

        /// <summary>
        /// Converts liters/kilometer to requested unit.
        /// </summary>
        public static double? GetConvertedFuelEconomy(double? economyInLitersPerKilometer, Unit requestedUnit) {
            if (!economyInLitersPerKilometer.HasValue) {
                return null;
            }

            double? result = 0;

            switch (requestedUnit) {
                case Unit.LitersPerNauticalMile:
                    // One nautical mile is 1.852 km, so 0.1 L/km becomes 0.1852 L/nm.
                    result = economyInLitersPerKilometer * 1.852;
                    break;
                case Unit.MilesPerGallon:
                    // A zero input returns 0 here instead of dividing by zero.
                    if (economyInLitersPerKilometer != 0 && economyInLitersPerKilometer.HasValue) {
                        // Miles per gallon is the inverse of consumption. For example, 0.1 L/km
                        // gives 10 km/L, times 2.35214583 is about 23.52 mpg.
                        double? inverse = 1.0 / economyInLitersPerKilometer;
                        result = inverse * 2.35214583;
                    }
                    else {
                        return 0;
                    }

                    break;
                case Unit.GallonsPerKilometer:
                    // Like the mpg case, a zero input returns 0 directly.
                    if (economyInLitersPerKilometer != 0 && economyInLitersPerKilometer.HasValue) {
                        result = economyInLitersPerKilometer * 0.264172;
                    }
                    else {
                        return 0;
                    }
                    break;
                // Any other Unit, such as LitersPerKilometer, returns the input unchanged.
                default:
                    result = economyInLitersPerKilometer;
                    break;
            }

            return (result);
        }

        /// <summary>
        /// Converts liters/hour to requested unit.
        /// </summary>
        public static double? GetConvertedFuelRate(double? fuelRateInLitersPerHour, Unit requestedUnit) {
            if (!fuelRateInLitersPerHour.HasValue) {
                return null;
            }

            // Only GallonsPerHour converts. For example, 20 L/h gives about 5.28 gph. Any other
            // Unit returns liters per hour unchanged.
            if (requestedUnit == Unit.GallonsPerHour) {
                return (fuelRateInLitersPerHour * 0.264172052);
            }

            return fuelRateInLitersPerHour;
        }

        /// <summary>
        /// Rounds a raw value before GetModifiedValue formats it. A null content type, and any type
        /// with no case below, returns the value untouched.
        /// </summary>
        public static float GetValue(float value, ContentType? contentType) {
            if (!contentType.HasValue) {
                return (value);
            }

            switch (contentType) {
                case ContentType.Speed:
                    // Below 10 a speed or depth keeps one decimal. Math.Round with no mode rounds
                    // halves to even, so 7.46 gives 7.5. Values of 10 and above are not rounded
                    // here. Negative values also fall under this check.
                    if (value < 10) {
                        return (float) Math.Round(value, 1);
                    }

                    return (value);
                case ContentType.Depth:
                    if (value < 10) {
                        return (float) Math.Round(value, 1);
                    }

                    return (value);
                case ContentType.CoolantTemperature:
                    return (value);
                case ContentType.Voltage:
                    // Voltage is always rounded to one decimal, for example 12.64 to 12.6.
                    return (float) Math.Round(value, 1);
                case ContentType.Fuel:
                    // Fuel is rounded to a whole number with halves away from zero, so 42.5 gives
                    // 43 where the default mode would give 42.
                    return (float) Math.Round(value, 0, MidpointRounding.AwayFromZero);
                default:
                    return (value);
            }
        }

        /// <summary>
        /// Turns a value into its display string. It first rounds through GetValue, then picks a
        /// format for the content type. A null content type, and any type with no case below, uses
        /// DefaultConvert.
        /// </summary>
        public static string GetModifiedValue(float value, ContentType? contentType) {
            float modifiedValue = GetValue(value, contentType);

            if (!contentType.HasValue) {
                return DefaultConvert(modifiedValue);
            }

            switch (contentType) {
                case ContentType.EngineSpeed:
                    // The int cast truncates toward zero, so 2345.9 becomes 2345 before RoundOff
                    // is applied.
                    return ((int) modifiedValue).RoundOff().ToString();
                case ContentType.Depth:
                case ContentType.Speed:
                case ContentType.FuelEconomy:
                case ContentType.DistanceToEmpty:
                case ContentType.AverageFuelEconomy:
                case ContentType.TimeToEmpty:
                case ContentType.TripDistance:
                case ContentType.FuelUsed:
                case ContentType.FuelRate:
                case ContentType.AverageFuelRate:
                    // Values below 10, including negative ones, show one decimal. For example,
                    // 7.46 shows as "7.5". A NumberFormatInfo with "." as the separator keeps the
                    // dot whatever the current culture is. Values of 10 and above go through
                    // DefaultConvert with no decimals.
                    if (modifiedValue < 10) {
                        System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
                        nfi.NumberDecimalSeparator = ".";
                        return modifiedValue.ToString("F1", nfi);
                    }

                    return DefaultConvert(modifiedValue);
                case ContentType.CoolantTemperature:
                    return DefaultConvert(modifiedValue);
                case ContentType.Voltage:
                    // Voltage always shows one decimal with a "." separator, for example 12.6 as
                    // "12.6".
                    System.Globalization.NumberFormatInfo numberFormatInfo = new System.Globalization.NumberFormatInfo();
                    numberFormatInfo.NumberDecimalSeparator = ".";
                    return modifiedValue.ToString("F1", numberFormatInfo);
                case ContentType.Fuel:
                    // The value is already a whole number from GetValue, so "F0" adds no further
                    // rounding. For example, 43 becomes "43".
                    return modifiedValue.ToString("F0");
                case ContentType.RudderAngle:
                    // The sign is dropped before formatting, so -15.4 and 15.4 both show as "15".
                    return DefaultConvert(Math.Abs(modifiedValue));
                default:
                    return DefaultConvert(modifiedValue);
            }
        }

        /// <summary>
        /// "F0" rounds to a whole number and uses the current culture's formatting.
        /// </summary>
        private static string DefaultConvert(float value) {
            return (value.ToString("F0"));
        }

        /// <summary>
        /// Only Hours has a long label. Every other Unit throws.
        /// </summary>
        public static string GetUnitLongString(Unit unit) {
            switch (unit) {
                case Unit.Hours:
                    return "hours";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns the short label for a Unit. PercentageFull and Unknown have no case here and
        /// throw, so callers must map them first, as GetGaugeUnitShortString does for
        /// PercentageFull.
        /// </summary>
        public static string GetUnitShortString(Unit unit) {
            switch (unit) {
                case Unit.Kmph:
                    return "km/h";
                case Unit.Mph:
                    return "mph";
                case Unit.Knots:
                    return "kn";
                case Unit.Rpm:
                    return "rpm";
                case Unit.Kpa:
                    return "kpa";
                case Unit.Psi:
                    return "psi";
                case Unit.Volt:
                    return "V";
                case Unit.Liters:
                    return "l";
                case Unit.Percentage:
                    return "%";
                case Unit.Celcius:
                    return "°C";
                case Unit.Fahrenheit:
                    return "°F";
                case Unit.Meters:
                    return "m";
                case Unit.Kilometers:
                    return "km";
                case Unit.Miles:
                    return "miles";
                case Unit.Feet:
                    return "ft";
                case Unit.Degrees:
                    return "°";
                case Unit.Days:
                    return "d";
                case Unit.Hours:
                    return "h";
                case Unit.Minutes:
                    return "min";
                case Unit.Nm:
                    return "nm";
                case Unit.LitersPerNauticalMile:
                    return "l/nm";
                case Unit.LitersPerKilometer:
                    return "l/km";
                case Unit.MilesPerGallon:
                    return "mpg";
                case Unit.LitersPerHour:
                    return "l/h";
                case Unit.GallonsPerHour:
                    return "gph";
                case Unit.Gallons:
                    return "g";
                case Unit.GallonsPerKilometer:
                    return "g/km";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gives the gauge top speed in the chosen unit by converting a fixed m/s value and
        /// rounding it. 33.3333333 m/s gives 120 km/h, 26.8224 m/s gives 60 mph and 30.8666667 m/s
        /// gives 60 kn. An unlisted system returns 0.
        /// </summary>
        private static float GetMaximumDisplayValueForBoatSpeed(UserSettings.SpeedMeasurementSystem speedUnit) {
            switch (speedUnit) {
                case UserSettings.SpeedMeasurementSystem.kmh:
                    // .Value is safe because GetConvertedSpeed only returns null for a null input,
                    // and a constant is passed here.
                    return (float) Math.Round((GetConvertedSpeed(33.3333333, speedUnit)).Value);
                case UserSettings.SpeedMeasurementSystem.mph:
                    return (float) Math.Round((GetConvertedSpeed(26.8224, speedUnit)).Value);
                case UserSettings.SpeedMeasurementSystem.knots:
                    return (float) Math.Round((GetConvertedSpeed(30.8666667, speedUnit)).Value);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns a fixed scale of 1000 for Metric and 150 for Imperial. Any other system gets 0.
        /// </summary>
        private static float GetMaximumDisplayValueForOilPressure(UserSettings.OverallMeasurementSystem measuringUnit) {
            switch (measuringUnit) {
                case UserSettings.OverallMeasurementSystem.Metric:
                    return (1000.0f);
                case UserSettings.OverallMeasurementSystem.Imperial:
                    return (150.0f);
            }

            return 0;
        }

        private static float GetMaximumDisplayValueForCoolantTemperature(UserSettings.OverallMeasurementSystem measuringUnit) {
            switch (measuringUnit) {
                case UserSettings.OverallMeasurementSystem.Metric:
                    // Passing Metric makes GetConvertedTemperature return its input unchanged, so
                    // this yields 100. Imperial uses a fixed 250, and any other system gets 0.
                    return ((float) Math.Round((GetConvertedTemperature(100, measuringUnit)).Value));
                case UserSettings.OverallMeasurementSystem.Imperial:
                    return (250);
            }

            return 0;
        }

        /// <summary>
        /// Gives the top of the display scale for each content type, reading the user's speed or
        /// overall measurement system where the scale depends on units. The trip computer types
        /// have no maximum and throw, as does any unlisted member.
        /// </summary>
        private static float GetMaximumDisplayValue(ContentType contentType) {
            switch (contentType) {
                case ContentType.Speed:
                    return (GetMaximumDisplayValueForBoatSpeed(UserSettings.PreferenceSpeedMeasurementSystem));
                case ContentType.EngineSpeed:
                    return (60.0f);
                case ContentType.OilPressure:
                    return (GetMaximumDisplayValueForOilPressure(UserSettings.PreferenceOverallMeasurementSystem));
                case ContentType.Voltage:
                    return (30.0f);
                case ContentType.Fuel:
                    return (100.0f);
                case ContentType.Depth:
                    // float.MaxValue gives depth and engine hours an effectively unbounded scale.
                    return (float.MaxValue);
                case ContentType.PowerTrim:
                    return (300.0f);
                case ContentType.PowerTrimRelative:
                    return (100.0f);
                case ContentType.CoolantTemperature:
                    return (GetMaximumDisplayValueForCoolantTemperature(UserSettings.PreferenceOverallMeasurementSystem));
                case ContentType.EngineHours:
                    return (float.MaxValue);
                case ContentType.RudderAngle:
                    return (90.0f);
                case ContentType.FuelEconomy:
                case ContentType.DistanceToEmpty:
                case ContentType.AverageFuelEconomy:
                case ContentType.TimeToEmpty:
                case ContentType.TripDistance:
                case ContentType.FuelUsed:
                case ContentType.FuelRate:
                case ContentType.AverageFuelRate:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Maps a gauge unit to the matching Unit label, so the labels live in one place.
        /// Percentage and PercentageFull both show "%". Any gauge unit without a case shows "-"
        /// instead of throwing.
        /// </summary>
        public static string GetGaugeUnitShortString(GaugeValueUnit unit) {
            switch (unit) {
                case GaugeValueUnit.Kmph:
                    return GetUnitShortString(Unit.Kmph);
                case GaugeValueUnit.Mph:
                    return GetUnitShortString(Unit.Mph);
                case GaugeValueUnit.Knots:
                    return GetUnitShortString(Unit.Knots);
                case GaugeValueUnit.Rpm:
                    return GetUnitShortString(Unit.Rpm);
                case GaugeValueUnit.Kpa:
                    return GetUnitShortString(Unit.Kpa);
                case GaugeValueUnit.Psi:
                    return GetUnitShortString(Unit.Psi);
                case GaugeValueUnit.Volt:
                    return GetUnitShortString(Unit.Volt);
                case GaugeValueUnit.Percentage:
                case GaugeValueUnit.PercentageFull:
                    return GetUnitShortString(Unit.Percentage);
                case GaugeValueUnit.Celcius:
                    return GetUnitShortString(Unit.Celcius);
                case GaugeValueUnit.Fahrenheit:
                    return GetUnitShortString(Unit.Fahrenheit);
                case GaugeValueUnit.Meters:
                    return GetUnitShortString(Unit.Meters);
                case GaugeValueUnit.Feet:
                    return GetUnitShortString(Unit.Feet);
                case GaugeValueUnit.Degrees:
                    return GetUnitShortString(Unit.Degrees);
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Applies the same rounding as the ContentType overload for the six gauge types that have
        /// a ContentType match. All other gauge types, and null, return the value unchanged.
        /// </summary>
        public static float GetValue(float value, GaugeContentType? contentType) {
            if (!contentType.HasValue) {
                return value;
            }

            switch (contentType) {
                case GaugeContentType.EngineSpeed:
                    return (GetValue(value, ContentType.EngineSpeed));
                case GaugeContentType.Speed:
                    return (GetValue(value, ContentType.Speed));
                case GaugeContentType.Depth:
                    return (GetValue(value, ContentType.Depth));
                case GaugeContentType.CoolantTemperature:
                    return (GetValue(value, ContentType.CoolantTemperature));
                case GaugeContentType.Voltage:
                    return (GetValue(value, ContentType.Voltage));
                case GaugeContentType.Fuel:
                    return (GetValue(value, ContentType.Fuel));
                default:
                    return value;
            }
        }

        /// <summary>
        /// Speed, OilPressure and CoolantTemperature call the unit-aware helpers directly. The
        /// other listed types delegate to the private overload, and none of them reach its throwing
        /// branch. Any other gauge type gets a default scale of 50.
        /// </summary>
        public static float GetMaximumDisplayValue(GaugeContentType contentType) {
            switch (contentType) {
                case GaugeContentType.Speed:
                    return (GetMaximumDisplayValueForBoatSpeed(UserSettings.PreferenceSpeedMeasurementSystem));
                case GaugeContentType.EngineSpeed:
                    return (GetMaximumDisplayValue(ContentType.EngineSpeed));
                case GaugeContentType.OilPressure:
                    return (GetMaximumDisplayValueForOilPressure(UserSettings.PreferenceOverallMeasurementSystem));
                case GaugeContentType.Voltage:
                    return (GetMaximumDisplayValue(ContentType.Voltage));
                case GaugeContentType.Fuel:
                    return (GetMaximumDisplayValue(ContentType.Fuel));
                case GaugeContentType.Depth:
                    return (GetMaximumDisplayValue(ContentType.Depth));
                case GaugeContentType.PowerTrim:
                    return (GetMaximumDisplayValue(ContentType.PowerTrim));
                case GaugeContentType.PowerTrimRelative:
                    return (GetMaximumDisplayValue(ContentType.PowerTrimRelative));
                case GaugeContentType.CoolantTemperature:
                    return (GetMaximumDisplayValueForCoolantTemperature(UserSettings.PreferenceOverallMeasurementSystem));
                case GaugeContentType.RudderAngle:
                    return (GetMaximumDisplayValue(ContentType.RudderAngle));
                default:
                    return 50.0f;
            }
        }

        /// <summary>
        /// A null value shows "-". The precomputed modifiedValue is used only for a null content
        /// type and for the default branch. The listed cases pass the raw value to
        /// GetModifiedValue, which applies the same GetValue rounding itself.
        /// </summary>
        public static string GetDisplayValue(float? value, GaugeContentType? contentType) {
            if (!value.HasValue) {
                return ("-");
            }

            float modifiedValue = GetValue(value.Value, contentType);

            if (!contentType.HasValue) {
                return DefaultConvert(modifiedValue);
            }

            switch (contentType) {
                case GaugeContentType.Speed:
                    return (GetModifiedValue(value.Value, ContentType.Speed));
                case GaugeContentType.Depth:
                    return (GetModifiedValue(value.Value, ContentType.Depth));
                case GaugeContentType.EngineSpeed:
                    return (GetModifiedValue(value.Value, ContentType.EngineSpeed));
                case GaugeContentType.CoolantTemperature:
                    return (GetModifiedValue(value.Value, ContentType.CoolantTemperature));
                case GaugeContentType.Voltage:
                    return (GetModifiedValue(value.Value, ContentType.Voltage));
                case GaugeContentType.Fuel:
                    return (GetModifiedValue(value.Value, ContentType.Fuel));
                case GaugeContentType.RudderAngle:
                    return (GetModifiedValue(value.Value, ContentType.RudderAngle));
                default:
                    return DefaultConvert(modifiedValue);
            }
        }

        /// <summary>
        /// Formats a vessel status value. A null value or null content type returns "-", and a
        /// content type other than Fuel or EngineHours throws.
        /// </summary>
        public static string GetValue(float? value, VesselStatusContentType? contentType) {
            if (!value.HasValue || !contentType.HasValue) {
                return ("-");
            }

            switch (contentType.Value) {
                case VesselStatusContentType.Fuel:
                    return (GetModifiedValue(value.Value, ContentType.Fuel));
                case VesselStatusContentType.EngineHours:
                    // EngineHours has no case in either ContentType switch, so it is not rounded
                    // first and is then formatted with "F0". For example, 1234.6 shows as "1235".
                    return (GetModifiedValue(value.Value, ContentType.EngineHours));
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Fuel always uses "%". EngineHours uses "h" for Short and "hours" for Long. Any other
        /// combination throws.
        /// </summary>
        public static string GetUnit(VesselStatusContentType contentType, UnitLength unitLength) {
            switch (contentType) {
                case VesselStatusContentType.Fuel:
                    return (GetUnitShortString(Unit.Percentage));
                case VesselStatusContentType.EngineHours:
                    switch (unitLength) {
                        case UnitLength.Short:
                            return (GetUnitShortString(Unit.Hours));
                        case UnitLength.Long:
                            return (GetUnitLongString(Unit.Hours));
                    }

                    throw new ArgumentOutOfRangeException();
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Joins the value and the short unit with a space. For example, fuel 42.5 gives "43 %" and
        /// engine hours 1234.6 gives "1235 h". If either input is null, it returns just "-" with no
        /// unit.
        /// </summary>
        public static string GetValueAndUnit(float? value, VesselStatusContentType? contentType) {
            if (!value.HasValue || !contentType.HasValue) {
                return ("-");
            }

            return (GetValue(value, contentType) + " " + GetUnit(contentType.Value, UnitLength.Short));
        }

        /// <summary>
        /// Produces the same string as GetValueAndUnit for Fuel. For example, 42.5 gives "43 %".
        /// </summary>
        public static string GetFuelLevelDisplayValue(float? value) {
            if (!value.HasValue) {
                return ("-");
            }

            return (GetModifiedValue(value.Value, ContentType.Fuel) + " " + GetUnitShortString(Unit.Percentage));
        }

        /// <summary>
        /// The fuel maximum is 100, so this returns "100 %".
        /// </summary>
        public static string GetFuelMaximumDisplayValue() {
            float value = GetMaximumDisplayValue(ContentType.Fuel);

            return GetValueAndUnit(value, VesselStatusContentType.Fuel);
        }

        /// <summary>
        /// Public entry point that hands the two engine readings to the private GetValue, which
        /// combines, converts and formats them.
        /// </summary>
        public static string GetTripComputerValueFor(TripComputerContentType contentType, float? portValue,
            float? starboardValue) {
            return (GetValue(contentType, portValue, starboardValue));
        }

        /// <summary>
        /// Picks the label from the user's preferred units at call time. TimeToEmpty always uses
        /// "hours". A preferred Unit with no short label, such as Unknown, makes GetUnitShortString
        /// throw.
        /// </summary>
        public static string GetTripComputerUnitFor(TripComputerContentType contentType) {
            switch (contentType) {
                case TripComputerContentType.DistanceToEmpty:
                    return GetUnitShortString(UserSettings.PreferenceDistanceUnit);
                case TripComputerContentType.FuelEconomy:
                    return GetUnitShortString(UserSettings.PreferenceFuelEconomyUnit);
                case TripComputerContentType.AverageFuelEconomy:
                    return GetUnitShortString(UserSettings.PreferenceFuelEconomyUnit);
                case TripComputerContentType.TimeToEmpty:
                    return GetUnitLongString(Unit.Hours);
                case TripComputerContentType.TripDistance:
                    return GetUnitShortString(UserSettings.PreferenceDistanceUnit);
                case TripComputerContentType.FuelUsed:
                    return GetUnitShortString(UserSettings.PreferenceFluidUnit);
                case TripComputerContentType.FuelRate:
                    return GetUnitShortString(UserSettings.PreferenceFuelRateUnit);
                case TripComputerContentType.AverageFuelRate:
                    return GetUnitShortString(UserSettings.PreferenceFuelRateUnit);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The port and starboard readings are combined first, so the min, max, sum or reciprocal
        /// sum is taken in the source units. The result is then converted to the preferred unit and
        /// finally formatted.
        /// </summary>
        private static string GetValue(TripComputerContentType contentType, float? portValue, float? starboardValue) {
            float? combinedValue = GetCombinedTripComputerValue(contentType, portValue, starboardValue);

            switch (contentType) {
                case TripComputerContentType.DistanceToEmpty:
                    // The combined distance is multiplied by 1000 before the meters-based
                    // converter is called. For example, 12.5 becomes 12500 m, which shows as 12.5
                    // km or about 7.77 miles.
                    combinedValue = (float?) GetConvertedDistance(combinedValue * 1000,
                        UserSettings.PreferenceDistanceUnit);

                    break;
                case TripComputerContentType.FuelEconomy:
                    // The double? result is narrowed back to float?. A null combined value stays
                    // null through every converter and ends as "-" below.
                    combinedValue = (float?) GetConvertedFuelEconomy(combinedValue,
                        UserSettings.PreferenceFuelEconomyUnit);

                    break;
                case TripComputerContentType.AverageFuelEconomy:
                    combinedValue = (float?) GetConvertedFuelEconomy(combinedValue,
                        UserSettings.PreferenceFuelEconomyUnit);

                    break;
                case TripComputerContentType.TripDistance:
                    combinedValue = (float?) GetConvertedDistance(combinedValue * 1000,
                        UserSettings.PreferenceDistanceUnit);

                    break;
                case TripComputerContentType.FuelUsed:
                    combinedValue = (float?) GetConvertedFluid(combinedValue, UserSettings.PreferenceFluidUnit);

                    break;
                case TripComputerContentType.FuelRate:
                    combinedValue = (float?) GetConvertedFuelRate(combinedValue, UserSettings.PreferenceFuelRateUnit);

                    break;
                case TripComputerContentType.AverageFuelRate:
                    combinedValue = (float?) GetConvertedFuelRate(combinedValue, UserSettings.PreferenceFuelRateUnit);

                    break;
            }

            // TimeToEmpty skips the conversion switch and is formatted in its combined form.
            if (!combinedValue.HasValue) {
                return ("-");
            }

            switch (contentType) {
                case TripComputerContentType.DistanceToEmpty:
                    return (GetModifiedValue(combinedValue.Value, ContentType.DistanceToEmpty));
                case TripComputerContentType.FuelEconomy:
                    return (GetModifiedValue(combinedValue.Value, ContentType.FuelEconomy));
                case TripComputerContentType.AverageFuelEconomy:
                    return (GetModifiedValue(combinedValue.Value, ContentType.AverageFuelEconomy));
                case TripComputerContentType.TimeToEmpty:
                    return (GetModifiedValue(combinedValue.Value, ContentType.TimeToEmpty));
                case TripComputerContentType.TripDistance:
                    return (GetModifiedValue(combinedValue.Value, ContentType.TripDistance));
                case TripComputerContentType.FuelUsed:
                    return (GetModifiedValue(combinedValue.Value, ContentType.FuelUsed));
                case TripComputerContentType.FuelRate:
                    return (GetModifiedValue(combinedValue.Value, ContentType.FuelRate));
                case TripComputerContentType.AverageFuelRate:
                    return (GetModifiedValue(combinedValue.Value, ContentType.AverageFuelRate));
            }

            // Only reached for a TripComputerContentType member that none of the cases above
            // handles.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Reduces the optional port and starboard readings to one value. If both are null, the
        /// result is null. Otherwise only the readings that have a value take part, so a single
        /// engine's reading passes through the min, max or sum as it is.
        /// </summary>
        private static float? GetCombinedTripComputerValue(TripComputerContentType contentType, float? portValue,
            float?
                starboardValue) {
            float?[] sourceValues = new float?[] { portValue, starboardValue };
            var sourceValuesWithValues = sourceValues.Where(f => f.HasValue);

            if (!sourceValuesWithValues.Any()) {
                return (null);
            }

            float? combinedValue = null;

            switch (contentType) {
                case TripComputerContentType.DistanceToEmpty:
                case TripComputerContentType.TimeToEmpty:
                    // Distance and time to empty take the smaller reading. For example, port 40
                    // and starboard 55 give 40.
                    combinedValue = sourceValuesWithValues.Min();

                    break;
                case TripComputerContentType.TripDistance:
                    // Trip distance takes the larger reading. For example, 12.1 and 11.8 give
                    // 12.1.
                    combinedValue = sourceValuesWithValues.Max();

                    break;
                case TripComputerContentType.FuelEconomy:
                case TripComputerContentType.AverageFuelEconomy:
                    float inverseFuelEconomySum = 0;

                    // Adds the reciprocals of the non-zero readings and returns that sum, without
                    // inverting it again. For example, 0.5 and 0.25 give 2 + 4 = 6. If every
                    // reading is 0, the result is 0.
                    foreach (float? fuelEconomyValue in sourceValuesWithValues) {
                        if (fuelEconomyValue != 0) {
                            inverseFuelEconomySum += 1 / fuelEconomyValue.Value;
                        }
                    }

                    combinedValue = inverseFuelEconomySum;

                    break;
                case TripComputerContentType.FuelRate:
                case TripComputerContentType.FuelUsed:
                case TripComputerContentType.AverageFuelRate:
                default:
                    // Rates and fuel used are added together. For example, 12 L/h and 15 L/h give
                    // 27 L/h.
                    combinedValue = sourceValuesWithValues.Sum();

                    break;
            }

            return (combinedValue);
        }

        /// <summary>
        /// Chooses between the short and long engine hours label in GetUnit.
        /// </summary>
        public enum UnitLength {
            Short,
            Long
        }

        /// <summary>
        /// Selects the rounding in GetValue, the formatting in GetModifiedValue and the scale in
        /// the private GetMaximumDisplayValue. The trip computer members have no maximum display
        /// value.
        /// </summary>
        public enum ContentType {
            EngineHours,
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
            FuelEconomy,
            DistanceToEmpty,
            AverageFuelEconomy,
            TimeToEmpty,
            TripDistance,
            FuelUsed,
            FuelRate,
            AverageFuelRate
        }

        /// <summary>
        /// Used both as a conversion target in the GetConverted methods and as the key for unit
        /// labels. PercentageFull and Unknown have no short label, and only Hours has a long one.
        /// </summary>
        public enum Unit {
            Kmph,
            Mph,
            Knots,
            Rpm,
            Kpa,
            Psi,
            Volt,
            Liters,
            Gallons,
            Percentage,
            PercentageFull,
            Celcius,
            Fahrenheit,
            Meters,
            Kilometers,
            Miles,
            Feet,
            Degrees,
            Days,
            Hours,
            Minutes,
            Nm,
            LitersPerNauticalMile,
            MilesPerGallon,
            LitersPerKilometer,
            LitersPerHour,
            GallonsPerHour,
            GallonsPerKilometer,
            Unknown
        }
    }
}
