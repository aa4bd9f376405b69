/*
 * Launch screen that shows the app version and then either a disclaimer with two buttons or, once
 * the user has chosen never to see it again, a 1.5-second hold before opening MainActivity. The
 * timed path follows the activity lifecycle: OnPause cancels the current token source, and
 * OnResume creates a new one and restarts the wait. As a result, MainActivity opens only while the
 * splash is in the foreground.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Serilog;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;

namespace SelneVio.Android
{
    /// <summary>
    /// NoHistory keeps the splash out of the back stack.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/AppTheme.Splash",
        Label = "@string/app_name")]
    public class SplashActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Portrait is requested when the lockOrientation resource is false; otherwise the
            // orientation is left as it is.
            if (!Resources.GetBoolean(Resource.Boolean.lockOrientation))
            {
                RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
            }

            SetContentView(Resource.Layout.activity_splash);

            var versionNumber = FindViewById<TextView>(Resource.Id.versionNumberText);
            // If the package name is not found, the version text stays unset, the stack trace is
            // printed and startup continues.
            try
            {
                versionNumber.Text = ApplicationContext.PackageManager.GetPackageInfo(ApplicationContext.PackageName, 0).VersionName;
            }
            catch (global::Android.Content.PM.PackageManager.NameNotFoundException e)
            {
                e.PrintStackTrace();
            }


            // When the disclaimer is shown, no token source is created, so OnResume never starts
            // the timer and only a button opens MainActivity.
            if (UserSettings.DontShowDisclaimer)
            {
                _startupCts = new CancellationTokenSource();
                var task = new Task(SimulateStartup);
                task.Start();
            }
            else
            {
                _okDisclaimerBtn = FindViewById<Button>(Resource.Id.ok_disclaimer_btn);
                _neverShowButton = FindViewById<Button>(Resource.Id.never_show_again_btn);

                _okDisclaimerBtn.Visibility = ViewStates.Visible;
                _neverShowButton.Visibility = ViewStates.Visible;

                _okDisclaimerBtn.Click += _okDisclaimerBtn_Click;
                _neverShowButton.Click += _neverShowButton_Click;
            }
        }

        private void _neverShowButton_Click(object sender, EventArgs e)
        {
            UserSettings.DontShowDisclaimer = true;
            StartMainActivity();
        }

        private void _okDisclaimerBtn_Click(object sender, EventArgs e)
        {
            StartMainActivity();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Only a cancelled source triggers a restart; on the first resume after OnCreate the
            // timer is still running and is left alone.
            if (_startupCts != null && _startupCts.IsCancellationRequested)
            {
                _startupCts = new CancellationTokenSource();
                new Task(SimulateStartup).Start();
            }
        }

        protected override void OnPause()
        {
            _startupCts?.Cancel();
            base.OnPause();
        }

        /// <summary>
        /// Holds the splash for 1.5 seconds. It runs on a worker task, and StartMainActivity is
        /// posted to the UI thread unless the screen was paused meanwhile.
        /// </summary>
        async void SimulateStartup()
        {
            // Captured locally so that a source created by a later OnResume does not affect this
            // run's check.
            var cts = _startupCts;
            try
            {
                await Task.Delay(1500, cts.Token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            RunOnUiThread(() =>
            {
                // Checked again because a pause can happen after the delay completes but before
                // the posted action runs.
                if (!cts.IsCancellationRequested)
                {
                    StartMainActivity();
                }
            });
        }

        private CancellationTokenSource _startupCts;

        private Button _okDisclaimerBtn;
        private Button _neverShowButton;

        /// <summary>
        /// Empty override, so the back button does nothing on the splash.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        /// <summary>
        /// Finishing after starting means returning from MainActivity does not land back on the
        /// splash.
        /// </summary>
        void StartMainActivity()
        {
            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
            Finish();
        }

        ILogger log = DebugLogger.GetLogger(nameof(SplashActivity));
    }
}
