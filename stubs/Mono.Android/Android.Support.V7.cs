// Stand-in for the support library v7: AppCompatActivity with its action bar (a toolbar that
// shows the options menu and, when asked, the up button), the v7 alert dialog and popup menu,
// action modes (a contextual menu over the activity), and RecyclerView, whose rows its adapter
// makes and binds when it is set or notified.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.App
{
    public partial class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar();

        /// <summary>The action mode showing over this activity, or null.</summary>
        public Android.Support.V7.View.ActionMode SupportActionMode { get; internal set; }

        public Android.Support.V7.View.ActionMode StartSupportActionMode(Android.Support.V7.View.ActionMode.ICallback callback)
        {
            SupportActionMode?.Finish();
            var mode = new Android.Support.V7.View.ActionMode(this, callback);
            if (!callback.OnCreateActionMode(mode, mode.Menu))
            {
                return null;
            }
            callback.OnPrepareActionMode(mode, mode.Menu);
            SupportActionMode = mode;
            Overlays.Show(mode);
            return mode;
        }

        public override void OnBackPressed()
        {
            if (SupportActionMode != null)
            {
                SupportActionMode.Finish();
                return;
            }
            base.OnBackPressed();
        }
    }

    public partial class ActionBar : Java.Lang.Object
    {
        internal ActionBar()
        {
        }

        public bool DisplayHomeAsUp { get; private set; }
        /// <summary>
        /// Empty in this stub, so the title never changes, unlike the real ActionBar, which shows
        /// or hides its title.
        /// </summary>
        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;

        /// <summary>
        /// Empty here, unlike the real ActionBar, which enables or disables its home button.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled)
        {
        }

    }

    public partial class AlertDialog : Android.App.AlertDialogBase
    {
        AlertDialog(Context context, Android.App.AlertContent content) : base(context, content)
        {
        }

        public partial class Builder : Android.App.AlertDialogBuilder<Builder>
        {
            public Builder(Context context) : base(context)
            {
            }

            public AlertDialog Create() => new AlertDialog(context, content);

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>Opens and closes the drawer when the toolbar's navigation button is pressed.</summary>
    public partial class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        readonly Android.Support.V4.Widget.DrawerLayout drawerLayout;

        /// <summary>
        /// Both content-description resource ids are ignored in this stub, whereas the real toggle
        /// uses them as the accessibility descriptions of its navigation button.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.drawerLayout = drawerLayout;
        }

        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : this(activity, drawerLayout, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
            if (toolbar != null)
            {
                toolbar.NavigationClick += (sender, e) => Toggle();
            }
        }

        void Toggle()
        {
            if (drawerLayout.IsOpen)
            {
                drawerLayout.CloseDrawers();
            }
            else
            {
                drawerLayout.OpenDrawer((int)GravityFlags.Start);
            }
        }

        /// <summary>
        /// Empty here, unlike the real toggle, whose SyncState sets the drawer indicator to match
        /// whether the drawer is open.
        /// </summary>
        public void SyncState()
        {
        }

        /// <summary>
        /// Empty here, unlike the real toggle, which moves its indicator and updates the button's
        /// content description when the drawer closes.
        /// </summary>
        public virtual void OnDrawerClosed(Android.Views.View drawerView)
        {
        }

        /// <summary>
        /// Empty here, unlike the real toggle, which moves its indicator and updates the button's
        /// content description when the drawer opens.
        /// </summary>
        public virtual void OnDrawerOpened(Android.Views.View drawerView)
        {
        }
    }
}

namespace Android.Support.V7.View
{
    /// <summary>A contextual action bar: its menu shows over the activity until it is finished.</summary>
    public partial class ActionMode : Java.Lang.Object, IOverlay
    {
        readonly Android.Support.V7.App.AppCompatActivity activity;
        readonly ICallback callback;
        readonly Android.Views.Menu menu;
        bool finished;

        internal ActionMode(Android.Support.V7.App.AppCompatActivity activity, ICallback callback)
        {
            this.activity = activity;
            this.callback = callback;
            menu = new Android.Views.Menu(activity);
        }

        public string Title { get; set; }

        public IMenu Menu => menu;

        public MenuInflater MenuInflater => new MenuInflater(activity);

        public void Finish()
        {
            if (finished)
            {
                return;
            }
            finished = true;
            Overlays.Hide(this);
            if (activity.SupportActionMode == this)
            {
                activity.SupportActionMode = null;
            }
            callback.OnDestroyActionMode(this);
        }

        Android.App.Activity IOverlay.Owner => activity;

        Android.Views.View IOverlay.ContentView => null;

        IEnumerable<string> IOverlay.Describe()
        {
            yield return $"action mode \"{Title}\"";
            yield return "  " + Input.MenuLine("menu", menu);
        }

        bool IOverlay.Press(string text)
        {
            var item = menu.Items.FirstOrDefault(i => i.IsVisible && i.Title == text);
            if (item == null)
            {
                return false;
            }
            ((IOverlay)this).Select(item);
            return true;
        }

        IMenu IOverlay.Menu => menu;

        void IOverlay.Select(IMenuItem item)
        {
            if (item.IsEnabled)
            {
                callback.OnActionItemClicked(this, item);
            }
        }

        bool IOverlay.Cancel()
        {
            Finish();
            return true;
        }

        public partial interface ICallback : IJavaObject
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }
}

namespace Android.Support.V7.Content.Res
{
    public static partial class AppCompatResources
    {
        public static Drawable GetDrawable(Context context, int resId) => new ResourceDrawable(resId);
    }
}

namespace Android.Support.V7.Widget
{
    public partial class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        /// <summary>The navigation button (the drawer's or the up arrow) is pressed.</summary>
        public void PressNavigation() => NavigationClick?.Invoke(this, new NavigationClickEventArgs());

        public partial class NavigationClickEventArgs : EventArgs
        {
        }
    }

    public partial class PopupMenu : Android.Widget.PopupMenuBase
    {
        public PopupMenu(Context context, Android.Views.View anchor) : base(context, anchor)
        {
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        protected override void OnItemClicked(IMenuItem item) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }
    }

    /// <summary>A list whose rows are the view holders its adapter creates and binds.</summary>
    public partial class RecyclerView : Android.Views.ViewGroup
    {
        public const int NoPosition = -1;

        Adapter adapter;
        readonly List<ViewHolder> holders = new List<ViewHolder>();

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The layout manager is dropped, and rows are built whatever is passed, whereas the real
        /// RecyclerView lays out nothing until it has a layout manager.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout)
        {
        }

        public ItemAnimator GetItemAnimator() => itemAnimator;

        ItemAnimator itemAnimator = new SimpleItemAnimator();

        /// <summary>
        /// Empty here, unlike the real RecyclerView, which keeps the decoration and uses it for
        /// item offsets and drawing.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor)
        {
        }

        public void SetAdapter(Adapter value)
        {
            adapter?.Detach(this);
            adapter = value;
            adapter?.Attach(this);
            Rebuild();
        }

        /// <summary>The view holders of the rows, in order.</summary>
        public IReadOnlyList<ViewHolder> Holders => holders;

        public override Android.Views.ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(base.GenerateLayoutParams(attrs));

        /// <summary>
        /// One holder is created and bound for every item, and none is recycled, whereas the real
        /// RecyclerView creates only the rows needed on screen and reuses them.
        /// </summary>
        internal void Rebuild()
        {
            foreach (var holder in holders)
            {
                holder.Owner = null;
            }
            holders.Clear();
            RemoveAllViews();
            if (adapter == null)
            {
                return;
            }
            for (int position = 0; position < adapter.ItemCount; position++)
            {
                holders.Add(Create(position));
            }
            Reattach();
        }

        ViewHolder Create(int position)
        {
            var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
            holder.Owner = this;
            if (!(holder.ItemView.LayoutParameters is LayoutParams))
            {
                holder.ItemView.LayoutParameters = new LayoutParams(holder.ItemView.LayoutParameters ?? new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent));
            }
            adapter.OnBindViewHolder(holder, position);
            return holder;
        }

        void Reattach()
        {
            RemoveAllViews();
            foreach (var holder in holders)
            {
                if (holder.ItemView.Parent is Android.Views.ViewGroup parent)
                {
                    parent.RemoveView(holder.ItemView);
                }
                AddView(holder.ItemView);
            }
        }

        internal void ItemChanged(int position)
        {
            if (position >= 0 && position < holders.Count)
            {
                adapter.OnBindViewHolder(holders[position], position);
            }
        }

        internal void ItemRemoved(int position)
        {
            if (position < 0 || position >= holders.Count)
            {
                return;
            }
            holders[position].Owner = null;
            holders.RemoveAt(position);
            Reattach();
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> views = new List<RecyclerView>();

            protected Adapter()
            {
            }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            internal void Attach(RecyclerView view) => views.Add(view);

            internal void Detach(RecyclerView view) => views.Remove(view);

            public void NotifyDataSetChanged() => views.ToList().ForEach(v => v.Rebuild());

            public void NotifyItemChanged(int position) => views.ToList().ForEach(v => v.ItemChanged(position));

            public void NotifyItemRemoved(int position) => views.ToList().ForEach(v => v.ItemRemoved(position));

        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView)
            {
                ItemView = itemView ?? throw new ArgumentException("itemView may not be null");
            }

            public Android.Views.View ItemView { get; }

            internal RecyclerView Owner { get; set; }

            /// <summary>The row's position in the list, or -1 when it is no longer in one.</summary>
            public int AdapterPosition => Owner == null ? -1 : Owner.holders.IndexOf(this);

        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
        }

        public abstract partial class ItemAnimator : Java.Lang.Object
        {
        }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, Android.Views.View view, RecyclerView parent, State state)
            {
            }

            public virtual void OnDraw(Canvas c, RecyclerView parent, State state)
            {
            }

        }

        public partial class State : Java.Lang.Object
        {
        }

        public new partial class LayoutParams : Android.Views.ViewGroup.MarginLayoutParams
        {
            public LayoutParams(Android.Views.ViewGroup.LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams margins)
                {
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
                }
            }
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            // Any int is kept in this stub, whereas the real LinearLayoutManager throws an
            // IllegalArgumentException for an orientation other than Horizontal or Vertical.
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
    }

    public partial class SimpleItemAnimator : RecyclerView.ItemAnimator
    {
        public bool SupportsChangeAnimations { get; set; } = true;
    }

}
