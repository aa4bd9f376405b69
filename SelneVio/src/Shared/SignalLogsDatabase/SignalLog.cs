/*
 * A sqlite-net row holding one named signal reading for a boat, stamped with the local time at
 * creation, with a nullable value and an optional journey ID. The Journey reference isn't stored.
 */
using System;
using SQLite;

namespace SelneVio.Shared.SignalLogsDatabase
{
    public class SignalLog
    {
        public SignalLog()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        [NotNull]
        public string BoatId { get; set; }
        [NotNull]
        public string SignalName { get; set; }
        public DateTime Time { get; set; } = DateTime.Now;
        public double? SignalValue { get; set; }
        public int? JourneyId { get; set; }

        [Ignore]
        public Journey Journey { get; set; }
    }
}
