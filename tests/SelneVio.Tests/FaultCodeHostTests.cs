/*
 * Checks the fault code screens end to end by reading the printed output of two host sessions, the
 * second started on the data of the first. The class fixture runs both sessions once for all
 * tests. The first sets up a vessel with a dealer address, shows and mails the active codes, opens
 * and mails the first code's detail, then waits until the mock-up stops sending. The second
 * restarts on a copy of that data to show, mail and clear the stored codes. Each test only
 * searches the screens printed after named commands, so the tests don't depend on their order.
 */
using System;
using System.Linq;
using Xunit;

namespace SelneVio.Tests
{
    /// <summary>
    /// The fault code jobs as a user runs them, with a vessel whose dongle is the app's own mock-up
    /// (all-zero GUID): it sends three active codes for about 20 s from its start, then none.
    /// </summary>
    public class FaultCodeHostTests : IClassFixture<FaultCodeHostTests.Sessions>
    {
        public class Sessions
        {
            /// <summary>
            /// The first session; HostRun keeps its output for ScreenAfter.
            /// </summary>
            internal readonly HostRun Phone = new HostRun();
            internal readonly HostRun Restarted;

            public Sessions()
            {
                Phone.Run(HostRun.FirstVessel("Seabird", 0, "type edit_dealer_email dealer@example.com").Concat(new[]
                {
                    "menu navigation_actionbar_captain_status", "wait 4000", "menu action_composeEmail",
                    "row faultCodesList 0", "tap sendFaultCodeEmail", "back", "wait 18000",
                }).ToArray());
                // Copying the first session's data makes the second session a restart of the same
                // phone, so settings and stored codes carry over.
                Restarted = Phone.Copy(new HostRun());
                // Home status lists the stored codes, the mail is composed after a 5 s wait, and
                // clearing is confirmed with the dialog's OK.
                Restarted.Run("tap ok_disclaimer_btn", "menu itemHome", "menu navigation_actionbar_status", "menu compose_mail", "wait 5000", "menu clear_faults", "dialog OK");
            }
        }

        const string SoftwareDoesNotMatch = "Helm control unit: software does not match";
        readonly Sessions sessions;

        public FaultCodeHostTests(Sessions sessions)
        {
            this.sessions = sessions;
        }

        /// <summary>The mail the screen handed the system: recipient, subject and body as printed.</summary>
        static string Mail(string screen) => screen.Split('\n').Single(l => l.StartsWith("system: android.intent.action.SENDTO data=mailto: EMAIL=[dealer@example.com] SUBJECT="));

        /// <summary>
        /// One split part per occurrence after the first, so this asserts exactly one dealer
        /// section.
        /// </summary>
        static void HasDealerSectionOnce(string mail) => Assert.Single(mail.Split("EVC info:").Skip(1));

        [Fact]
        public void CaptainStatusShowsTheActiveCodesAndMailsThem()
        {
            // The printed screens count only if the first session exited normally.
            Assert.Equal(0, sessions.Phone.ExitCode);
            // After the 4 s wait the mock-up's three codes are shown: a red icon for the stop code
            // and yellow for the other two.
            var shown = sessions.Phone.ScreenAfter("wait 4000");
            Assert.Contains("bluetoothStatus ImageView @drawable/check_green_fill", shown);
            Assert.Contains($"status ImageView @drawable/icon_status_red\n    title TextView \"{SoftwareDoesNotMatch}\"\n    engineHoursTimestamp TextView \"100 h\"", shown);
            Assert.Contains("status ImageView @drawable/icon_status_yellow\n    title TextView \"Helm control unit: configuration does not match\"", shown);
            Assert.Contains("status ImageView @drawable/icon_status_yellow\n    title TextView \"Helm control unit: calibration missing\"", shown);

            // The printed mail line shows newlines as \n, so the body is matched with escaped
            // newlines.
            var mail = Mail(sessions.Phone.ScreenAfter("menu action_composeEmail"));
            Assert.Contains($"SUBJECT=\"Active fault codes Chassis number: ", mail);
            Assert.Contains($"TEXT=\"{SoftwareDoesNotMatch}\\n", mail);
            Assert.Contains("\\nHelm control unit: calibration missing\\n", mail);
            HasDealerSectionOnce(mail);

            // The mock-up's list empties: the codes leave the screen.
            Assert.DoesNotContain("title TextView", sessions.Phone.ScreenAfter("wait 18000"));
        }

        [Fact]
        public void DetailShowsTheCodeAndMailsIt()
        {
            // Row 0 is the stop code; its detail shows the decoded source, DTC, failure type,
            // driveline and occurrence count.
            var detail = sessions.Phone.ScreenAfter("row faultCodesList 0");
            Assert.Contains("== DetailedStatusActivity ==", detail);
            Assert.Contains("status_icon ImageView @drawable/status_stop", detail);
            Assert.Contains($"faultTitle TextView \"{SoftwareDoesNotMatch}\"", detail);
            Assert.Contains("engineHoursTimestamp TextView \"100 h\"", detail);
            Assert.Contains("longDetailedText TextView \"The helm control unit reports software that is invalid or does not match the rest of the system.\n\nDo not use the boat", detail);
            Assert.Contains("longFaultCodeDefinition TextView \"SRC:HCU DTC:U3000 FTB:0x57, DrivelineInstance: Port, Occurences: 4\"", detail);

            var mail = Mail(sessions.Phone.ScreenAfter("tap sendFaultCodeEmail"));
            // The Single subject ends with the header and today's short date; the body starts with
            // the header and the long text.
            Assert.Contains($", {SoftwareDoesNotMatch}, {DateTime.Now.ToShortDateString()}\" TEXT=\"{SoftwareDoesNotMatch}\\nThe helm control unit reports software", mail);
            Assert.Contains("\\nEngine hours: 100 h\\nDriveline instance: Port\\nOccurrence count: 4\\n", mail);
            HasDealerSectionOnce(mail);
        }

        [Fact]
        public void HomeStatusKeepsTheStoredCodesAcrossARestartMailsAndClearsThem()
        {
            // Reads the second session, which started on the copied data.
            Assert.Equal(0, sessions.Restarted.ExitCode);
            var stored = sessions.Restarted.ScreenAfter("menu navigation_actionbar_status");
            // The codes stored in the first session are shown after the restart, with their engine
            // hours.
            Assert.Contains($"faultcode_status_icon ImageView @drawable/error_critical\n    faultcode_title_tv TextView \"{SoftwareDoesNotMatch}\"\n    engine_hours_timestamp_tv TextView \"100 h\"", stored);
            Assert.Contains("faultcode_status_icon ImageView @drawable/error_warning\n    faultcode_title_tv TextView \"Helm control unit: calibration missing\"", stored);

            var mail = Mail(sessions.Restarted.ScreenAfter("menu compose_mail"));
            Assert.Contains(", Stored fault codes\" TEXT=\"" + SoftwareDoesNotMatch, mail);
            HasDealerSectionOnce(mail);

            // Clearing asks for confirmation first; only after OK is the list empty.
            Assert.Contains("dialog \"Clear stored faults?\"\n  \"All stored fault codes will be deleted.\"\n  [Cancel]\n  [OK]", sessions.Restarted.ScreenAfter("menu clear_faults"));
            Assert.DoesNotContain("faultcode_title_tv", sessions.Restarted.ScreenAfter("dialog OK"));
        }
    }
}
