/*
 * Checks fault code behaviour inside the app that AppStart starts once, where the texts, handlers,
 * history and mail composition share the app's singletons and settings. Each test instance starts
 * or reuses that app, then makes a fresh EVC boat the active one. Frames reach the app in two
 * ways: through FrameCharacteristic, a mock-up placed in a dongle's characteristic map, or as
 * offline-code events raised on the parameter gatherer. The active list, the history and the texts
 * are shared, so the tests compare only the codes they add and undo their changes to shared lists
 * and dongles in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using SelneVio.Android.Utilities;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.FaultCodes;
using SelneVio.Shared.MockupDevices;
using SelneVio.Shared.Parameters;
using SelneVio.Shared.Settings;
using Xunit;

namespace SelneVio.Tests
{
    /// <summary>The fault code rules as the started app joins them: shipped texts, handlers, offline codes, mails.</summary>
    public class FaultCodeAppTests
    {
        /// <summary>
        /// Keys into a dongle's characteristic map: the handler reads active-code frames from the
        /// mock-up under the first, and the clear request is written to the one under the second.
        /// </summary>
        const string FaultCodesUuid = "fb3d7000-605e-408c-95d9-3cfdad60d82f";
        const string ParameterRequestUuid = "fb3d6500-605e-408c-95d9-3cfdad60d82f";
        /// <summary>
        /// Header text of the shipped entry that a frame with failure type 0x57 looks up; several
        /// tests compare against it.
        /// </summary>
        const string SoftwareDoesNotMatch = "Helm control unit: software does not match";

        /// <summary>
        /// One shared gatherer: its FaultCodesList holds the active codes from every handler, and
        /// the tests poll it.
        /// </summary>
        static readonly FaultCodeHandlerGatherer Gatherer = Singleton<FaultCodeHandlerGatherer>.Instance;

        /// <summary>A dongle characteristic that serves its frames in turn, as the dongle does, and keeps what is written to it.</summary>
        class FrameCharacteristic : MockupBLECharacteristic
        {
            /// <summary>
            /// Tests replace this array while a handler is reading; next keeps counting, so reading
            /// resumes at next modulo the new length, e.g. next 7 over 3 frames picks index 1.
            /// </summary>
            public byte[][] Frames = new byte[0][];
            public readonly List<byte[]> Written = new List<byte[]>();
            int next;

            /// <summary>
            /// Shows the frame that ReadAsync would return next without advancing; with no frames
            /// both return 12 zero bytes.
            /// </summary>
            public override byte[] Value => Frames.Length > 0 ? Frames[next % Frames.Length] : new byte[12];

            /// <summary>
            /// Each read returns one frame and advances, cycling: frames A, B, C are read as A, B,
            /// C, A and so on.
            /// </summary>
            public override Task<byte[]> ReadAsync(CancellationToken cancellationToken = default) => Task.FromResult(Frames.Length > 0 ? Frames[next++ % Frames.Length] : new byte[12]);

            public override Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
            {
                // Keeps every write so a test can assert on exactly what was requested.
                Written.Add(data);
                return Task.FromResult(true);
            }
        }

        /// <summary>An active-code frame as the mock-up dongle sends them: helm control unit, DTC U3000 with failure type ftb.</summary>
        static byte[] Iso(int count, int index, byte ftb) => new byte[] { (byte)count, (byte)index, 0x00, 0x00, ftb, 0x00, 0xF0, 0x02, 0x09, 0x00, 0x02, 0x03 };

        /// <summary>
        /// xUnit creates a new instance for each test, so each test adds another boat; AppStart.Run
        /// starts the app only on its first call.
        /// </summary>
        public FaultCodeAppTests()
        {
            AppStart.Run();
            var boat = new Boat { Name = "Faults", Installation = Boat.InstallationType.EVC };
            UserSettings.AddBoat(boat);
            UserSettings.ActiveBoat = boat;
        }

        [Fact]
        public async Task ShippedTextsAreLoadedAtStartAndRewrittenOnlyForAnotherVersion()
        {
            // A one-code frame (count 1, index 0) with failure type 0x57 is decoded against the
            // texts loaded at startup.
            var code = new FaultCodeBLEMessage(Iso(1, 0, 0x57)).faultcode;
            Assert.Equal(SoftwareDoesNotMatch, code.HeaderText);
            Assert.Equal(FaultCode.Icon.Stop, code.FaultIcon);
            // Loading at startup records the shipped database version in the settings.
            Assert.Equal(FaultCodeTextsDatabase.DatabaseVersion, UserSettings.FaultCodeTextsDatabaseVersion);

            var database = Singleton<FaultCodeTextsDatabase>.Instance;
            int shipped = await database.FaultCodesCount();
            await database.SaveItemAsync(new FaultCodeInfo { DTC_Format = FaultCode.DTC_Format.DM1, HeaderText = "Added later" });
            // The recorded version is unchanged, so the loader keeps the database and the added
            // row appears in the in-memory texts.
            await FaultCodeTextsLoader.LoadAsync(Task.CompletedTask);
            Assert.Equal(shipped + 1, FaultCodeTexts.FaultCodeTextsDb.Count);

            // An older recorded version makes the loader rewrite the database from the shipped
            // texts, which drops the added row and stores the current version again.
            UserSettings.FaultCodeTextsDatabaseVersion = FaultCodeTextsDatabase.DatabaseVersion - 1;
            await FaultCodeTextsLoader.LoadAsync(Task.CompletedTask);
            Assert.Equal(shipped, FaultCodeTexts.FaultCodeTextsDb.Count);
            Assert.Equal(FaultCodeTextsDatabase.DatabaseVersion, UserSettings.FaultCodeTextsDatabaseVersion);
        }

        [Fact]
        public void HandlersRebuildTheirCodesFromFramesAndKeepEachOthersInTheSharedList()
        {
            // Lets the gatherer collect each handler's codes into FaultCodesList.
            Gatherer.SubscribeToFaultCodes = true;
            var dongles = new List<Dongle>();
            FrameCharacteristic Connected(Dongle.DrivelineSide side)
            {
                var dongle = new Dongle(side);
                var frames = new FrameCharacteristic();
                // The mock-up goes under the fault code key and the dongle is marked connected
                // before its handler is created.
                dongle.availableSignalCharacteristicsUuidMap[FaultCodesUuid] = frames;
                dongle.stateMachine = BLECommunication.BLEHandlerStates.Connected;
                // On the UI thread, as the app creates its handlers.
                new UiSynchronizationContext(Looper.MainLooper).Send(_ => new FaultCodeHandler(dongle), null);
                dongles.Add(dongle);
                return frames;
            }
            // Only these failure types are compared, so codes that other tests or sources leave in
            // the shared list don't change the result.
            var ours = new byte[] { 0x41, 0x51, 0x52, 0x53 };
            // Polls for up to 10 s until the gatherer's codes with our failure types, sorted,
            // equal the given ones; Shows() with no arguments waits until all of ours are gone.
            bool Shows(params byte[] ftbs) => SpinWait.SpinUntil(() => Gatherer.FaultCodesList.Select(f => (byte)f.ISO_FTB).Where(ours.Contains).OrderBy(b => b).SequenceEqual(ftbs), 10_000);

            var starboard = Connected(Dongle.DrivelineSide.Starboard);
            var port = Connected(Dongle.DrivelineSide.Port);
            try
            {
                starboard.Frames = new[] { Iso(1, 0, 0x41) };
                Assert.True(Shows(0x41));
                // Frames come in any order; the index in each places the code.
                port.Frames = new[] { Iso(3, 2, 0x53), Iso(3, 0, 0x51), Iso(3, 1, 0x52) };
                // The port list arrives as index 2, 0, 1, and all three codes appear beside
                // starboard's 0x41.
                Assert.True(Shows(0x41, 0x51, 0x52, 0x53));
                // A shorter list from port replaces its codes: 0x51 and 0x53 leave, and
                // starboard's 0x41 stays.
                port.Frames = new[] { Iso(1, 0, 0x52) };
                Assert.True(Shows(0x41, 0x52));
                // All three port codes stay in the history after two of them have left the active
                // list.
                Assert.Equal(3, HistoricalFaultCodes.HistoricalFaultCodeList.Count(f => f.ISO_FTB >= 0x51 && f.ISO_FTB <= 0x53));
                // With empty frame arrays each mock-up returns 12 zero bytes, after which none of
                // our codes remain.
                port.Frames = starboard.Frames = new byte[0][];
                Assert.True(Shows());
            }
            finally
            {
                // Runs even when an assertion fails, so both test dongles end up Disconnected.
                dongles.ForEach(d => d.stateMachine = BLECommunication.BLEHandlerStates.Disconnected);
            }
        }

        [Fact]
        public void OfflineCodesReachTheHistoryAndAFullBufferIsCleared()
        {
            FaultCodeParameterMessage Offline(int count, byte ftb, double hours)
            {
                // Frame 0 holds the stored-code count at byte 4, followed by the Iso bytes from
                // index 2 on; frame 1 holds the engine hours as uint bytes in twentieths of an
                // hour: 1234.5 h is written as 24690 and read back as 1234.5.
                var frame0 = new byte[] { 15, 0, 0, 0, (byte)count, 0 }.Concat(Iso(0, 0, ftb).Skip(2)).Concat(new byte[2]).ToArray();
                var frame1 = new byte[] { 15, 1, 0, 0, 0, 0 }.Concat(BitConverter.GetBytes((uint)(hours * 20))).Concat(new byte[8]).ToArray();
                var message = new FaultCodeParameterMessage(frame0);
                message.AppendMultiFrame1(frame1);
                return message;
            }
            // Raises the gatherer's offline-code event directly, as a parameter reply would.
            void Receive(FaultCodeParameterMessage message) => Singleton<ParameterHandlerGatherer>.Instance.RaiseOfflineFaultCodeReceived(this, new OfflineFaultCodeReceivedEventArgs(message));

            // The history starts empty so that the one stored code can be asserted.
            HistoricalFaultCodes.Clear();
            var request = new FrameCharacteristic();
            var portDongle = Singleton<BLECommunication>.Instance.dongles[0];
            // The first dongle of the app's BLE communication gets a mock-up under the request
            // key, which catches the clear request.
            portDongle.availableSignalCharacteristicsUuidMap[ParameterRequestUuid] = request;
            try
            {
                // A count of 2 is below the clear threshold, so the code is stored with its text
                // and engine hours.
                Receive(Offline(2, 0x57, 1234.5));
                var stored = Assert.Single(HistoricalFaultCodes.HistoricalFaultCodeList);
                Assert.Equal(SoftwareDoesNotMatch, stored.HeaderText);
                Assert.Equal(1234.5, stored.EngineHoursWhenActivated);

                // At 100 stored codes the dongle's buffer is cleared instead.
                Receive(Offline(100, 0x56, 1));
                // The write comes from another thread, so the test waits up to 5 s for it.
                Assert.True(SpinWait.SpinUntil(() => request.Written.Count > 0, 5000));
                Assert.Equal(new byte[] { 0x0F, 0x00, 0xFF, 0xFF }, request.Written.Single());
                // The 0x56 code sent with count 100 is not added; the history still holds only the
                // first code.
                Assert.Single(HistoricalFaultCodes.HistoricalFaultCodeList);
            }
            finally
            {
                // Removes the mock-up so that later tests see the dongle's map as it was.
                portDongle.availableSignalCharacteristicsUuidMap.Remove(ParameterRequestUuid);
            }
        }

        [Fact]
        public void MailsCarryTheirSubjectTheCodesAndTheDealerSectionOnce()
        {
            var parameters = Singleton<ParametersDatabase>.Instance;
            // Stores a chassis number for each driveline family; the subjects list port first,
            // then starboard.
            parameters.Update(new byte[] { (byte)ParameterFamily.EVC_PT, 5 }.Concat(Encoding.ASCII.GetBytes("PORT0CHASSIS0001")).ToArray());
            parameters.Update(new byte[] { (byte)ParameterFamily.EVC_SB, 5 }.Concat(Encoding.ASCII.GetBytes("STBD0CHASSIS0002")).ToArray());
            // One code with 12 engine hours is the whole history and is also in the active list,
            // so all three mail kinds contain it.
            var code = new FaultCodeBLEMessage(Iso(1, 0, 0x57)).faultcode;
            code.EngineHoursWhenActivated = 12;
            HistoricalFaultCodes.Clear();
            HistoricalFaultCodes.Add(code);
            Gatherer.FaultCodesList.Add(code);
            try
            {
                // The Historic subject is the chassis numbers followed by a fixed label; Active
                // puts its label first and ends with an ISO date; Single uses the code's header
                // and the short local date.
                Assert.Equal("PORT0CHASSIS0001, STBD0CHASSIS0002, Stored fault codes", MailComposer.GetSubject(MailComposer.FaultCodeMail.Historic));
                Assert.Equal($"Active fault codes Chassis number: PORT0CHASSIS0001, STBD0CHASSIS0002, {DateTime.Now:yyyy-MM-dd}", MailComposer.GetSubject(MailComposer.FaultCodeMail.Active));
                Assert.Equal($"PORT0CHASSIS0001, STBD0CHASSIS0002, {SoftwareDoesNotMatch}, {DateTime.Now.ToShortDateString()}", MailComposer.GetSubject(MailComposer.FaultCodeMail.Single, code));

                var single = MailComposer.GetBody(MailComposer.FaultCodeMail.Single, code);
                // The Single body starts with the header, long text and definition, then engine
                // hours, driveline and occurrence count, each line ending in a newline.
                Assert.StartsWith($"{SoftwareDoesNotMatch}\n{code.LongDetailedText}\n{code.LongFaultCodeDefinitionText}\nEngine hours: 12 h\nDriveline instance: Port\nOccurrence count: 3\n", single);
                foreach (var body in new[] { single, MailComposer.GetBody(MailComposer.FaultCodeMail.Historic), MailComposer.GetBody(MailComposer.FaultCodeMail.Active) })
                {
                    Assert.StartsWith($"{SoftwareDoesNotMatch}\n", body);
                    // Splitting on the section label and skipping the first part leaves one
                    // element per occurrence, so this asserts exactly one dealer section.
                    Assert.Single(body.Split("EVC info:").Skip(1));
                    Assert.Contains("Chassis number: STBD0CHASSIS0002\n", body);
                }
                // Passing false gives the HTML form, where the header is bold.
                Assert.Contains("<b>" + SoftwareDoesNotMatch + "</b>", MailComposer.GetBody(MailComposer.FaultCodeMail.Single, code, false));
            }
            finally
            {
                // Takes the code back out of the shared active list; the history stays as this
                // test set it.
                Gatherer.FaultCodesList.Remove(code);
            }
        }
    }
}
