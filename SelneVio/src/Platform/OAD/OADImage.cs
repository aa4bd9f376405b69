using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.BLE.Abstractions.Contracts;

namespace SelneVio.Platform.OAD
{
    /// <summary>
    /// Keeps the whole image and reads the metadata and identity payload straight from its first
    /// bytes.
    /// </summary>
    public class OADImage
    {
        /// <summary>
        /// Holds the entire image.
        /// </summary>
        byte[] imageBytes;
        /// <summary>
        /// Holds information about the image
        /// </summary>
        public OADMetadata metadata;
        /// <summary>
        /// used when OAD services reads identity bytes.
        /// </summary>
        public OADImageIdentityPayload imageIdentityPayload;
        /// <summary>
        /// Divides the image into blocks.
        /// </summary>
        List<List<byte>> blocks;
             
        /// <summary>
        /// Gives 0 until GetBlock has split the image, since the block list is still null.
        /// </summary>
        public int NumberOfBlocks
        {
            get
            {
                try
                {
                    return blocks.Count();
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// If this value doesn't equal to blockSize in method DivideImageIntoBlocks(blockSize) the image will be divided in new blocks.
        /// This prevents the image from begin divided everytime we read one block of the image.
        /// </summary>
        int blocksInitializedWithBlockSize = -1;

        public OADImage(byte[] imageBytes)
        {
            this.imageBytes = imageBytes;
            metadata = new OADMetadata(this.imageBytes);
            imageIdentityPayload = new OADImageIdentityPayload(metadata);
            // Identity length is the real byte count of the image, overwriting the length copied
            // from the header.
            imageIdentityPayload.len = (uint)imageBytes.Length;
            imageIdentityPayload.imgCpStat = 0xFE;
        }
        /// <summary>
        /// Returns a block of ImageInBytes.
        /// </summary>
        /// <returns>Block of ImageInBytes</returns>
        internal List<byte> GetBlock(int currentBlockIndex,int blockSize)
        {
            if (blocksInitializedWithBlockSize != blockSize)
            {
                DivideImageIntoBlocks(blockSize);
            }
            try
            {
                return blocks[currentBlockIndex];
            }
            catch (ArgumentOutOfRangeException)
            {
                return new List<byte>();
            }
        }
        /// <summary>
        /// Divides the image into blocks.
        /// </summary>
        /// <param name="blockSize"></param>
        private void DivideImageIntoBlocks(int blockSize)
        {
            var imageLength = imageBytes.Length;
            // Each block keeps 4 bytes of blockSize free, so blockSize must be over 4 or the
            // division fails.
            var bytesPerBlock = blockSize - 4;
            // The added block covers a remainder; with an exact fit the last block is empty.
            // Example: 1000 bytes with blockSize 244 gives 240 per block, 5 blocks, the last
            // holding 40 bytes.
            var numberOfBlocks = (imageLength / bytesPerBlock) + 1;
            blocks = new List<List<byte>>();

            for (int currentBlockIndex = 0; currentBlockIndex < numberOfBlocks; currentBlockIndex++)
            {
                var indexOffset = currentBlockIndex * bytesPerBlock;
                var block = imageBytes.Skip(indexOffset).Take(bytesPerBlock).ToList();
                blocks.Add(block);
            }
            blocksInitializedWithBlockSize = blockSize;
        }
    }
}
