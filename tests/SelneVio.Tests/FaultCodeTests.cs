using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SelneVio.Platform.FaultCodes;
using Xunit;

namespace SelneVio.Tests
{
    public class FaultCodeTests : IDisposable
    {
        // The texts the started app loaded, given back after each test.
        readonly List<FaultCodeInfo> appTexts = FaultCodeTexts.FaultCodeTextsDb;

        /// <summary>Builds a 12-byte frame: count, index, then the fields at bit offsets counted after the header.</summary>
        internal static byte[] Frame(params (int start, int length, int value)[] fields)
        {
            var frame = new byte[12];
            frame[0] = 1;
            foreach (var (start, length, value) in fields)
            {
                for (int bit = 0; bit < length; bit++)
                {
                    if (((value >> bit) & 1) != 0)
                    {
                        int at = start + bit;
                        frame[2 + at / 8] |= (byte)(1 << (at % 8));
                    }
                }
            }
            return frame;
        }

        static FaultCode Decode(byte[] frame) => new FaultCodeBLEMessage(frame).faultcode;

        public FaultCodeTests()
        {
            FaultCodeTexts.FaultCodeTextsDb = new List<FaultCodeInfo>
            {
                new FaultCodeInfo { DTC_Format = FaultCode.DTC_Format.J1939, J1939_SPN = 100, J1939_FMI = 1, HeaderText = "Low oil pressure", FaultTypeText = "Below normal", ActionText = "Stop the engine", Icon = FaultCode.Icon.Stop },
                new FaultCodeInfo { DTC_Format = FaultCode.DTC_Format.DM1, J1939_SPN = 100, J1939_FMI = 1, HeaderText = "Oil pressure (engine)", Icon = FaultCode.Icon.Warning },
            };
        }

        public void Dispose() => FaultCodeTexts.FaultCodeTextsDb = appTexts;

        [Fact]
        public void DecodesEachFrameFormat()
        {
            var dm1 = Decode(Frame((0, 8, 1), (20, 2, 1), (32, 16, 0x1234), (53, 3, 5), (48, 5, 7)));
            Assert.Equal((1, 0), (dm1.DM1_RedLampStatus, dm1.DM1_ProtectLampStatus));
            Assert.Equal(FaultCode.DTC_Format.DM1, dm1.DTC_format);
            Assert.Equal((5 << 16) + 0x1234, dm1.DM1_SPN);
            Assert.Equal(7, dm1.DM1_FMI);

            var j1939 = Decode(Frame((48, 3, 0), (16, 19, 520192), (35, 5, 31), (55, 3, 1)));
            Assert.Equal(FaultCode.DTC_Format.J1939, j1939.DTC_format);
            Assert.Equal("SPN:520192 FMI:31", j1939.ShortFaultCodeDefinitionText);
            Assert.Equal(FaultCode.DrivelineInstance.Starboard, j1939.FaultCodeDrivelineInstance);

            var iso = Decode(Frame((48, 3, 1), (16, 24, 0x8123AB), (40, 8, 0x3D)));
            Assert.Equal(FaultCode.DTC_Format.ISO_15031, iso.DTC_format);
            Assert.Equal("B0123", iso.ISO_DTC_number);
            Assert.Equal("SRC:ACM DTC:B0123 FTB:0xAB", iso.ShortFaultCodeDefinitionText);
            Assert.Equal("SRC:ACM DTC:P0123 FTB:0xAB", Decode(Frame((48, 3, 1), (16, 24, 0x0123AB), (40, 8, 0x3D))).ShortFaultCodeDefinitionText);

            var j1587 = Decode(Frame((48, 3, 2), (16, 4, 9), (24, 11, 1500), (38, 2, 2), (40, 8, 128)));
            Assert.Equal(FaultCode.DTC_Format.J1587_CPAC, j1587.DTC_format);
            Assert.Equal("MID:128 SID:1500 FMI:9", j1587.ShortFaultCodeDefinitionText);
        }

        [Fact]
        public void FrameOfOtherLengthIsNotDecodedAndDriveSideOverridesFrame()
        {
            Assert.Null(new FaultCodeBLEMessage(new byte[11]).faultcode);
            var message = new FaultCodeBLEMessage(Frame((48, 3, 0), (55, 3, 1)), FaultCodeBLEMessage.DrivelineSource.Port);
            Assert.Equal(FaultCode.DrivelineInstance.Port, message.faultcode.FaultCodeDrivelineInstance);
        }

        [Fact]
        public void TextsAreLookedUpPerFormatWithFallbacks()
        {
            var j1939 = Decode(Frame((48, 3, 0), (16, 19, 100), (35, 5, 1)));
            Assert.Equal("Low oil pressure", j1939.HeaderText);
            Assert.Equal(FaultCode.Icon.Stop, j1939.FaultIcon);
            Assert.Equal("Below normal\n\nStop the engine", j1939.LongDetailedText);

            // The same SPN/FMI as DM1 finds the DM1 entry, not the J1939 one.
            var dm1 = Decode(Frame((0, 8, 1), (32, 16, 100), (48, 5, 1)));
            Assert.Equal("Oil pressure (engine)", dm1.HeaderText);
            Assert.Equal("", dm1.LongDetailedText);

            var unknown = Decode(Frame((48, 3, 0), (16, 19, 101), (35, 5, 1)));
            Assert.Equal("SPN:101 FMI:1", unknown.HeaderText);
            Assert.Equal(FaultCode.Icon.Info, unknown.FaultIcon);
            Assert.Equal("", unknown.LongDetailedText);
        }

        [Fact]
        public void HistoricalListAddsNewCodesKeepsThemAndClears()
        {
            HistoricalFaultCodes.Clear();
            int changes = 0;
            EventHandler counter = (s, e) => changes++;
            HistoricalFaultCodes.HistoricalFaultCodesChanged += counter;
            try
            {
                var first = Decode(Frame((48, 3, 0), (16, 19, 100), (35, 5, 1)));
                // Same fault fields at another list position: the same code.
                var again = new FaultCodeBLEMessage(Frame((48, 3, 0), (16, 19, 100), (35, 5, 1))).faultcode;
                again.faultCodeBLEMessage.data[1] = 3;
                var second = Decode(Frame((48, 3, 0), (16, 19, 101), (35, 5, 1)));

                HistoricalFaultCodes.Add(first);
                HistoricalFaultCodes.Add(again);
                Assert.Equal(1, changes);
                again.EngineHoursWhenActivated = 12.4;
                HistoricalFaultCodes.Add(again);
                HistoricalFaultCodes.Add(second);
                Assert.Equal(3, changes);

                // Read back from the settings file: each time a fresh list, texts looked up again.
                var stored = HistoricalFaultCodes.HistoricalFaultCodeList;
                Assert.Equal(2, stored.Count);
                Assert.Equal("12 h", stored[0].EngineHoursWhenActivatedAsString);
                Assert.Equal("Low oil pressure", stored[0].HeaderText);

                HistoricalFaultCodes.Clear();
                Assert.Empty(HistoricalFaultCodes.HistoricalFaultCodeList);
            }
            finally
            {
                HistoricalFaultCodes.HistoricalFaultCodesChanged -= counter;
            }
        }

        [Fact]
        public async Task TextsDatabaseSavesAndReadsRows()
        {
            var db = new FaultCodeTextsDatabase();
            await db.Init(Path.Combine(TestSetup.Home, "texts-" + Guid.NewGuid().ToString("N") + ".db3"));
            var info = new FaultCodeInfo { DTC_Format = FaultCode.DTC_Format.ISO_15031, ISO_ECU = FaultCode.Node.ACM, ISO_DTC = 0x8123AB, HeaderText = "Shift actuator" };
            await db.SaveItemAsync(info);
            Assert.NotEqual(0, info.ID);
            info.HeaderText = "Shift actuator (port)";
            await db.SaveItemAsync(info);
            await db.SaveItemAsync(new FaultCodeInfo { DTC_Format = FaultCode.DTC_Format.DM1, J1939_SPN = 100 });

            Assert.Equal(2, await db.FaultCodesCount());
            var read = await db.GetItemAsync(info.ID);
            Assert.Equal("Shift actuator (port)", read.HeaderText);
            Assert.Equal(FaultCode.Node.ACM, read.ISO_ECU);

            await db.DeleteAllAsync<FaultCodeInfo>();
            Assert.Empty(await db.GetItemsAsync());
        }
    }
}
