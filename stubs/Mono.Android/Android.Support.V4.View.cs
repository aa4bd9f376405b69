// Stand-in for the support library's pager and drawer: a ViewPager makes the pages around its
// current item from its adapter (the current one is the one shown), a DrawerLayout opens and closes
// its drawer, a SwipeRefreshLayout keeps its refreshing flag and tells its listeners when pulled.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("InstantiateItem");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

    }

    /// <summary>
    /// Keeps the pages within OffscreenPageLimit of the current item (made on the UI queue, as a
    /// layout pass would); the current page is the one shown.
    /// </summary>
    public partial class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int currentItem;
        int offscreenPageLimit = 1;
        bool populateScheduled;
        readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.StartUpdate(this);
                    foreach (var item in items)
                    {
                        adapter.DestroyItem(this, item.Key, item.Value);
                    }
                    adapter.FinishUpdate(this);
                    items.Clear();
                }
                adapter = value;
                currentItem = 0;
                SchedulePopulate();
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, true);
        }

        public int OffscreenPageLimit
        {
            get => offscreenPageLimit;
            set
            {
                offscreenPageLimit = Math.Max(1, value);
                SchedulePopulate();
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0)
            {
                return;
            }
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            bool changed = item != currentItem;
            currentItem = item;
            if (changed)
            {
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
            SchedulePopulate();
        }

        /// <summary>The view of the current page, or null.</summary>
        public Android.Views.View CurrentPageView =>
            adapter != null && items.TryGetValue(currentItem, out var item) ? Children.FirstOrDefault(c => adapter.IsViewFromObject(c, item)) : null;

        void SchedulePopulate()
        {
            if (populateScheduled)
            {
                return;
            }
            populateScheduled = true;
            Looper.MainLooper.Enqueue(() =>
            {
                populateScheduled = false;
                Populate();
            });
        }

        /// <summary>Makes the pages around the current one and drops the others.</summary>
        void Populate()
        {
            if (adapter == null)
            {
                return;
            }
            adapter.StartUpdate(this);
            int first = Math.Max(0, currentItem - offscreenPageLimit);
            int last = Math.Min(adapter.Count - 1, currentItem + offscreenPageLimit);
            foreach (var item in items.Where(i => i.Key < first || i.Key > last).ToList())
            {
                adapter.DestroyItem(this, item.Key, item.Value);
                items.Remove(item.Key);
            }
            for (int position = first; position <= last; position++)
            {
                if (!items.ContainsKey(position))
                {
                    items[position] = adapter.InstantiateItem(this, position);
                }
            }
            if (items.TryGetValue(currentItem, out var current))
            {
                adapter.SetPrimaryItem(this, currentItem, current);
            }
            adapter.FinishUpdate(this);
        }

        public partial class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public partial class DrawerLayout : ViewGroup
    {
        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected DrawerLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>Whether the drawer (the child after the content) is open.</summary>
        public bool IsOpen { get; private set; }

        /// <summary>The drawer: the children after the first (the content).</summary>
        public IEnumerable<Android.Views.View> Drawers => Children.Skip(1);

        /// <summary>A drawer (any child after the content) is hidden while the drawer is closed.</summary>
        public override void AddView(Android.Views.View child, int index)
        {
            base.AddView(child, index);
            if (IndexOfChild(child) > 0)
            {
                child.Visibility = IsOpen ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);

        public void OpenDrawer(int gravity) => SetOpen(true);

        public void OpenDrawer(Android.Views.View drawer) => SetOpen(true);

        public void CloseDrawers() => SetOpen(false);

        void SetOpen(bool open)
        {
            if (IsOpen == open)
            {
                return;
            }
            IsOpen = open;
            foreach (var drawer in Drawers)
            {
                drawer.Visibility = open ? ViewStates.Visible : ViewStates.Invisible;
                foreach (var listener in listeners.ToList())
                {
                    if (open)
                    {
                        listener.OnDrawerOpened(drawer);
                    }
                    else
                    {
                        listener.OnDrawerClosed(drawer);
                    }
                }
            }
        }

        public interface IDrawerListener : IJavaObject
        {
            void OnDrawerClosed(Android.Views.View drawerView);
            void OnDrawerOpened(Android.Views.View drawerView);
            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }
    }

    public partial class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        /// <summary>The user's pull: the indicator shows and the listeners are told to refresh.</summary>
        public void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The colors of the refresh indicator (read from the app's color resources).</summary>
        public Android.Graphics.Color[] ColorScheme { get; private set; }

        public void SetColorSchemeResources(params int[] colorResIds) =>
            ColorScheme = colorResIds.Select(id => Context.Resources.GetColor(id)).ToArray();
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public static partial class DrawableCompat
    {
    }
}
