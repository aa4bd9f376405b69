/*
 * Loads a firmware image embedded in the assembly that holds ResourceLoader and wraps its bytes in
 * an OADImage, which reads the header and later splits the bytes into blocks.
 */
using System;
using System.Linq;
using EmbeddedResources;
using Plugin.BLE.Abstractions.Contracts;

namespace SelneVio.Platform.OAD
{
    public static class OADBinaryReader
    {
        private const string fileName = "NMBTGW_BLE";
        private const string fileExt = "bin";
        public static OADImage ReadBinaryFile(string deviceImage)
        {
            var resourceBytes = ResourceLoader.GetEmbeddedResourceBytes(System.Reflection.Assembly.GetAssembly(typeof(ResourceLoader)), deviceImage);
            // Logs at most the first 100 bytes as hyphen-separated hex.
            Console.WriteLine("firstFewBytes: " + BitConverter.ToString(resourceBytes.Take(100).ToArray()));
            var image = new OADImage(resourceBytes);
            return image;
        }
    }
}
