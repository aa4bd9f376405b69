using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The app keeps its state in singletons and in the settings files under HOME, so the tests run
// one at a time against a private HOME.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelneVio.Tests
{
    static class TestSetup
    {
        // HOME is a folder below the private one, as the app keeps files one level up from it (FileHelper).
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "selnevio-tests-" + Guid.NewGuid().ToString("N"), "home");

        [ModuleInitializer]
        internal static void PointHomeAtTempFolder()
        {
            // .NET takes $HOME/Documents as the personal folder, and only when it exists.
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
        }
    }
}
