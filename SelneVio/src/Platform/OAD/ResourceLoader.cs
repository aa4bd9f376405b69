// The project's loader of embedded resources, which OADBinaryReader calls:
// the bytes of the resource of an assembly whose name is, or ends with, the file name asked for.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace EmbeddedResources
{
    public static class ResourceLoader
    {
        public static byte[] GetEmbeddedResourceBytes(Assembly assembly, string resourceFileName)
        {
            var resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(name => name == resourceFileName || name.EndsWith("." + resourceFileName, StringComparison.OrdinalIgnoreCase));
            if (resourceName == null)
            {
                throw new FileNotFoundException($"No resource {resourceFileName} in {assembly.GetName().Name}.", resourceFileName);
            }
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
