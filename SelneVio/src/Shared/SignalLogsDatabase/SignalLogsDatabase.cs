/*
 * Event-argument types: one carries a previous and an ongoing journey for a merge request, the
 * other a single inserted position log.
 */
using System;
using SQLite;

namespace SelneVio.Shared.SignalLogsDatabase
{
    public class JourneyMergeRequestEventArgs : EventArgs
    {
        public Journey PreviousJourney { get; set; }
        public Journey OngoingJourney { get; set; }

        public JourneyMergeRequestEventArgs()
        {
        }
    }

    public class PositionLogInsertedEventArgs : EventArgs
    {
        /// <summary>
        /// Read-only, so it stays the log passed to the constructor.
        /// </summary>
        public PositionLog Inserted { get; }

        public PositionLogInsertedEventArgs(PositionLog p)
        {
            Inserted = p;
        }
    }
}
