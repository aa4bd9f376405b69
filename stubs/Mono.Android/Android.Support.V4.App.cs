// Stand-in for the support library's fragments: a fragment manager per activity (and per fragment,
// for its children) runs transactions on the UI queue (CommitNow at once), moves each fragment
// through its lifecycle with its host, and puts OnCreateView's view into its container. Fragments
// with an options menu add their items to the activity's menu.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    /// <summary>The fragment states, in order.</summary>
    public enum FragmentState
    {
        Initializing = 0,
        Created = 1,
        ViewCreated = 2,
        Started = 3,
        Resumed = 4,
    }

    public partial class Fragment : Java.Lang.Object
    {
        FragmentManager childFragmentManager;
        bool userVisibleHint = true;

        public Fragment()
        {
        }

        public FragmentState State { get; internal set; }

        /// <summary>The manager the fragment was added to.</summary>
        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ChildFragmentManager => childFragmentManager ??= new FragmentManager(this);

        public FragmentActivity Activity => FragmentManager?.Activity;

        public Context Context => Activity;

        /// <summary>
        /// This stub falls back to the application's resources even when the fragment is not
        /// attached. The support library's Fragment throws IllegalStateException in that case.
        /// </summary>
        public Resources Resources => Android.App.Application.Context?.Resources ?? Resources.Current;

        public Android.Views.View View { get; private set; }

        public Bundle Arguments { get; set; }

        public int Id { get; internal set; }

        public string Tag { get; internal set; }

        internal int ContainerId { get; set; }

        public bool IsAdded => FragmentManager != null && !Removing;

        internal bool Removing { get; set; }

        public bool IsDetached { get; internal set; }

        public bool IsResumed => State == FragmentState.Resumed;

        public bool IsVisible => IsAdded && View != null && View.IsShown;

        public bool HasOptionsMenu { get; set; }

        public bool MenuVisibility { get; private set; } = true;

        public virtual bool UserVisibleHint
        {
            get => userVisibleHint;
            set => userVisibleHint = value;
        }

        public virtual void SetMenuVisibility(bool menuVisible) => MenuVisibility = menuVisible;

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(Intent intent) => Android.App.Activity.Start(intent, Activity, null, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => Android.App.Activity.Start(intent, Activity, this, requestCode);

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // Here every permission counts as granted, with no prompt, and the result arrives on a
            // later turn of the UI queue. The support library asks the user through the host
            // activity, and reports the actual answers.
            var results = permissions.Select(p => Permission.Granted).ToArray();
            Looper.MainLooper.Enqueue(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>
        /// This is always false here. The support library returns true after the user has denied
        /// the permission without choosing not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public virtual void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
        }

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnAttach(Android.App.Activity activity)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual void OnPrepareOptionsMenu(IMenu menu)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>Moves the fragment up or down to the state (its children follow).</summary>
        internal void MoveTo(FragmentState target, Func<ViewGroup> container)
        {
            while (State < target)
            {
                switch (State)
                {
                    case FragmentState.Initializing:
                        // Both overloads are called directly here, so OnAttach(Activity) runs even
                        // when an override of OnAttach(Context) skips the base call. In the
                        // support library, only the base OnAttach(Context) forwards to
                        // OnAttach(Activity).
                        OnAttach((Context)Activity);
                        OnAttach((Android.App.Activity)Activity);
                        State = FragmentState.Created;
                        // Saved state is always null in this stub, for OnCreate, OnCreateView,
                        // OnViewCreated and OnActivityCreated alike. The support library passes
                        // the saved bundle when a fragment is recreated.
                        OnCreate(null);
                        break;
                    case FragmentState.Created:
                        if (!IsDetached)
                        {
                            State = FragmentState.ViewCreated;
                            var group = container?.Invoke();
                            View = OnCreateView(new LayoutInflater(Activity), group, null);
                            if (View != null)
                            {
                                if (group != null)
                                {
                                    if (View.Parent is ViewGroup parent)
                                    {
                                        parent.RemoveView(View);
                                    }
                                    group.AddView(View);
                                }
                                OnViewCreated(View, null);
                            }
                            OnActivityCreated(null);
                        }
                        else
                        {
                            return;
                        }
                        break;
                    case FragmentState.ViewCreated:
                        childFragmentManager?.ExecutePendingTransactions();
                        State = FragmentState.Started;
                        OnStart();
                        break;
                    case FragmentState.Started:
                        State = FragmentState.Resumed;
                        OnResume();
                        break;
                }
                childFragmentManager?.MoveTo(State);
            }
            while (State > target)
            {
                childFragmentManager?.MoveTo(State - 1);
                switch (State)
                {
                    case FragmentState.Resumed:
                        State = FragmentState.Started;
                        OnPause();
                        break;
                    case FragmentState.Started:
                        State = FragmentState.ViewCreated;
                        OnStop();
                        break;
                    case FragmentState.ViewCreated:
                        State = FragmentState.Created;
                        OnDestroyView();
                        if (View?.Parent is ViewGroup parent)
                        {
                            parent.RemoveView(View);
                        }
                        View = null;
                        break;
                    case FragmentState.Created:
                        State = FragmentState.Initializing;
                        OnDestroy();
                        OnDetach();
                        break;
                }
            }
        }

        /// <summary>Adds this fragment's (and its children's) items to the activity's options menu.</summary>
        internal void CreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (!MenuVisibility || State < FragmentState.Created)
            {
                return;
            }
            if (HasOptionsMenu)
            {
                OnCreateOptionsMenu(menu, inflater);
            }
            childFragmentManager?.CreateOptionsMenu(menu, inflater);
        }

        internal void PrepareOptionsMenu(IMenu menu)
        {
            if (!MenuVisibility || State < FragmentState.Created)
            {
                return;
            }
            if (HasOptionsMenu)
            {
                OnPrepareOptionsMenu(menu);
            }
            childFragmentManager?.PrepareOptionsMenu(menu);
        }

        internal bool OptionsItemSelected(IMenuItem item)
        {
            if (!MenuVisibility)
            {
                return false;
            }
            return HasOptionsMenu && OnOptionsItemSelected(item) || (childFragmentManager?.OptionsItemSelected(item) ?? false);
        }

    }

    /// <summary>The fragments of an activity, or the children of a fragment.</summary>
    public partial class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly List<Fragment> fragments = new List<Fragment>();
        internal readonly List<FragmentTransaction> Pending = new List<FragmentTransaction>();

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        internal FragmentManager(Fragment host)
        {
            HostFragment = host;
        }

        internal Fragment HostFragment { get; }

        internal FragmentActivity Activity => activity ?? HostFragment?.Activity;

        /// <summary>The state fragments here may reach: the host's.</summary>
        internal FragmentState State { get; private set; }

        public IList<Fragment> Fragments => fragments.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => fragments.LastOrDefault(f => f.Tag == tag);

        internal ViewGroup FindContainer(int id)
        {
            if (id == 0)
            {
                return null;
            }
            var container = HostFragment != null ? HostFragment.View?.FindViewById(id) : activity?.FindViewById(id);
            return container as ViewGroup ?? throw new ArgumentException(
                $"No view found for id 0x{id:x} ({ResourceTable.IdName(id)}) for fragment");
        }

        internal void MoveTo(FragmentState state)
        {
            State = state;
            foreach (var fragment in fragments.ToList())
            {
                fragment.MoveTo(Target(fragment), () => FindContainer(fragment.ContainerId));
            }
        }

        /// <summary>Runs the committed transactions now, as a fragment does for its children before it starts.</summary>
        internal void ExecutePendingTransactions()
        {
            while (Pending.Count > 0)
            {
                var transaction = Pending[0];
                Pending.RemoveAt(0);
                transaction.Run();
            }
        }

        FragmentState Target(Fragment fragment) => fragment.IsDetached ? (FragmentState)Math.Min((int)State, (int)FragmentState.Created) : State;

        internal void Add(Fragment fragment, int containerId, string tag)
        {
            if (fragments.Contains(fragment))
            {
                throw new InvalidOperationException("Fragment already added: " + fragment.GetType().Name);
            }
            fragment.FragmentManager = this;
            fragment.Removing = false;
            fragment.ContainerId = containerId;
            fragment.Id = containerId;
            fragment.Tag = tag ?? fragment.Tag;
            fragments.Add(fragment);
            fragment.MoveTo(Target(fragment), () => FindContainer(containerId));
            Activity?.InvalidateOptionsMenu();
        }

        internal void Remove(Fragment fragment)
        {
            if (!fragments.Contains(fragment))
            {
                return;
            }
            fragment.Removing = true;
            fragment.MoveTo(FragmentState.Initializing, null);
            fragments.Remove(fragment);
            fragment.FragmentManager = null;
            Activity?.InvalidateOptionsMenu();
        }

        internal void SetDetached(Fragment fragment, bool detached)
        {
            fragment.IsDetached = detached;
            fragment.MoveTo(Target(fragment), () => FindContainer(fragment.ContainerId));
        }

        internal void CreateOptionsMenu(IMenu menu, MenuInflater inflater) => fragments.ToList().ForEach(f => f.CreateOptionsMenu(menu, inflater));

        internal void PrepareOptionsMenu(IMenu menu) => fragments.ToList().ForEach(f => f.PrepareOptionsMenu(menu));

        internal bool OptionsItemSelected(IMenuItem item) => fragments.ToList().Any(f => f.OptionsItemSelected(item));
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> operations = new List<Action>();
        bool committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        FragmentTransaction Operation(Action operation)
        {
            operations.Add(operation);
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Operation(() => manager.Add(fragment, containerViewId, tag));

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Operation(() =>
        {
            foreach (var old in manager.Fragments.Where(f => f.ContainerId == containerViewId && f != fragment))
            {
                manager.Remove(old);
            }
            manager.Add(fragment, containerViewId, tag);
        });

        public FragmentTransaction Detach(Fragment fragment) => Operation(() => manager.SetDetached(fragment, true));

        public FragmentTransaction Attach(Fragment fragment) => Operation(() => manager.SetDetached(fragment, false));

        internal void Run()
        {
            foreach (var operation in operations)
            {
                operation();
            }
        }

        /// <summary>Runs the transaction on the UI queue, after the caller's current work (or earlier, when the host fragment starts).</summary>
        public int Commit()
        {
            // No check on saved state is made here, in Commit or in CommitNow. The support library
            // throws IllegalStateException when either is called after the activity has saved its
            // state.
            if (committed)
            {
                throw new InvalidOperationException("commit already called");
            }
            committed = true;
            manager.Pending.Add(this);
            Looper.MainLooper.Enqueue(() =>
            {
                if (manager.Pending.Remove(this))
                {
                    Run();
                }
            });
            // This stub always returns 0. The support library returns a negative number when the
            // transaction was not added to the back stack.
            return 0;
        }

        public void CommitNow()
        {
            committed = true;
            Run();
        }

        public void CommitNowAllowingStateLoss() => CommitNow();
    }

    /// <summary>An activity with a fragment manager; its fragments move with it.</summary>
    public partial class FragmentActivity : Android.App.Activity
    {
        FragmentManager supportFragmentManager;

        public FragmentActivity()
        {
        }

        public FragmentManager SupportFragmentManager => supportFragmentManager ??= new FragmentManager(this);

        internal override void AfterCreate() => SupportFragmentManager.MoveTo(FragmentState.ViewCreated);

        internal override void FragmentsTo(Stage stage)
        {
            // As the support library's activity does when it starts, the transactions committed so
            // far run before its fragments start, so its OnResume finds them added.
            if (stage == Stage.Started)
            {
                SupportFragmentManager.ExecutePendingTransactions();
            }
            SupportFragmentManager.MoveTo(stage switch
            {
                Stage.Started or Stage.Paused => FragmentState.Started,
                Stage.Resumed => FragmentState.Resumed,
                Stage.Stopped => FragmentState.ViewCreated,
                Stage.Destroyed => FragmentState.Initializing,
                _ => FragmentState.ViewCreated,
            });
        }

        internal override void CreateFragmentsMenu(IMenu menu) => SupportFragmentManager.CreateOptionsMenu(menu, MenuInflater);

        internal override void PrepareFragmentsMenu(IMenu menu) => SupportFragmentManager.PrepareOptionsMenu(menu);

        internal override bool FragmentsItemSelected(IMenuItem item) => SupportFragmentManager.OptionsItemSelected(item);

    }

    /// <summary>Pages that are fragments, added to the pager through the given manager.</summary>
    public abstract partial class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;
        FragmentTransaction transaction;
        Fragment primary;

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            manager = fm;
        }

        protected FragmentPagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public abstract Fragment GetItem(int position);

        public virtual long GetItemId(int position) => position;

        static string Name(int viewId, long id) => $"android:switcher:{viewId}:{id}";

        public override Java.Lang.Object InstantiateItem(Android.Views.ViewGroup container, int position)
        {
            transaction ??= manager.BeginTransaction();
            var name = Name(container.Id, GetItemId(position));
            var fragment = manager.FindFragmentByTag(name);
            if (fragment != null)
            {
                transaction.Attach(fragment);
            }
            else
            {
                fragment = GetItem(position);
                transaction.Add(container.Id, fragment, name);
            }
            if (fragment != primary)
            {
                fragment.SetMenuVisibility(false);
                fragment.UserVisibleHint = false;
            }
            return fragment;
        }

        public override void DestroyItem(Android.Views.ViewGroup container, int position, Java.Lang.Object @object)
        {
            transaction ??= manager.BeginTransaction();
            transaction.Detach((Fragment)@object);
        }

        public override void SetPrimaryItem(Android.Views.ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = (Fragment)@object;
            if (fragment == primary)
            {
                return;
            }
            if (primary != null)
            {
                primary.SetMenuVisibility(false);
                primary.UserVisibleHint = false;
            }
            fragment?.SetMenuVisibility(true);
            if (fragment != null)
            {
                fragment.UserVisibleHint = true;
            }
            primary = fragment;
            manager.Activity?.InvalidateOptionsMenu();
        }

        public override void FinishUpdate(Android.Views.ViewGroup container)
        {
            transaction?.CommitNowAllowingStateLoss();
            transaction = null;
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    public partial class TaskStackBuilder : Java.Lang.Object
    {
    }

}

namespace Android.App
{
    public partial class Activity
    {
        internal virtual void CreateFragmentsMenu(IMenu menu)
        {
        }

        internal virtual void PrepareFragmentsMenu(IMenu menu)
        {
        }

        internal virtual bool FragmentsItemSelected(IMenuItem item) => false;
    }
}

namespace Android.Support.V4.Content
{
    public static partial class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);

    }

    /// <summary>Gives a content URI for a file in the app's data folder, for the authority the manifest declares.</summary>
    public partial class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var manifest = PackageManager.ManifestFile == null ? null : System.IO.File.ReadAllText(PackageManager.ManifestFile);
            // The authority is only searched for, in quotes, in the manifest file's text. The
            // support library's FileProvider reads the provider's meta-data through the package
            // manager.
            if (manifest == null || !manifest.Contains($"\"{authority}\""))
            {
                throw new ArgumentException($"Couldn't find meta-data for provider with authority {authority}");
            }
            // Here the URI path is the file's absolute path, and any file is accepted. The real
            // FileProvider maps the file to a root named in its paths XML, and throws
            // IllegalArgumentException when no configured root contains the file.
            return Android.Net.Uri.Parse($"content://{authority}{file.AbsolutePath}");
        }
    }
}
