/*
 * Builds the 22-byte image identity record from an OADMetadata, packing selected header fields
 * into a fixed layout in headerBytes. Each property reads or writes its own slice of that buffer,
 * so setters change the bytes directly and getters always show the current contents. Multi-byte
 * integers go through BitConverter and so follow the device's byte order.
 */
using System;
using System.Text;
using System.Linq;

namespace SelneVio.Platform.OAD
{
    /// <summary>
    /// A class that represents the bytes returned when reading from image identity characteristic.
    /// This characteristic is read in OAD service the same way as OADMetadataImage.
    /// You might not need this class at all if you already have the imageIdentityPayload.
    /// </summary>
    public class OADImageIdentityPayload
    {
        /// <summary>
        /// Holds information about the metadata
        /// </summary>
        public byte[] headerBytes = new byte[22];

        /// <summary>
        /// Bytes 0 to 7; the setter copies the whole given array from offset 0, so it expects
        /// exactly 8 bytes.
        /// </summary>
        public byte[] imgID
        {
            get => headerBytes.Take(8).ToArray();
            set => value.CopyTo(headerBytes, 0);
        }
        /// <summary>
        /// ASCII decoding turns any byte above 0x7F into '?'.
        /// </summary>
        public string imgID_Str
        {
            get => Encoding.ASCII.GetString(imgID);
        }
        public byte bimVer
        {
            get => headerBytes.Skip(8).First();
            set => headerBytes[8] = value;
        }
        public byte metaVer
        {
            get => headerBytes.Skip(9).First();
            set => headerBytes[9] = value;
        }
        public byte imgCpStat
        {
            get => headerBytes.Skip(10).First();
            set => headerBytes[10] = value;
        }
        public byte crcStat
        {
            get => headerBytes.Skip(11).First();
            set => headerBytes[11] = value;
        }
        public byte imgType
        {
            get => headerBytes.Skip(12).First();
            set => headerBytes[12] = value;
        }
        public byte imgNo
        {
            get => headerBytes.Skip(13).First();
            set => headerBytes[13] = value;
        }
        /// <summary>
        /// Bytes 14 to 17; for example 4096 is stored as 00 10 00 00 on a little-endian device.
        /// </summary>
        public uint len
        {
            get
            {
                byte[] lenBytes = headerBytes.Skip(14).Take(4).ToArray();
                return BitConverter.ToUInt32(lenBytes, 0);
            }
            set
            {
                byte[] lenBytes = BitConverter.GetBytes(value);
                lenBytes.CopyTo(headerBytes, 14);
            }
        }
        /// <summary>
        /// Bytes 18 to 21; the setter, like imgID's, expects exactly 4 bytes.
        /// </summary>
        public byte[] softVer
        {
            get => headerBytes.Skip(18).Take(4).ToArray();
            set => value.CopyTo(headerBytes, 18);
        }
        public string softVer_Str
        {
            get => Encoding.ASCII.GetString(softVer);
        }

        /// <summary>
        /// The metadata's crc32, techType, imgVld and prgEntry are left out, so the offsets shift:
        /// bimVer sits at 12 in the image but at 8 here, and len moves from 24 to 14. OADImage
        /// overwrites len and imgCpStat right after this constructor runs.
        /// </summary>
        public OADImageIdentityPayload(OADMetadata oadMetadata)
        {
            imgID = oadMetadata.imgID;
            bimVer = oadMetadata.bimVer;
            metaVer = oadMetadata.metaVer;
            imgCpStat = oadMetadata.imgCpStat;
            crcStat = oadMetadata.crcStat;
            imgType = oadMetadata.imgType;
            imgNo = oadMetadata.imgNo;
            len = oadMetadata.len;
            softVer = oadMetadata.softVer;
        }
    }
}
