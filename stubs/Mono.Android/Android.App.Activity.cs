// Stand-in for Android's activities and their stack: an activity is created by type, goes through
// OnCreate/OnStart/OnResume and back down to OnDestroy on the one UI thread, gets results
// (StartActivityForResult, SetResult, Finish) and its options menu. Activities whose intent names
// no class are handed to SystemIntents (another app would handle them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed partial class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed partial class ServiceAttribute : Attribute
    {
    }

    public enum Stage
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    public partial class Activity
    {
        static readonly List<Activity> stack = new List<Activity>();

        /// <summary>The activity on top (the one the user sees), or null.</summary>
        public static Activity Top => stack.LastOrDefault();

        Intent intent;
        Window window;
        Resources resources;
        Android.Views.Menu optionsMenu;
        bool optionsMenuValid;
        Activity caller;
        Android.Support.V4.App.Fragment callerFragment;
        int requestCode = -1;
        Result resultCode = Result.Canceled;
        Intent resultData;

        public Stage Stage { get; private set; }

        public Intent Intent
        {
            get => intent;
            set => intent = value;
        }

        public Window Window => window ??= new Window(this);

        public override Context ApplicationContext => Android.App.Application.Context;

        public override Resources Resources => resources ??= Android.App.Application.Context?.Resources ?? new Resources();

        public ScreenOrientation RequestedOrientation { get; set; }

        public View CurrentFocus { get; internal set; }

        public bool IsFinishing { get; private set; }

        /// <summary>Whether this activity was declared with NoHistory.</summary>
        public bool NoHistory => GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;

        /// <summary>The root the content view is put into (the activity's window).</summary>
        internal Android.Widget.FrameLayout ContentRoot { get; private set; }

        /// <summary>The options menu as the activity and its fragments last built it.</summary>
        public Android.Views.Menu OptionsMenu
        {
            get
            {
                if (!optionsMenuValid)
                {
                    optionsMenuValid = true;
                    optionsMenu = new Android.Views.Menu(this);
                    // A false from OnCreateOptionsMenu only skips OnPrepareOptionsMenu here. Its
                    // items stay in the menu that the host prints and lets the user choose, while
                    // Android shows no menu in that case.
                    bool show = OnCreateOptionsMenu(optionsMenu);
                    CreateFragmentsMenu(optionsMenu);
                    if (show)
                    {
                        OnPrepareOptionsMenu(optionsMenu);
                    }
                    PrepareFragmentsMenu(optionsMenu);
                }
                return optionsMenu;
            }
        }

        public virtual MenuInflater MenuInflater => new MenuInflater(this);

        public virtual LayoutInflater LayoutInflater => new LayoutInflater(this);

        public virtual void SetContentView(int layoutResID)
        {
            ContentRoot.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, ContentRoot, true);
        }

        public virtual T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public virtual View FindViewById(int id) => ContentRoot.FindViewById(id);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Enqueue(action);
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>The activity's window is shown for the first time (after its first OnResume).</summary>
        public virtual void OnAttachedToWindow()
        {
        }

        /// <summary>The activity's window is gone (when it is destroyed).</summary>
        public virtual void OnDetachedFromWindow()
        {
        }

        bool attachedToWindow;

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>The menu is made again on the UI queue (as on the next frame), while the activity shows.</summary>
        public virtual void InvalidateOptionsMenu()
        {
            optionsMenuValid = false;
            if (Stage == Stage.Resumed)
            {
                Looper.MainLooper.Enqueue(() =>
                {
                    if (Stage == Stage.Resumed)
                    {
                        _ = OptionsMenu;
                    }
                });
            }
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.SuperDispatchTouchEvent(ev);

        /// <summary>The stand-in grants every permission; the answer comes on the UI queue.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = permissions.Select(p => Permission.Granted).ToArray();
            Looper.MainLooper.Enqueue(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        /// <summary>
        /// This always answers false here. Android answers true after the user has denied the
        /// permission once.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public override void StartActivity(Intent intent) => Start(intent, this, null, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => Start(intent, this, null, requestCode);

        public void SetResult(Result resultCode, Intent data)
        {
            this.resultCode = resultCode;
            resultData = data;
        }

        /// <summary>Takes the activity off the stack (on the UI queue); a waiting caller gets the result.</summary>
        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }
            IsFinishing = true;
            Looper.MainLooper.Enqueue(() => Remove(this));
        }

        /// <summary>
        /// Starts what the intent names: an activity class of the app, else what another app would
        /// do (SystemIntents). Runs on the UI queue, after the caller's current work.
        /// </summary>
        internal static void Start(Intent intent, Activity from, Android.Support.V4.App.Fragment fragment, int requestCode)
        {
            Looper.MainLooper.Enqueue(() =>
            {
                if (intent.ComponentType == null)
                {
                    SystemIntents.Handle(intent, from, fragment, requestCode);
                    return;
                }
                Launch(intent, from, fragment, requestCode);
            });
        }

        /// <summary>Creates the activity the intent names and brings it to the front (on the calling, UI thread).</summary>
        public static Activity Launch(Intent intent, Activity from = null, Android.Support.V4.App.Fragment fragment = null, int requestCode = -1)
        {
            var type = intent.ComponentType;
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            if (attribute?.LaunchMode == LaunchMode.SingleTask || attribute?.LaunchMode == LaunchMode.SingleTop && Top?.GetType() == type)
            {
                var existing = stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var above in stack.Skip(stack.IndexOf(existing) + 1).Reverse().ToList())
                    {
                        above.IsFinishing = true;
                        Remove(above);
                    }
                    // The intent is replaced before OnNewIntent, so Intent returns the new one.
                    // Android keeps the old intent until the app calls SetIntent.
                    existing.Intent = intent;
                    // When activities were removed above it, OnNewIntent arrives after the
                    // activity has already been restarted and resumed. When it was already on top,
                    // it arrives with no pause around it. Android always pauses the activity
                    // before OnNewIntent and resumes it afterwards.
                    existing.OnNewIntent(intent);
                    return existing;
                }
            }

            var previous = Top;
            if (previous != null && previous.Stage == Stage.Resumed)
            {
                previous.PerformPause();
            }

            var activity = Create(type);
            activity.intent = intent;
            activity.caller = requestCode >= 0 ? from : null;
            activity.callerFragment = requestCode >= 0 ? fragment : null;
            activity.requestCode = requestCode;
            stack.Add(activity);
            activity.PerformCreate();
            activity.PerformStart();
            activity.PerformResume();

            if (previous != null && previous != activity)
            {
                if (previous.NoHistory && !previous.IsFinishing)
                {
                    previous.IsFinishing = true;
                }
                if (previous.IsFinishing)
                {
                    Remove(previous);
                }
                else if (previous.Stage == Stage.Paused)
                {
                    previous.PerformStop();
                }
            }
            return activity;
        }

        static Activity Create(Type type) => (Activity)CreateComponent(type);

        /// <summary>Creates a component (activity, service, application, receiver) by its plain constructor, else its (IntPtr, JniHandleOwnership) one.</summary>
        public static object CreateComponent(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            try
            {
                var plain = type.GetConstructor(flags, null, Type.EmptyTypes, null);
                return plain != null
                    ? plain.Invoke(null)
                    : Activator.CreateInstance(type, flags, null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static void Remove(Activity activity)
        {
            if (!stack.Contains(activity))
            {
                return;
            }
            bool wasTop = Top == activity;
            if (activity.Stage == Stage.Resumed)
            {
                activity.PerformPause();
            }
            stack.Remove(activity);

            var next = Top;
            if (wasTop && next != null)
            {
                if (next.Stage == Stage.Stopped)
                {
                    next.OnRestart();
                    next.PerformStart();
                }
            }
            if (activity.requestCode >= 0 && activity.caller != null)
            {
                if (activity.callerFragment != null)
                {
                    activity.callerFragment.OnActivityResult(activity.requestCode, activity.resultCode, activity.resultData);
                }
                else
                {
                    activity.caller.OnActivityResult(activity.requestCode, activity.resultCode, activity.resultData);
                }
            }
            if (wasTop && next != null && next.Stage != Stage.Resumed)
            {
                next.PerformResume();
            }
            if (activity.Stage != Stage.Stopped)
            {
                activity.PerformStop();
            }
            activity.PerformDestroy();
        }

        /// <summary>Gives a result to a waiting activity or fragment (the system apps' answers).</summary>
        internal static void DeliverResult(Activity to, Android.Support.V4.App.Fragment fragment, int requestCode, Result resultCode, Intent data)
        {
            if (fragment != null)
            {
                fragment.OnActivityResult(requestCode, resultCode, data);
            }
            else
            {
                to?.OnActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>The Back key: a shown dialog or popup is closed first, then an open drawer (as DrawerLayout does), else OnBackPressed.</summary>
        public static void PressBack()
        {
            foreach (var overlay in Enumerable.Reverse(Overlays.Over(Top)))
            {
                if (overlay.Cancel())
                {
                    return;
                }
            }
            if (Top?.Window.DecorView.AllViews().OfType<Android.Support.V4.Widget.DrawerLayout>().FirstOrDefault(d => d.IsOpen) is Android.Support.V4.Widget.DrawerLayout drawer)
            {
                drawer.CloseDrawers();
                return;
            }
            Top?.OnBackPressed();
        }

        void PerformCreate()
        {
            ContentRoot = new Android.Widget.FrameLayout(this) { Id = Android.Resource.Id.Content, IsAttachedToWindow = true, WindowOwner = this };
            Stage = Stage.Created;
            // The saved state is always null here, because Launch is the only path that creates an
            // activity. Android passes the saved Bundle when it recreates an activity, for example
            // after a rotation.
            OnCreate(null);
            AfterCreate();
        }

        internal virtual void AfterCreate()
        {
        }

        void PerformStart()
        {
            Stage = Stage.Started;
            OnStart();
            FragmentsTo(Stage.Started);
        }

        void PerformResume()
        {
            Stage = Stage.Resumed;
            OnResume();
            OnPostResume();
            FragmentsTo(Stage.Resumed);
            InvalidateOptionsMenu();
            if (!attachedToWindow)
            {
                attachedToWindow = true;
                OnAttachedToWindow();
            }
        }

        void PerformPause()
        {
            FragmentsTo(Stage.Paused);
            Stage = Stage.Paused;
            OnPause();
        }

        void PerformStop()
        {
            FragmentsTo(Stage.Stopped);
            Stage = Stage.Stopped;
            OnStop();
        }

        void PerformDestroy()
        {
            FragmentsTo(Stage.Destroyed);
            Stage = Stage.Destroyed;
            OnDestroy();
            // Dialogs and popups this activity still shows are simply taken off the list of what
            // shows. Android reports such windows as leaked when their activity is destroyed.
            foreach (var overlay in Overlays.Shown.Where(o => o.Owner == this).ToList())
            {
                Overlays.Shown.Remove(overlay);
            }
            ContentRoot.DispatchAttached(false);
            if (attachedToWindow)
            {
                attachedToWindow = false;
                OnDetachedFromWindow();
            }
        }

        /// <summary>Moves the activity's fragments along with it (FragmentActivity does).</summary>
        internal virtual void FragmentsTo(Stage stage)
        {
        }

        /// <summary>The item of the options menu (or of the home button) was chosen.</summary>
        public virtual bool SelectOptionsItem(IMenuItem item) => OnOptionsItemSelected(item) || FragmentsItemSelected(item);
    }
}
