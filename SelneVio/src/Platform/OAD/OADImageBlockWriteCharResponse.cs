using System;
using System.Linq;
using Plugin.BLE.Abstractions.Contracts;

namespace SelneVio.Platform.OAD
{
    /// <summary>
    /// This class hold information about the response received after writing to the image block write characteristic.
    /// </summary>
    public class OADImageBlockWriteCharResponse
    {
        /// <summary>
        ///  This is a byte array with the response
        /// </summary>
        byte[] bytes;
        /// <summary>
        /// should hold the OADExtendedControlCommand of the transmitted packet
        /// </summary>
        public OADExtendedControlCommand Command
        {
            // The response layout is 6 bytes: command, return value, then a 4-byte block number.
            get => (OADExtendedControlCommand)bytes[0];
        }
        /// <summary>
        /// The rope holds a return value to indicate the result of the transfer
        /// </summary>
        public OADReturnValue ReturnValue
        {
            get => (OADReturnValue)bytes[1];
        }
        /// <summary>
        /// The block number for the block transfered
        /// </summary>
        public uint BlockNumber
        {
            get
            {
                var blockNumberBytes = bytes.Skip(2).Take(4).ToArray();
                // Uses the platform byte order, little-endian on Android, so bytes 01 00 00 00
                // read as block 1.
                return BitConverter.ToUInt32(blockNumberBytes, 0);
            }
        }
        /// <summary>
        ///  Check if the data bytes hold a valid image block write response
        /// </summary>
        bool ValidResponse
        {
            get
            {
                if (bytes != null &&
                    bytes.Length == 6 &&
                    Command == OADExtendedControlCommand.ImageBlockWriteCharResponse)
                {
                    return true;
                }
                return false;
            }
        }
        public bool OADBlockWriteSuccess
        {
            get
            {
                // A return value of 0 counts as success.
                if (ValidResponse && ReturnValue == OADReturnValue.OAD_SUCCESS)
                {
                    return true;
                }
                return false;
            }
        }
        public bool OADFinished
        {
            get
            {
                // Completion is reported as OAD_DL_COMPLETE together with block number 0.
                if (ValidResponse && ReturnValue == OADReturnValue.OAD_DL_COMPLETE && BlockNumber == 0)
                {
                    return true;
                }
                return false;
            }
        }
        public OADImageBlockWriteCharResponse(byte[] initBytes)
        {
            bytes = initBytes;
        }
        public override string ToString()
        {
            return string.Format("{0:X}, {1}, {2}", Command, ReturnValue, BlockNumber);
        }
    }
}
