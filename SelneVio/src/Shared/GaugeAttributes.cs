/*
 * Describes how one gauge is drawn: its type, content, style, slot index, needle colours, scale
 * labels, unit and optional driveline state. Create dispatches on the content type to a builder
 * that takes the unit from GaugeValueUnitUtil and derives the needles from the driveline state.
 * The With methods copy the struct and replace chosen fields, returning the new value; arrays that
 * are not replaced stay shared between the copies. Equality and hashing cover every field, arrays
 * element by element.
 */
using System;
using System.Linq;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Shared
{
    /// <summary>
    /// As a struct, assignment copies every field, which is how the With methods return changed
    /// copies while the original value stays as it was.
    /// </summary>
    public struct GaugeAttributes : IEquatable<GaugeAttributes>
    {
        private GaugeType _type;
        private GaugeContentType _contentType;
        private GaugeStyle _style;
        private uint _index;
        private GaugeNeedleStyle[] _needleStyles;
        private string[] _values;
        private GaugeValueUnit _unit;
        /// <summary>
        /// Null means no driveline context and counts as one needle.
        /// </summary>
        private Driveline.DrivelineState? _drivelineState;

        public GaugeType Type => _type;

        public GaugeContentType ContentType => _contentType;

        public GaugeStyle Style => _style;

        public uint Index => _index;

        public GaugeNeedleStyle[] NeedleStyles => _needleStyles;

        public string[] Values => _values;

        public GaugeValueUnit Unit => _unit;

        public Driveline.DrivelineState? CurrentDrivelineState => _drivelineState;

        /// <summary>
        /// Only Large and Small count as circular; GetGaugeStyle treats every type other than
        /// Square as round.
        /// </summary>
        public bool IsCircularGauge => Type == GaugeType.Large || Type == GaugeType.Small;

        /// <summary>
        /// Reads the needle array, which every builder here fills; a default(GaugeAttributes) has
        /// null arrays and throws here.
        /// </summary>
        public bool ContainsMultipleNeedles => NeedleStyles.Length > 1;

        /// <summary>
        /// The arrays are stored by reference, so later changes to the caller's arrays show through
        /// this value.
        /// </summary>
        public GaugeAttributes(GaugeType type, GaugeContentType contentType, GaugeStyle style, uint index, GaugeNeedleStyle[] needleStyles, string[] values, GaugeValueUnit unit, Driveline.DrivelineState? drivelineState)
        {
            _type = type;
            _contentType = contentType;
            _style = style;
            _index = index;
            _needleStyles = needleStyles;
            _values = values;
            _unit = unit;
            _drivelineState = drivelineState;
        }

        /// <summary>
        /// The style argument is stored as given rather than derived with GetGaugeStyle; only
        /// WithDrivelineState recomputes it. Content types without a case return null.
        /// </summary>
        public static GaugeAttributes? Create(GaugeType type, GaugeContentType contentType, GaugeStyle style, uint index, string[] values, Driveline.DrivelineState? drivelineState)
        {
            switch (contentType)
            {
                // Speed, Depth and RudderAngle drop the driveline state and always get one black
                // needle with a null state.
                case GaugeContentType.Speed:
                    return GaugeAttributesForSpeed(type, style, index, values);
                case GaugeContentType.EngineSpeed:
                    return GaugeAttributesForEngineSpeed(type, style, index, values, drivelineState);
                case GaugeContentType.Fuel:
                    return GaugeAttributesForFuel(type, style, index, values, drivelineState);
                case GaugeContentType.OilPressure:
                    return GaugeAttributesForOilPressure(type, style, index, values, drivelineState);
                case GaugeContentType.CoolantTemperature:
                    return GaugeAttributesForCoolantTemperature(type, style, index, values, drivelineState);
                case GaugeContentType.PowerTrim:
                    return GaugeAttributesForPowerTrim(type, style, index, values, drivelineState);
                case GaugeContentType.PowerTrimRelative:
                    return GaugeAttributesForPowerTrimRelative(type, style, index, values, drivelineState);
                case GaugeContentType.Voltage:
                    return GaugeAttributesForVoltage(type, style, index, values, drivelineState);
                case GaugeContentType.Depth:
                    return GaugeAttributesForDepth(type, style, index, values);
                case GaugeContentType.RudderAngle:
                    return GaugeAttributesForRudderAngle(type, style, index, values);
            }
            return null;
        }

        /// <summary>
        /// Recomputes needles and style from the new state and keeps values and unit; for example a
        /// Square EngineSpeed gauge given Twin gets Red and Green needles and OverviewTwin. This
        /// applies to any content, so a Speed gauge passed a twin state here also receives two
        /// needles.
        /// </summary>
        public GaugeAttributes WithDrivelineState(Driveline.DrivelineState drivelineState)
        {
            var value = this;
            // value is a copy of this, so these assignments leave the receiver unchanged.
            value._drivelineState = drivelineState;
            value._needleStyles = GaugeNeedleStyles(drivelineState);
            value._style = GetGaugeStyle(_type, _contentType, drivelineState);
            return value;
        }

        /// <summary>
        /// Unit and scale labels are replaced together from the arguments; needles, style and
        /// driveline state are kept.
        /// </summary>
        public GaugeAttributes WithSpeedUnit(UserSettings.SpeedMeasurementSystem speedUnit, string[] values)
        {
            var value = this;
            value._unit = GaugeValueUnitUtil.GetGaugeValueUnitForSpeedUnit(speedUnit);
            value._values = values;
            return value;
        }

        public GaugeAttributes WithMeasuringUnit(UserSettings.OverallMeasurementSystem measuringUnit, string[] values)
        {
            var value = this;
            // The content type goes in because the unit for a measuring system is looked up per
            // content.
            value._unit = GaugeValueUnitUtil.GetGaugeValueUnitForMeasuringUnit(measuringUnit, _contentType);
            value._values = values;
            return value;
        }

        private static GaugeAttributes GaugeAttributesForSpeed(GaugeType type, GaugeStyle style, uint index, string[] values)
        {
            var contentType = GaugeContentType.Speed;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(null), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), null);
        }

        private static GaugeAttributes GaugeAttributesForEngineSpeed(GaugeType type, GaugeStyle style, uint index, string[] values, Driveline.DrivelineState? drivelineState)
        {
            var contentType = GaugeContentType.EngineSpeed;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(drivelineState), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), drivelineState);
        }

        private static GaugeAttributes GaugeAttributesForFuel(GaugeType type, GaugeStyle style, uint index, string[] values, Driveline.DrivelineState? drivelineState)
        {
            var contentType = GaugeContentType.Fuel;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(drivelineState), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), drivelineState);
        }

        private static GaugeAttributes GaugeAttributesForOilPressure(GaugeType type, GaugeStyle style, uint index, string[] values, Driveline.DrivelineState? drivelineState)
        {
            var contentType = GaugeContentType.OilPressure;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(drivelineState), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), drivelineState);
        }

        private static GaugeAttributes GaugeAttributesForCoolantTemperature(GaugeType type, GaugeStyle style, uint index, string[] values, Driveline.DrivelineState? drivelineState)
        {
            var contentType = GaugeContentType.CoolantTemperature;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(drivelineState), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), drivelineState);
        }

        private static GaugeAttributes GaugeAttributesForPowerTrim(GaugeType type, GaugeStyle style, uint index, string[] values, Driveline.DrivelineState? drivelineState)
        {
            var contentType = GaugeContentType.PowerTrim;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(drivelineState), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), drivelineState);
        }

        private static GaugeAttributes GaugeAttributesForPowerTrimRelative(GaugeType type, GaugeStyle style, uint index, string[] values, Driveline.DrivelineState? drivelineState)
        {
            var contentType = GaugeContentType.PowerTrimRelative;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(drivelineState), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), drivelineState);
        }

        private static GaugeAttributes GaugeAttributesForVoltage(GaugeType type, GaugeStyle style, uint index, string[] values, Driveline.DrivelineState? drivelineState)
        {
            var contentType = GaugeContentType.Voltage;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(drivelineState), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), drivelineState);
        }

        private static GaugeAttributes GaugeAttributesForDepth(GaugeType type, GaugeStyle style, uint index, string[] values)
        {
            var contentType = GaugeContentType.Depth;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(null), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), null);
        }

        private static GaugeAttributes GaugeAttributesForRudderAngle(GaugeType type, GaugeStyle style, uint index, string[] values)
        {
            var contentType = GaugeContentType.RudderAngle;
            return new GaugeAttributes(type, contentType, style, index, GaugeNeedleStyles(null), values, GaugeValueUnitUtil.GetGaugeValueUnit(contentType), null);
        }

        private static GaugeNeedleStyle[] GaugeNeedleStyles(Driveline.DrivelineState? drivelineState)
        {
            // One needle is black; two are red at index 0 and green at index 1.
            int numberOfNeedles = NeedleCountForDrivelineState(drivelineState);
            GaugeNeedleStyle[] gaugeNeedleStyles = new GaugeNeedleStyle[numberOfNeedles];

            if (numberOfNeedles == 1)
            {
                gaugeNeedleStyles[0] = GaugeNeedleStyle.Black;
            }
            else if (numberOfNeedles == 2)
            {
                gaugeNeedleStyles[0] = GaugeNeedleStyle.Red;
                gaugeNeedleStyles[1] = GaugeNeedleStyle.Green;
            }
            else
            {
                for (int i = 0; i < numberOfNeedles; i++)
                {
                    gaugeNeedleStyles[i] = GaugeNeedleStyle.Black;
                }
            }
            return gaugeNeedleStyles;
        }

        /// <summary>
        /// Square gauges use OverviewTwin only with two needles and EngineSpeed, Fuel or
        /// OilPressure, else Overview; for example a Square Voltage twin gauge stays Overview.
        /// Round types ignore the needle count: RudderAngle is Weighted, EngineSpeed and Speed
        /// Round6Segments, the rest Round5Segments.
        /// </summary>
        public static GaugeStyle GetGaugeStyle(GaugeType type, GaugeContentType contentType, Driveline.DrivelineState? drivelineState)
        {
            // Counted before the type check, so an undefined driveline state throws even for round
            // gauges.
            int numberOfNeedles = NeedleCountForDrivelineState(drivelineState);

            if (type == GaugeType.Square)
            {
                if (numberOfNeedles <= 1)
                {
                    return GaugeStyle.Overview;
                }
                else
                {
                    switch (contentType)
                    {
                        case GaugeContentType.EngineSpeed:
                        case GaugeContentType.Fuel:
                        case GaugeContentType.OilPressure:
                            return GaugeStyle.OverviewTwin;
                        default:
                            return GaugeStyle.Overview;
                    }
                }
            }
            else
            {
                if (contentType == GaugeContentType.RudderAngle)
                {
                    return GaugeStyle.Weighted;
                }
                else if (contentType == GaugeContentType.EngineSpeed
                    || contentType == GaugeContentType.Speed)
                {
                    return GaugeStyle.Round6Segments;
                }
                else
                {
                    return GaugeStyle.Round5Segments;
                }
            }
        }

        /// <summary>
        /// Null, Port and None give one needle and all twin states two, so TwinNone keeps both
        /// needles although no driveline is active; any undefined value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static int NeedleCountForDrivelineState(Driveline.DrivelineState? drivelineState)
        {
            int numberOfNeedles;
            if (drivelineState == null)
            {
                numberOfNeedles = 1;
            }
            else
            {
                switch (drivelineState)
                {
                    case Driveline.DrivelineState.Port:
                    case Driveline.DrivelineState.None:
                        numberOfNeedles = 1;
                        break;
                    case Driveline.DrivelineState.Twin:
                    case Driveline.DrivelineState.TwinPort:
                    case Driveline.DrivelineState.TwinNone:
                        numberOfNeedles = 2;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            return numberOfNeedles;
        }

        public override bool Equals(object obj)
        {
            // obj.GetType() is called first, so a null argument throws NullReferenceException;
            // only a boxed GaugeAttributes matches.
            if (obj.GetType() == this.GetType())
            {
                return Equals((GaugeAttributes)obj);
            }

            return false;
        }

        public bool Equals(GaugeAttributes obj)
        {
            return this == obj;
        }

        /// <summary>
        /// XOR of all field hashes; a null driveline state contributes 0 through Nullable's
        /// GetHashCode.
        /// </summary>
        public override int GetHashCode()
        {
            // The arrays contribute hashes of their contents, matching how == compares them.
            return this._type.GetHashCode() ^ this._contentType.GetHashCode() ^ this._style.GetHashCode() ^ this._index.GetHashCode() ^ SequenceHash(this._needleStyles) ^ SequenceHash(this._values) ^ this._unit.GetHashCode() ^ this._drivelineState.GetHashCode();
        }

        /// <summary>
        /// Folds each element as hash * 31 plus its hash from 17 with wraparound, so an empty array
        /// gives 17 and a one-element array 527 plus that element's hash; a null array throws.
        /// </summary>
        private static int SequenceHash<T>(T[] items)
        {
            unchecked
            {
                int hash = 17;
                foreach (var item in items)
                {
                    hash = hash * 31 + (item == null ? 0 : item.GetHashCode());
                }
                return hash;
            }
        }

        public static bool operator ==(GaugeAttributes lhs, GaugeAttributes rhs)
        {
            // SequenceEqual needs the same length and order, so needles [Red, Green] and [Green,
            // Red] differ; null arrays throw ArgumentNullException.
            return lhs._type == rhs._type && lhs._contentType == rhs._contentType && lhs._style == rhs._style && lhs._index == rhs._index && lhs._needleStyles.SequenceEqual(rhs._needleStyles) && lhs._values.SequenceEqual(rhs._values) && lhs._unit == rhs._unit && lhs._drivelineState == rhs._drivelineState;
        }

        public static bool operator !=(GaugeAttributes x, GaugeAttributes y)
        {
            return !(x == y);
        }
    }
}
