/*
 * Picks the unit a gauge's value is shown in, from the gauge's content type and the user's
 * measurement preferences. Engine speed, fuel, trim and rudder angle, and voltage get a fixed
 * unit. Coolant temperature and oil pressure go through the overall metric or imperial setting
 * into one of two per-system tables. Depth has its own metric-or-imperial switch, and speed
 * follows the separate speed setting. Every switch throws ArgumentOutOfRangeException for a value
 * it does not list.
 */
using System;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared
{
    public static class GaugeValueUnitUtil
    {
        public static GaugeValueUnit GetGaugeValueUnit(this GaugeContentType contentType)
        {
            // Both preferences are read at the top of every call, even for fixed-unit gauges, so
            // the next call picks up a changed setting.
            var measuringUnit = UserSettings.PreferenceOverallMeasurementSystem;
            var speedUnit = UserSettings.PreferenceSpeedMeasurementSystem;

            switch (contentType)
            {
                case GaugeContentType.CoolantTemperature:
                    // Example: with the Imperial setting, CoolantTemperature goes through
                    // GetImperialGaugeValueUnit and gives Fahrenheit; with Metric it gives
                    // Celcius.
                    return GetGaugeValueUnitForMeasuringUnit(measuringUnit, contentType);
                case GaugeContentType.Depth:
                    return GetGaugeValueUnitForDepth(measuringUnit, contentType);
                case GaugeContentType.EngineSpeed:
                    return GaugeValueUnit.Rpm;
                case GaugeContentType.Fuel:
                    return GaugeValueUnit.Percentage;
                case GaugeContentType.OilPressure:
                    return GetGaugeValueUnitForMeasuringUnit(measuringUnit, contentType);
                case GaugeContentType.PowerTrim:
                    return GaugeValueUnit.Degrees;
                case GaugeContentType.PowerTrimRelative:
                    return GaugeValueUnit.PercentageFull;
                case GaugeContentType.RudderAngle:
                    return GaugeValueUnit.Degrees;
                case GaugeContentType.Speed:
                    // Speed ignores the overall setting, so a metric user can still see knots or
                    // mph.
                    return GetGaugeValueUnitForSpeedUnit(speedUnit);
                case GaugeContentType.Voltage:
                    return GaugeValueUnit.Volt;
                default:
                    // A content type with no case here throws, so a new GaugeContentType member
                    // needs a case added to this switch.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Routes by measurement system first and then by content type; only CoolantTemperature,
        /// OilPressure and Depth have entries in the per-system tables, and any other type throws.
        /// </summary>
        public static GaugeValueUnit GetGaugeValueUnitForMeasuringUnit(UserSettings.OverallMeasurementSystem measuringUnit, GaugeContentType contentType)
        {
            switch (measuringUnit)
            {
                case UserSettings.OverallMeasurementSystem.Metric:
                    return GetMetricGaugeValueUnit(contentType);
                case UserSettings.OverallMeasurementSystem.Imperial:
                    return GetImperialGaugeValueUnit(contentType);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static GaugeValueUnit GetGaugeValueUnitForSpeedUnit(UserSettings.SpeedMeasurementSystem speedUnit)
        {
            switch (speedUnit)
            {
                case UserSettings.SpeedMeasurementSystem.mph:
                    return GaugeValueUnit.Mph;
                case UserSettings.SpeedMeasurementSystem.kmh:
                    return GaugeValueUnit.Kmph;
                case UserSettings.SpeedMeasurementSystem.knots:
                    return GaugeValueUnit.Knots;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Depth comes from the overall setting alone: Metric gives Meters and Imperial gives Feet.
        /// </summary>
        private static GaugeValueUnit GetGaugeValueUnitForDepth(UserSettings.OverallMeasurementSystem measuringUnit, GaugeContentType contentType)
        {
            switch (measuringUnit)
            {
                case UserSettings.OverallMeasurementSystem.Metric:
                    return GaugeValueUnit.Meters;
                case UserSettings.OverallMeasurementSystem.Imperial:
                    return GaugeValueUnit.Feet;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Imperial table: Fahrenheit for coolant, Psi for oil pressure and Feet for depth.
        /// </summary>
        private static GaugeValueUnit GetImperialGaugeValueUnit(GaugeContentType contentType)
        {
            switch (contentType)
            {
                case GaugeContentType.CoolantTemperature:
                    return GaugeValueUnit.Fahrenheit;
                case GaugeContentType.OilPressure:
                    return GaugeValueUnit.Psi;
                case GaugeContentType.Depth:
                    return GaugeValueUnit.Feet;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Metric counterpart of the imperial table, with the same three content types.
        /// </summary>
        private static GaugeValueUnit GetMetricGaugeValueUnit(GaugeContentType contentType)
        {
            switch (contentType)
            {
                case GaugeContentType.CoolantTemperature:
                    return GaugeValueUnit.Celcius;
                case GaugeContentType.OilPressure:
                    return GaugeValueUnit.Kpa;
                case GaugeContentType.Depth:
                    return GaugeValueUnit.Meters;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
