/*
 * Tests the dealer and FAQ pages by running host sessions and reading the screen printed after
 * each command. The dealer test runs twice on the same HostRun, so the second session restarts on
 * the same data, and ScreenAfter then reads only that session's output.
 */
using Xunit;

namespace SelneVio.Tests
{
    /// <summary>The drawer's Dealer and FAQ pages, run through the app's start (Legal info: NavigationTests).</summary>
    public class InfoPagesTests
    {
        const string DealerLocator = "http://www.marine-dealers.example/brand/en-en/contact/dealers.html";
        const string Faq = "https://www.marine-dashboard.example/en-en/for-owners/parts/accessories/EasyConnectFAQ.html";

        [Fact]
        public void DealerEmailIsSavedAndShownAfterARestartAndTheLocatorOpens()
        {
            var host = new HostRun();
            // The disclaimer is accepted and its screen left with back before the drawer item
            // opens; the later type command with no text empties the field.
            host.Run("tap ok_disclaimer_btn", "back", "menu itemDealer", "type input_dealer_email dealer@harbour.example",
                "menu menu_boat_settings_save", "type input_dealer_email",
                "tap link_findyourdealer", "menu action_refresh", "menu action_external_webview", "back");

            Assert.Equal(0, host.ExitCode);
            // Save is disabled until the field differs from the stored address, and is disabled
            // again once the address is saved or the field is emptied.
            Assert.Contains("menu_boat_settings_save \"Save\" [disabled]", host.ScreenAfter("menu itemDealer"));
            Assert.DoesNotContain("[disabled]", host.ScreenAfter("type input_dealer_email dealer@harbour.example"));
            Assert.Contains("menu_boat_settings_save \"Save\" [disabled]", host.ScreenAfter("menu menu_boat_settings_save"));
            Assert.Contains("menu_boat_settings_save \"Save\" [disabled]", host.ScreenAfter("type input_dealer_email"));
            Assert.Contains("findDealerWebView WebView " + DealerLocator, host.ScreenAfter("tap link_findyourdealer"));
            Assert.Contains("findDealerWebView WebView " + DealerLocator, host.ScreenAfter("menu action_refresh"));
            // The external action hands the locator page to the system as a VIEW intent instead of
            // showing it.
            Assert.Contains("system: android.intent.action.VIEW data=" + DealerLocator, host.ScreenAfter("menu action_external_webview"));
            // The second back returns from the locator to the dealer page and its link.
            Assert.Contains("link_findyourdealer", host.ScreenAfter("back", 2));

            // Run replaces Output, so the screens below come from this restart.
            host.Run("tap ok_disclaimer_btn", "back", "menu itemDealer", "type input_dealer_email dealer@harbour.example");

            Assert.Contains("input_dealer_email EditText \"dealer@harbour.example\"", host.ScreenAfter("menu itemDealer"));
            // The stored address typed again is unchanged: Save stays off.
            Assert.Contains("menu_boat_settings_save \"Save\" [disabled]", host.ScreenAfter("type input_dealer_email dealer@harbour.example"));
        }

        [Fact]
        public void FaqPageLoadsReloadsAndOpensInTheBrowser()
        {
            var host = new HostRun();
            host.Run("tap ok_disclaimer_btn", "back", "menu fragment_faq", "menu menuReload", "menu menuOpenExternal");

            Assert.Equal(0, host.ExitCode);
            Assert.Contains("fragment_faq_webview WebView " + Faq, host.ScreenAfter("menu fragment_faq"));
            // Reload shows the same page again, and the external menu hands it to the system.
            Assert.Contains("fragment_faq_webview WebView " + Faq, host.ScreenAfter("menu menuReload"));
            Assert.Contains("system: android.intent.action.VIEW data=" + Faq, host.ScreenAfter("menu menuOpenExternal"));
        }
    }
}
