/*
 * Simulates the characteristic that answers parameter requests. UpdateBasedOnRequest stores the
 * last request, whose byte 0 is the family, byte 1 is the group index and any later bytes are
 * values. For the two internal gateway groups, the request can also set the active boat's gateway
 * flags. Value then builds a reply on demand. The reply echoes the family and group index bytes,
 * followed by a payload picked by family and group. Invalid or unknown requests get a two-byte
 * 0xFF 0xFF reply. ReadAsync simply returns Value, so a reply always reflects the latest request
 * and the current boat settings.
 */
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Parameters;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared.MockupDevices
{
    public class ParameterResponseCharacteristic : MockupBLECharacteristic
    {
        /// <summary>
        /// The last request written. Every Active* property and the Value reply are derived from
        /// it, so each new request replaces the previous context.
        /// </summary>
        private byte[] requestData;

        public ParameterResponseCharacteristic() : base()
        {
            Uuid = "fb3d6000-605e-408c-95d9-3cfdad60d82f";
        }

        public void UpdateBasedOnRequest(byte[] data)
        {
            requestData = data;
            // A write takes effect only for the internal SetMLTx or SetNMEATx group, and only when
            // the request carries at least one value byte. Shorter requests just read back the
            // current flag.
            if (ActiveParameterFamily == ParameterFamily.Internal 
                && (ActiveParameterGroupIndex == Singleton<ParametersDatabase>.Instance.Param_SetMLTx.GroupIndex 
                || ActiveParameterGroupIndex == Singleton<ParametersDatabase>.Instance.Param_SetNMEATx.GroupIndex)
                && ActiveParameterGroupValues != null)
            {
                // Only a first value byte of exactly 0x01 enables the gateway. Any other value,
                // such as 0x02, disables it.
                var enabled = ActiveParameterGroupValues[0] == 0x01 ? true : false;
                if (ActiveParameterGroupIndex == Singleton<ParametersDatabase>.Instance.Param_SetMLTx.GroupIndex)
                {
                    // With no active boat, the value is dropped silently.
                    if (UserSettings.ActiveBoat != null)
                        UserSettings.ActiveBoat.EVCGatewayEnabled = enabled;
                }
                else if(ActiveParameterGroupIndex == Singleton<ParametersDatabase>.Instance.Param_SetNMEATx.GroupIndex)
                {
                    if (UserSettings.ActiveBoat != null)
                        UserSettings.ActiveBoat.NMEA2000GatewayEnabled = enabled;
                }
            }
            // The update is raised for every request, including invalid ones. Subscribers then
            // read Value, which answers 0xFF 0xFF in that case.
            var updatedEventArgs = new CharacteristicUpdatedEventArgs(this);
            RaiseValueUpdated(updatedEventArgs);

        }

        public override async Task<byte[]> ReadAsync(CancellationToken cancellationToken = default)
        {
            return Value;
        }

        public override byte[] Value { get
            {
                // A request shorter than two bytes has no family or group to echo back.
                if (!ValidRequestData)
                {
                    // Invalid request
                    var invalid = new byte[] { 0xFF, 0xFF };
                    return invalid;
                }

                // The casts unwrap the nullable family and group index. Both are non-null here
                // because ValidRequestData passed above.
                var response = new List<byte>();
                response.Add((byte)ActiveParameterFamily);
                response.Add((byte)ActiveParameterGroupIndex);

                // The gateway groups answer from live boat settings rather than the database.
                // Convert.ToByte turns the flag into 1 or 0, and with no active boat the answer is
                // 0.
                if (ActiveParameterFamily == ParameterFamily.Internal && ActiveParameterGroupIndex == Singleton<ParametersDatabase>.Instance.Param_SetMLTx.GroupIndex)
                {
                    bool enabled = false;
                    if (UserSettings.ActiveBoat != null)
                        enabled = UserSettings.ActiveBoat.EVCGatewayEnabled;
                    response.Add(Convert.ToByte(enabled));
                }
                else if (ActiveParameterFamily == ParameterFamily.Internal && ActiveParameterGroupIndex == Singleton<ParametersDatabase>.Instance.Param_SetNMEATx.GroupIndex)
                {
                    bool enabled = false;
                    if (UserSettings.ActiveBoat != null)
                        enabled = UserSettings.ActiveBoat.NMEA2000GatewayEnabled;
                    response.Add(Convert.ToByte(enabled));
                }
                else
                {
                    // Any other group must exist in the parameter database for this family and
                    // index. If it does not, the reply is the same 0xFF 0xFF used for invalid
                    // requests.
                    var activeParametergroup = Singleton<ParametersDatabase>.Instance.ParameterGroups.FirstOrDefault(g => (g.Family == ActiveParameterFamily && g.GroupIndex == ActiveParameterGroupIndex));
                    if (activeParametergroup == null)
                    {
                        var invalid = new byte[] { 0xFF, 0xFF };
                        return invalid;
                    }

                    // A known group whose family matches none of these branches gets only the two
                    // header bytes back.
                    if (activeParametergroup.Family == ParameterFamily.Internal)
                    {
                        SimulateInternalParameterResponse(response, activeParametergroup.GroupIndex);
                    }
                    else if (activeParametergroup.Family == ParameterFamily.EVC_PT || activeParametergroup.Family == ParameterFamily.EVC_SB)
                    {
                        SimulatePCUParametersResponse(response, activeParametergroup.Family, activeParametergroup.GroupIndex);
                    }
                    else if (activeParametergroup.Family == ParameterFamily.OfflineFaultCodes)
                    {
                        SimulateFaultCodeBufferResponse(response, activeParametergroup.GroupIndex);
                    }
                }

                // For example, a request for the serial number group returns the family byte, the
                // group byte and four more bytes, six bytes in all.
                return response.ToArray();
            }
        }

        /// <summary>
        /// Appends a fixed payload for a few internal groups. Any other internal group adds
        /// nothing, so its reply is just the two header bytes.
        /// </summary>
        private void SimulateInternalParameterResponse(List<byte> response, int groupIndex)
        {
            if (groupIndex == Singleton<ParametersDatabase>.Instance.Param_Passkey.GroupIndex)
            {
                response.Add(0x39);
                response.Add(0x05);
                response.Add(0x00);
                response.Add(0x00);
            }
            else if (groupIndex == Singleton<ParametersDatabase>.Instance.Param_NMBTGWPartnumber.GroupIndex)
            {
                var partnumber = "_simulation";
                var partnumberBytes = System.Text.Encoding.ASCII.GetBytes(partnumber);
                response.AddRange(partnumberBytes);
            }
            else if (groupIndex == Singleton<ParametersDatabase>.Instance.Param_NMBTGWSerialNumber.GroupIndex)
            {
                // BitConverter uses the machine's byte order, so 9999 (0x270F) becomes 0x0F, 0x27,
                // 0x00, 0x00 on little-endian hardware.
                response.AddRange(BitConverter.GetBytes((uint)9999));
            }
            else if (groupIndex == Singleton<ParametersDatabase>.Instance.Param_NMBTGWSWNumber.GroupIndex)
            {
                response.AddRange(System.Text.Encoding.ASCII.GetBytes("00000000A00"));
            }
        }

        /// <summary>
        /// Appends a fixed payload per driveline side and group. Each chassis number string is 16
        /// ASCII bytes and each Info1 reply is 13 bytes. The two Info1 replies differ only in their
        /// first byte and their ninth byte. Any unmatched EVC group falls through to 11 zero bytes.
        /// </summary>
        private void SimulatePCUParametersResponse(List<byte> response, ParameterFamily family, int groupIndex)
        {
            if (family == ParameterFamily.EVC_PT && groupIndex == Singleton<ParametersDatabase>.Instance.EVCAbout_ChassiNrPT.GroupIndex)
            {
                var chassinumber = "grodan_boll_____";
                var chassinumberBytes = System.Text.Encoding.ASCII.GetBytes(chassinumber);
                response.AddRange(chassinumberBytes);
            }
            else if (family == ParameterFamily.EVC_SB && groupIndex == Singleton<ParametersDatabase>.Instance.EVCAbout_ChassiNrSB.GroupIndex)
            {
                var chassinumber = "kalle_stropp____";
                var chassinumberBytes = System.Text.Encoding.ASCII.GetBytes(chassinumber);
                response.AddRange(chassinumberBytes);
            }
            else if (family == ParameterFamily.EVC_PT && groupIndex == Singleton<ParametersDatabase>.Instance.EVCAbout_Info1PT.GroupIndex)
            {
                response.Add(0x0A);
                response.Add(0x01);
                response.Add(0x01);
                response.Add(0x02);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
            }
            else if (family == ParameterFamily.EVC_SB && groupIndex == Singleton<ParametersDatabase>.Instance.EVCAbout_Info1SB.GroupIndex)
            {
                response.Add(0x0B);
                response.Add(0x01);
                response.Add(0x01);
                response.Add(0x02);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x01);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
            }
            else if((family == ParameterFamily.EVC_PT && groupIndex == Singleton<ParametersDatabase>.Instance.EVCAbout_Info5PT.GroupIndex) ||
                    (family == ParameterFamily.EVC_SB && groupIndex == Singleton<ParametersDatabase>.Instance.EVCAbout_Info5SB.GroupIndex))
            {
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x02);
            }
            else
            {
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
            }
        }

        /// <summary>
        /// Both buffer groups return the same 16 bytes: four 0x00 followed by twelve 0xFF.
        /// </summary>
        private void SimulateFaultCodeBufferResponse(List<byte> response, int groupIndex)
        {
            if (groupIndex == Singleton<ParametersDatabase>.Instance.Param_FaultcodeBuffer.GroupIndex)
            {
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
            }
            else if (groupIndex == Singleton<ParametersDatabase>.Instance.Param_FaultcodeBufferEngineHours.GroupIndex)
            {
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0x00);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
                response.Add(0xFF);
            }
            else
            {
                // Any other offline fault code group throws here. The exception propagates out of
                // the Value getter and out of ReadAsync.
                throw new NotImplementedException();
            }
        }

        private bool ValidRequestData
        {
            get
            {
                // A request is usable only if it holds at least the family byte and the group
                // index byte.
                if (requestData != null && requestData.Length >= 2)
                    return true;
                else
                    return false;
            }
        }

        public ParameterFamily? ActiveParameterFamily
        {
            get
            {
                if (ValidRequestData)
                {
                    // The raw byte is cast straight to the enum, so a byte with no matching member
                    // still produces a family value. That value matches no branch or database
                    // group.
                    return (ParameterFamily)requestData[0];
                }
                else
                {
                    return null;
                }
            }
        }

        public int? ActiveParameterGroupIndex
        {
            get
            {
                if (ValidRequestData)
                {
                    // The group index is the second byte, so it ranges from 0 to 255.
                    return (int)requestData[1];
                }
                else
                {
                    return null;
                }
            }
        }

        public byte[] ActiveParameterGroupValues
        {
            get
            {
                // Returns a new array of the bytes after the two header bytes, or null when the
                // request carries only the header.
                if (ValidRequestData && requestData.Length > 2)
                {
                    return requestData.Skip(2).ToArray();
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
