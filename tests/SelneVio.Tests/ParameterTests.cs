using System.Linq;
using System.Text;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Parameters;
using Xunit;

namespace SelneVio.Tests
{
    public class ParameterTests
    {
        static readonly ParametersDatabase Db = Singleton<ParametersDatabase>.Instance;

        static Parameter P(string key) => Db.AllParameters.Single(p => p.Name == key);

        /// <summary>A dongle answer: family, group index, then the group's bytes (0xFF where not given).</summary>
        static byte[] Frame(ParameterFamily family, byte group, int length, params (int index, byte value)[] bytes)
        {
            var payload = Enumerable.Repeat((byte)0xFF, length).ToArray();
            foreach (var (index, value) in bytes)
            {
                payload[index] = value;
            }
            return new byte[] { (byte)family, group }.Concat(payload).ToArray();
        }

        [Fact]
        public void DecodesEachParameterKindFromItsGroup()
        {
            Db.Update(Frame(ParameterFamily.EVC_PT, 0, 13, (0, 2), (10, 1), (12, 0), (7, 2)));
            Assert.Equal((byte)2, P("ParamInfoNumHCUPT").Value());
            Assert.Null(P("ParamInfoFLSConnectedPT").Value());           // byte 0xFF: not available
            Assert.Equal("yes", P("ParamInfoAutoPilotPT").ValueString());
            Assert.Equal("no", P("ParamInfoFreshWaterSenderPT").ValueString());
            Assert.Equal("-", P("ParamInfoJoystickPT").ValueString());   // a flag other than 0 or 1
            Assert.Null(P("ParamInfoAutoPilotPT").Value(Dongle.DrivelineSide.Starboard)); // nothing from starboard

            Db.Update(Frame(ParameterFamily.EVC_PT, 1, 13, (4, 3)));
            Assert.Equal(TransmissionTypes.MGX, P("ParamInfoTransmissionPT").Value());

            Db.Update(new byte[] { (byte)ParameterFamily.EVC_PT, 5 }.Concat(Encoding.ASCII.GetBytes("YV1AB23C4D5678901")).ToArray());
            Assert.Equal("YV1AB23C4D567890", P("EVCAbout_ChassiNrPT").Value());
            Db.Update(Frame(ParameterFamily.EVC_PT, 5, 16, (0, 0x07)));
            Assert.Null(P("EVCAbout_ChassiNrPT").Value());               // not printable

            Db.Update(new byte[] { (byte)ParameterFamily.Internal, 2, 0x78, 0x56, 0x34, 0x12 });
            Assert.Equal(0x12345678u, P("Param_NMBTGWSerialNumber").Value());
        }
    }
}
