using System;
using System.IO;
using System.Threading;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using SelneVio.Android;
using SelneVio.Android.LocationProvider;

namespace SelneVio.Tests
{
    /// <summary>
    /// Starts the app once, as Android does: its Application on the UI thread (a thread here that
    /// pumps the stand-in's UI queue for the whole run), which opens the databases, creates the
    /// singletons and starts and binds the location service.
    /// </summary>
    static class AppStart
    {
        static readonly Lazy<App> app = new Lazy<App>(Start);

        public static App Run() => app.Value;

        static App Start()
        {
            ResourceTable.Configure(typeof(App).Assembly, HostRun.Resources, false);
            global::Android.Content.Context.DataDirectory = Path.Combine(TestSetup.Home, "data");

            App started = null;
            var ready = new ManualResetEventSlim();
            new Thread(() =>
            {
                Looper.MainLooper.AttachCurrentThread();
                started = new App(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                started.OnCreate();
                ready.Set();
                while (true)
                {
                    Looper.MainLooper.RunFor(1000);
                }
            }) { IsBackground = true }.Start();
            ready.Wait();
            SpinWait.SpinUntil(() => { try { return AndroidLocationManager.Current.LocationService != null; } catch (Exception) { return false; } }, 10000);
            return started;
        }
    }
}
