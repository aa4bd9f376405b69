/*
 * Accumulates the time spent in each phase of an over-the-air download and reports each phase as a
 * share of the total. Setting Active to true starts a stopwatch. Setting it to false stops the
 * stopwatch, appends that interval to a list and resets it, so TimeSpent is the sum of all
 * completed intervals. OADProfiler holds one profiler per phase.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SelneVio.Platform.OAD.Profiler
{
    public class EventProfiler
    {
        public TimeSpan TimeSpent
        {
            // An interval that is still running is not counted until Active is set to false.
            get { return SumOfTimeSpans(list); }
        }
        public bool Active
        {
            set
            {
                if (value)
                {
                    stopWatch.Start();
                }
                else
                {
                    stopWatch.Stop();
                    if (list != null)
                    {
                        list.Add(stopWatch.Elapsed);
                        stopWatch.Reset();
                    }
                }
            }
        }

        private static TimeSpan SumOfTimeSpans(IList<TimeSpan> l)
        {
            return new TimeSpan(l.Sum(d => d.Ticks));
        }

        private Stopwatch stopWatch = new Stopwatch();
        private List<TimeSpan> list = new List<TimeSpan>();
    }

    public static class OADProfiler
    {
        public static EventProfiler Download = new EventProfiler();
        public static EventProfiler SendingBlocks = new EventProfiler();
        public static EventProfiler WritingBlock = new EventProfiler();
        public static EventProfiler WaitingForNotification = new EventProfiler();

        public static string GetReport()
        {
            var dlTime = Download.TimeSpent;
            var sendingTime = SendingBlocks.TimeSpent;
            var writingTime = WritingBlock.TimeSpent;
            var waitingTime = WaitingForNotification.TimeSpent;
            // Example: 10 s downloading and 4 s sending gives 40.0%; with no download time
            // recorded, the division gives NaN or infinity.
            var sending = sendingTime.TotalMilliseconds / dlTime.TotalMilliseconds * 100;
            var writing = writingTime.TotalMilliseconds / dlTime.TotalMilliseconds * 100;
            var waiting = waitingTime.TotalMilliseconds / dlTime.TotalMilliseconds * 100;
            // The mm\:ss\.fff format shows only minutes, seconds and milliseconds, so whole hours
            // are dropped from the text.
            return $"Total time in OAD:    {dlTime.ToString(@"mm\:ss\.fff")}  100%\n" +
                   $"Sending blocks:       {sendingTime.ToString(@"mm\:ss\.fff")}  {sending:0.0}%\n" +
                   $"Writing block:        {writingTime.ToString(@"mm\:ss\.fff")}  {writing:0.0}%\n" +
                   $"Waiting for response: {waitingTime.ToString(@"mm\:ss\.fff")}  {waiting:0.0}%";
        }
    }
}
