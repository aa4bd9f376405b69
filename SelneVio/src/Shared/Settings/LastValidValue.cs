/*
 * Remembers, per boat ID, the most recently set engine-hours and fuel-level readings for the port
 * and starboard sides, in four dictionaries keyed by boat ID. SetValue and GetValueFrom pick the
 * dictionary through LastValidValueType, so each type maps to exactly one store. RemoveBoat clears
 * a boat from all four. GetHashCode chains all four dictionaries in a fixed order, and Serialize
 * writes them with Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SelneVio.Shared.Settings
{
    public class LastValidValue
    {
        public Dictionary<string, double> EngineHoursPort { get; set; }
        public Dictionary<string, double> EngineHoursStarboard { get; set; }
        public Dictionary<string, double> FuelLevelPort { get; set; }
        public Dictionary<string, double> FuelLevelStarboard { get; set; }

        public LastValidValue()
        {
            EngineHoursPort = new Dictionary<string, double>();
            EngineHoursStarboard = new Dictionary<string, double>();
            FuelLevelPort = new Dictionary<string, double>();
            FuelLevelStarboard = new Dictionary<string, double>();
        }

        // remove data of specific boat
        public void RemoveBoat(Boat boat)
        {
            // The boat and its ID must be non-null, because Dictionary.Remove throws on a null
            // key. An ID that isn't stored is simply skipped, so removing an unknown boat changes
            // nothing.
            string boatId = boat.ID;
            EngineHoursPort.Remove(boatId);
            EngineHoursStarboard.Remove(boatId);
            FuelLevelPort.Remove(boatId);
            FuelLevelStarboard.Remove(boatId);
        }

        public double? GetValueFrom(LastValidValueType type, string boatId)
        {
            // The value stays null when the boat has no reading for this type, so callers can tell
            // a missing reading from a stored 0. A null boatId makes TryGetValue throw.
            double? value = null;
            switch (type)
            {
                case LastValidValueType.EngineHoursPort:
                    if (EngineHoursPort.TryGetValue(boatId, out var engineHoursPort))
                    {
                        value = engineHoursPort;
                    }
                    break;
                case LastValidValueType.EngineHoursStarboard:
                    if (EngineHoursStarboard.TryGetValue(boatId, out var engineHoursStarboard))
                    {
                        value = engineHoursStarboard;
                    }
                    break;
                case LastValidValueType.FuelLevelPort:
                    if (FuelLevelPort.TryGetValue(boatId, out var fuelLevelPort))
                    {
                        value = fuelLevelPort;
                    }
                    break;
                case LastValidValueType.FuelLevelStarboard:
                    if (FuelLevelStarboard.TryGetValue(boatId, out var fuelLevelStarboard))
                    {
                        value = fuelLevelStarboard;
                    }
                    break;
            }
            return value;
        }

        public void SetValue(LastValidValueType type, double value, string boatId)
        {
            // The indexer adds or overwrites, so a later call replaces the earlier reading for
            // that boat and type.
            switch (type)
            {
                case LastValidValueType.EngineHoursPort:
                    EngineHoursPort[boatId] = value;
                    break;
                case LastValidValueType.EngineHoursStarboard:
                    EngineHoursStarboard[boatId] = value;
                    break;
                case LastValidValueType.FuelLevelPort:
                    FuelLevelPort[boatId] = value;
                    break;
                case LastValidValueType.FuelLevelStarboard:
                    FuelLevelStarboard[boatId] = value;
                    break;
            }
        }

        /// <summary>
        /// Entries are chained in one sequence in this order: port engine hours, starboard engine
        /// hours, port fuel, then starboard fuel. Moving a reading between dictionaries therefore
        /// changes the hash. All four empty gives 17.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;
            foreach (var kvp in EngineHoursPort)
            {
                hash = hash * 23 + kvp.Key.GetHashCode();
                hash = hash * 23 + kvp.Value.GetHashCode();
            }
            foreach (var kvp in EngineHoursStarboard)
            {
                hash = hash * 23 + kvp.Key.GetHashCode();
                hash = hash * 23 + kvp.Value.GetHashCode();
            }
            foreach (var kvp in FuelLevelPort)
            {
                hash = hash * 23 + kvp.Key.GetHashCode();
                hash = hash * 23 + kvp.Value.GetHashCode();
            }
            foreach (var kvp in FuelLevelStarboard)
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

        /// <summary>
        /// Selects which of the four dictionaries GetValueFrom and SetValue read or write.
        /// </summary>
        public enum LastValidValueType
        {
            EngineHoursPort,
            EngineHoursStarboard,
            FuelLevelPort,
            FuelLevelStarboard
        }
    }
}
