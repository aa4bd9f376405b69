/*
 * Holds which gauge content type sits at each numbered slot of a compact gauge layout, filled with
 * defaults in the constructor and written out with Json.NET. The constructor walks every
 * GaugeContentType value and places each type named in its switch at the slot given by the private
 * default-position enum. A type not named there gets no slot. GetHashCode folds slot and type
 * pairs into the same seed-17, times-23 chain as the cache helpers, so equal layouts in equal
 * order hash alike.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SelneVio.Shared.Settings
{
    public class GaugeCompactConfiguration
    {
        /// <summary>
        /// The key is a slot number (0 to 9 after construction) and the value is the content shown
        /// there.
        /// </summary>
        public Dictionary<int, GaugeContentType> GaugeContentTypeForPositionDict { get; set; }

        public GaugeCompactConfiguration()
        {
            GaugeContentTypeForPositionDict = new Dictionary<int, GaugeContentType>();

            // Each named type lands on its own slot, for example EngineSpeed at key 0 and Voltage
            // at key 9. Because every slot number is distinct, no default overwrites another.
            foreach (GaugeContentType gct in Enum.GetValues(typeof(GaugeContentType)))
            {
                switch (gct)
                {
                    case GaugeContentType.CoolantTemperature:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.CoolantTemperature] = gct;
                        break;
                    case GaugeContentType.Depth:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.Depth] = gct;
                        break;
                    case GaugeContentType.EngineSpeed:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.EngineSpeed] = gct;
                        break;
                    case GaugeContentType.Fuel:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.Fuel] = gct;
                        break;
                    case GaugeContentType.OilPressure:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.OilPressure] = gct;
                        break;
                    case GaugeContentType.PowerTrim:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.PowerTrim] = gct;
                        break;
                    case GaugeContentType.PowerTrimRelative:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.PowerTrimRelative] = gct;
                        break;
                    case GaugeContentType.RudderAngle:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.RudderAngle] = gct;
                        break;
                    case GaugeContentType.Speed:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.Speed] = gct;
                        break;
                    case GaugeContentType.Voltage:
                        GaugeContentTypeForPositionDict[(int)GaugeCompactDefaultPosition.Voltage] = gct;
                        break;
                }
            }
        }

        /// <summary>
        /// An empty dictionary yields 17. The same pairs enumerated in another order give a
        /// different result.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;
            foreach (var kvp in GaugeContentTypeForPositionDict)
            {
                hash = hash * 23 + kvp.Key.GetHashCode();
                hash = hash * 23 + kvp.Value.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Json.NET writes only the public dictionary, with its int keys as JSON property names;
        /// the private enum is not part of the output.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Default slot numbers per content type, cast to int to form the dictionary keys in the
        /// constructor.
        /// </summary>
        private enum GaugeCompactDefaultPosition
        {
            EngineSpeed = 0,
            CoolantTemperature = 1,
            Depth = 2,
            Fuel = 3,
            OilPressure = 4,
            PowerTrim = 5,
            PowerTrimRelative = 6,
            RudderAngle = 7,
            Speed = 8,
            Voltage = 9,
        }
    }
}
