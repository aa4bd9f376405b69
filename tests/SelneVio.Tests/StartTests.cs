using System.IO;
using Xunit;

namespace SelneVio.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRunGoesThroughTheDisclaimerToTheMainScreen()
        {
            var host = new HostRun();
            host.Run("screen", "tap ok_disclaimer_btn", "back", "screen");

            Assert.Equal(0, host.ExitCode);
            Assert.Contains("== SplashActivity ==", host.ScreenAfter("screen"));
            Assert.Contains("ok_disclaimer_btn Button", host.ScreenAfter("screen"));
            // First use: the main screen opens the add-vessel screen on top of itself.
            Assert.Contains("== AddVesselActivity ==", host.ScreenAfter("tap ok_disclaimer_btn"));
            var main = host.ScreenAfter("screen", 2);
            Assert.Contains("== MainActivity ==", main);
            Assert.Contains("captain_navigation BottomNavigationView", main);
            Assert.True(File.Exists(Path.Combine(host.Data, "files", "Library", "signal_logs_2.db3")));
            Assert.True(File.Exists(Path.Combine(host.Data, "files", "Library", "Caches", "fault_code_texts_2.db3")));
        }

        [Fact]
        public void NeverShowAgainSkipsTheDisclaimerOnTheNextRun()
        {
            var host = new HostRun();
            host.Run("tap never_show_again_btn");
            host.Run("screen", "wait 2000", "screen");

            Assert.Equal(0, host.ExitCode);
            Assert.DoesNotContain("ok_disclaimer_btn", host.ScreenAfter("screen"));
            Assert.DoesNotContain("SplashActivity", host.ScreenAfter("wait 2000"));
        }
    }
}
