/*
 * Reads header fields straight from the start of a firmware image's bytes, with no validation up
 * front. Each property slices the array again on every access, so a short image fails only when a
 * field past its end is read. Integer fields are decoded with BitConverter in the device's byte
 * order.
 */
using System;
using System.Linq;

namespace SelneVio.Platform.OAD
{
    public class OADMetadata
    {
        /// <summary>
        /// Keeps the caller's array by reference, so later changes to it show up in every property.
        /// </summary>
        byte[] imageBytes;

        /// <summary>
        /// Bytes 0 to 7; an image shorter than 8 bytes yields a shorter array rather than an error.
        /// </summary>
        public byte[] imgID
        {
            get => imageBytes.Take(8).ToArray();
        }
        public string imgID_Str
        {
            get => System.Text.Encoding.ASCII.GetString(imgID);
        }
        /// <summary>
        /// Bytes 8 to 11; for example 78 56 34 12 reads as 0x12345678 on a little-endian device,
        /// and fewer than 4 available bytes make BitConverter throw.
        /// </summary>
        public uint crc32
        {
            get
            {
                var valueBytes = imageBytes.Skip(8).Take(4).ToArray();
                return BitConverter.ToUInt32(valueBytes, 0);
            }
        }
        /// <summary>
        /// Single-byte fields use First, which throws InvalidOperationException when the image ends
        /// before that offset.
        /// </summary>
        public byte bimVer
        {
            get => imageBytes.Skip(12).First();
        }
        public byte metaVer
        {
            get => imageBytes.Skip(13).First();
        }
        public ushort techType
        {
            get
            {
                var valueBytes = imageBytes.Skip(14).Take(2).ToArray();
                return BitConverter.ToUInt16(valueBytes, 0);
            }
        }
        public byte imgCpStat
        {
            get => imageBytes.Skip(16).First();
        }
        public byte crcStat
        {
            get => imageBytes.Skip(17).First();
        }
        public byte imgType
        {
            get => imageBytes.Skip(18).First();
        }
        public byte imgNo
        {
            get => imageBytes.Skip(19).First();
        }
        public uint imgVld
        {
            get
            {
                byte[] valueBytes = imageBytes.Skip(20).Take(4).ToArray();
                return BitConverter.ToUInt32(valueBytes, 0);
            }
        }
        /// <summary>
        /// Bytes 24 to 27; OADImageIdentityPayload copies this value, but OADImage then replaces it
        /// with the real byte count.
        /// </summary>
        public uint len
        {
            get
            {
                byte[] valueBytes = imageBytes.Skip(24).Take(4).ToArray();
                return BitConverter.ToUInt32(valueBytes, 0);
            }
        }
        public uint prgEntry
        {
            get
            {
                byte[] valueBytes = imageBytes.Skip(28).Take(4).ToArray();
                return BitConverter.ToUInt32(valueBytes, 0);
            }
        }
        public byte[] softVer
        {
            get => imageBytes.Skip(32).Take(4).ToArray();
        }

        public OADMetadata(byte[] imageBytes)
        {
            this.imageBytes = imageBytes;
        }
    }
}
