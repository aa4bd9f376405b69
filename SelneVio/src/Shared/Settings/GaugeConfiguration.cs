/*
 * Maps each named gauge position to the content type it shows, starting from a fixed default
 * layout, and serializes it with Json.NET. The constructor visits every GaugePosition value and
 * assigns defaults for the seven positions named in its switch; any other position gets no entry.
 * GetHashCode folds each position and its type into a seed-17, times-23 hash, matching the scheme
 * used by the other settings classes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SelneVio.Shared.Settings
{
    public class GaugeConfiguration
    {
        public Dictionary<GaugePosition, GaugeContentType> GaugeContentTypeForGaugePositionDict { get; set; }

        public GaugeConfiguration()
        {
            GaugeContentTypeForGaugePositionDict = new Dictionary<GaugePosition, GaugeContentType>();

            // Defaults: the two large gauges show Speed and EngineSpeed, the three small ones show
            // OilPressure, Voltage and Fuel, and the two square ones show Depth and PowerTrim.
            foreach (GaugePosition gauge in Enum.GetValues(typeof(GaugePosition)))
            {
                switch (gauge)
                {
                    case GaugePosition.LargeGauge0:
                        GaugeContentTypeForGaugePositionDict[gauge] = GaugeContentType.Speed;
                        break;
                    case GaugePosition.LargeGauge1:
                        GaugeContentTypeForGaugePositionDict[gauge] = GaugeContentType.EngineSpeed;
                        break;
                    case GaugePosition.SmallGauge0:
                        GaugeContentTypeForGaugePositionDict[gauge] = GaugeContentType.OilPressure;
                        break;
                    case GaugePosition.SmallGauge1:
                        GaugeContentTypeForGaugePositionDict[gauge] = GaugeContentType.Voltage;
                        break;
                    case GaugePosition.SmallGauge2:
                        GaugeContentTypeForGaugePositionDict[gauge] = GaugeContentType.Fuel;
                        break;
                    case GaugePosition.SquareGauge0:
                        GaugeContentTypeForGaugePositionDict[gauge] = GaugeContentType.Depth;
                        break;
                    case GaugePosition.SquareGauge1:
                        GaugeContentTypeForGaugePositionDict[gauge] = GaugeContentType.PowerTrim;
                        break;
                }
            }
        }

        /// <summary>
        /// With no entries the result is 17. Because each step multiplies by 23, the same pairs
        /// enumerated in a different order give a different hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;
            foreach (var kvp in GaugeContentTypeForGaugePositionDict)
            {
                hash = hash * 23 + kvp.Key.GetHashCode();
                hash = hash * 23 + kvp.Value.GetHashCode();
            }
            return hash;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
