/*
 * Holds trip computer layouts as dictionaries from a screen position to the content shown there.
 * The compact view is keyed by a slot number, and the large view by TripComputerPosition. Each
 * constructor fills its defaults by walking an enum. GetHashCode folds the pairs into a number
 * that changes when the layout changes, and Serialize turns the object into JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SelneVio.Shared.Settings {
	// ======================================================
	// ==================== COMPACT =========================
	// ======================================================
	public class TripComputerCompactConfiguration
	{
		// Dictionary<int, TripComputerContentType>            Compact: Position  -> Content type
		public Dictionary<int, TripComputerContentType> TripComputerContentTypeForPositionDict { get; set; }

		/// <summary>
		/// Each member names a content type handled below, and its number is that type's default
		/// compact slot.
		/// </summary>
		enum TripComputerCompactDefaultPosition
		{
			AverageFuelEconomy = 0,
			DistanceToEmpty    = 1,
			FuelEconomy        = 2,
			TimeToEmpty        = 3,
			TripDistance       = 4,
			FuelUsed           = 5,
			FuelRate           = 6,
			AverageFuelRate    = 7
		}

		public TripComputerCompactConfiguration()
		{
			// Generate defaults for dictionaries
			TripComputerContentTypeForPositionDict = new Dictionary<int, TripComputerContentType>();

			// Add default TripComputerContentType for each TripComputerContentType
			foreach (TripComputerContentType contentType in Enum.GetValues(typeof(TripComputerContentType)))
			{
				// A content type with no case here gets no slot, so the compact default covers
				// only these eight types.
				switch (contentType)
				{
					case TripComputerContentType.AverageFuelEconomy:
						// Slot 0 gets AverageFuelEconomy, and so on, up to slot 7 with
						// AverageFuelRate.
						TripComputerContentTypeForPositionDict[(int)TripComputerCompactDefaultPosition.AverageFuelEconomy] = contentType;
						break;
					case TripComputerContentType.DistanceToEmpty:
						TripComputerContentTypeForPositionDict[(int)TripComputerCompactDefaultPosition.DistanceToEmpty] = contentType;
						break;
					case TripComputerContentType.FuelEconomy:
						TripComputerContentTypeForPositionDict[(int)TripComputerCompactDefaultPosition.FuelEconomy] = contentType;
						break;
					case TripComputerContentType.TimeToEmpty:
						TripComputerContentTypeForPositionDict[(int)TripComputerCompactDefaultPosition.TimeToEmpty] = contentType;
						break;
					case TripComputerContentType.TripDistance:
						TripComputerContentTypeForPositionDict[(int)TripComputerCompactDefaultPosition.TripDistance] = contentType;
						break;
					case TripComputerContentType.FuelUsed:
						TripComputerContentTypeForPositionDict[(int)TripComputerCompactDefaultPosition.FuelUsed] = contentType;
						break;
					case TripComputerContentType.FuelRate:
						TripComputerContentTypeForPositionDict[(int)TripComputerCompactDefaultPosition.FuelRate] = contentType;
						break;
					case TripComputerContentType.AverageFuelRate:
						TripComputerContentTypeForPositionDict[(int)TripComputerCompactDefaultPosition.AverageFuelRate] = contentType;
						break;
				}
			};
		}

		// This generates a hashCode so that we don't update the UI all the time
		public override int GetHashCode()
		{
			// Example with one pair: 17 * 23 = 391 plus the key's hash, and that result times 23
			// plus the value's hash. The sum wraps on overflow in the default unchecked context.
			// Pairs are mixed in enumeration order, so the same pairs enumerated in another order
			// can give another result.
			int hc = 17;

			foreach (var pair in TripComputerContentTypeForPositionDict)
			{
				hc = hc * 23 + pair.Key.GetHashCode();
				hc = hc * 23 + pair.Value.GetHashCode();
			}

			return hc;
		}

		// Serialize to JSON
		public string Serialize()
		{
			// Json.NET writes the dictionary's int keys as property-name strings.
			return JsonConvert.SerializeObject(this);
		}

	}

	// ======================================================
	// ==================== LARGE ===========================
	// ======================================================
	public class TripComputerConfiguration
	{
		// Dictionary<Position, TripComputerContentType>       Large:   Position  -> Content type
		public Dictionary<TripComputerPosition, TripComputerContentType> TripComputerContentTypeForTripComputerPositionDict { get; set; }

		public TripComputerConfiguration()
		{
			// Generate defaults for dictionaries
			TripComputerContentTypeForTripComputerPositionDict      = new Dictionary<TripComputerPosition, TripComputerContentType>();

			// Add default TripComputerContentType for each TripComputerPosition
			foreach (TripComputerPosition position in Enum.GetValues(typeof(TripComputerPosition)))
			{
				// Every TripComputerPosition member needs a case here. A member added without one
				// makes this constructor throw.
				switch (position)
				{
					case TripComputerPosition.Left:
						TripComputerContentTypeForTripComputerPositionDict[position] = TripComputerContentType.AverageFuelEconomy;
						break;
					case TripComputerPosition.Right:
						TripComputerContentTypeForTripComputerPositionDict[position] = TripComputerContentType.DistanceToEmpty;
						break;
					case TripComputerPosition.BottomLeft:
						TripComputerContentTypeForTripComputerPositionDict[position] = TripComputerContentType.FuelEconomy;
						break;
					case TripComputerPosition.BottomRight:
						TripComputerContentTypeForTripComputerPositionDict[position] = TripComputerContentType.TimeToEmpty;
						break;
					default:
						throw new IndexOutOfRangeException();
				}
			};
		}

		// This generates a hashCode so that we don't update the UI all the time
		public override int GetHashCode()
		{
			// Uses the same 17/23 folding as the compact layout, with positions as keys instead of
			// slot numbers.
			int hc = 17;

			foreach (var pair in TripComputerContentTypeForTripComputerPositionDict)
			{
				hc = hc * 23 + pair.Key.GetHashCode();
				hc = hc * 23 + pair.Value.GetHashCode();
			}

			return hc;
		}

		// Serialize to JSON
		public string Serialize()
		{
			// The JSON holds this object's public dictionary property.
			return JsonConvert.SerializeObject(this);
		}
	}
}
