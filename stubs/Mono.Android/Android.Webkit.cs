// Stand-in for Android's web view: it keeps the URL it loads (the host prints it). A
// file:///android_asset/ page is read from the app's Assets folder; a missing one shows Android's
// error (net::ERR_FILE_NOT_FOUND). Other pages are not fetched.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Webkit
{
    public partial class WebView
    {
        const string AssetPrefix = "file:///android_asset/";

        WebViewClient client;

        public string Url { get; private set; }

        /// <summary>The page's title (an asset's &lt;title&gt;), or null.</summary>
        public string Title { get; private set; }

        /// <summary>The load error shown instead of the page, or null.</summary>
        public string Error { get; private set; }

        public WebSettings Settings { get; } = new WebSettings();

        public void SetWebViewClient(WebViewClient client) => this.client = client;

        public void LoadUrl(string url)
        {
            Url = url;
            Title = null;
            Error = null;
            if (url != null && url.StartsWith(AssetPrefix))
            {
                var file = Path.Combine(ResourceTable.AssetsDirectory ?? "", url.Substring(AssetPrefix.Length));
                if (File.Exists(file))
                {
                    var match = Regex.Match(File.ReadAllText(file), @"<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    Title = match.Success ? match.Groups[1].Value.Trim() : null;
                }
                else
                {
                    Error = "net::ERR_FILE_NOT_FOUND";
                    client?.OnReceivedError(this, new WebResourceError(Error), url);
                }
            }
            client?.OnPageFinished(this, url);
        }

        public void Reload() => LoadUrl(Url);

    }

    public partial class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public partial class WebResourceError : Java.Lang.Object
    {
        public WebResourceError(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public partial class WebViewClient : Java.Lang.Object
    {
        public WebViewClient()
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, WebResourceError error, string failingUrl)
        {
        }

    }
}

namespace Android.Preferences
{
    public static partial class PreferenceManager
    {
        /// <summary>The app's default preferences (PACKAGE_preferences.xml in the data folder).</summary>
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) =>
            Android.Content.SharedPreferences.Open((context?.PackageName ?? "app") + "_preferences");
    }
}
