/*
 * A sqlite-net row for one position sample of a boat: the time defaults to local time at creation,
 * the coordinates are optional, it records which source reported it, and it may link to a journey.
 * The Journey reference isn't stored.
 */
using System;
using SQLite;

namespace SelneVio.Shared.SignalLogsDatabase
{
    public class PositionLog
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        [NotNull]
        public string BoatId { get; set; }
        [NotNull]
        public DateTime Time { get; set; } = DateTime.Now;
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        [NotNull]
        public SignalSource Source { get; set; }
        public int? JourneyId { get; set; }

        [Ignore]
        public Journey Journey { get; set; }

        public enum SignalSource
        {
            Dongle,
            InternalSensor
        }
    }
}
