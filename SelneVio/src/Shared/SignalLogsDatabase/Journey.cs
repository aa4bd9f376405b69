/*
 * A sqlite-net table row for one boat journey, with an auto-numbered ID, optional start and end
 * times, and a required boat ID. Its default name embeds the local creation time in invariant "f"
 * format. Its log lists are in-memory only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SQLite;

namespace SelneVio.Shared.SignalLogsDatabase
{
    public class Journey
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        [NotNull]
        public string BoatId { get; set; }
        public string Name { get; set; } = $"Journey {DateTime.Now.ToString("f", CultureInfo.InvariantCulture)}";

        [Ignore]
        public List<SignalLog> SignalLogs { get; set; }
        [Ignore]
        public List<PositionLog> PositionLogs { get; set; }
    }
}
