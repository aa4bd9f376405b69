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
            // .NET's personal folder, where the settings are kept, is HOME/Documents when it exists
            // (else the current folder, which outlives the run).
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
        }
    }
}
