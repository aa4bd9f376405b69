// Stand-in for the design library: the drawer's NavigationView and the BottomNavigationView show
// their menu as item views (each with its item's id), raise NavigationItemSelected when an item is
// chosen and check it when the handler takes it; Snackbar shows as a `snackbar:` line.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public partial class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

    }

    /// <summary>A snackbar shows as a `snackbar: TEXT` line on the next screen.</summary>
    public partial class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        readonly string text;

        Snackbar(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The duration is ignored here, and any view that is not null is accepted. The design
        /// library's Snackbar instead looks up a suitable parent from the view, and throws this
        /// message only when it finds none.
        /// </summary>
        public static Snackbar Make(Android.Views.View view, string text, int duration) =>
            view == null ? throw new ArgumentException("No suitable parent found from the given view. Please provide a valid view.") : new Snackbar(text);

        public void Show() => Overlays.Message($"snackbar: {text}");

    }

    /// <summary>A view that shows one menu item (its id is the item's).</summary>
    public partial class NavigationMenuItemView : TextView
    {
        public NavigationMenuItemView(Context context, IMenuItem item) : base(context)
        {
            ItemData = item;
            Id = item.ItemId;
            Text = item.Title;
            Clickable = true;
        }

        public IMenuItem ItemData { get; }
    }

    /// <summary>The drawer: a header (app:headerLayout) and its menu's items (app:menu or InflateMenu).</summary>
    public partial class NavigationView : FrameLayout
    {
        readonly Android.Views.Menu menu;
        readonly LinearLayout items;
        readonly List<Android.Views.View> headers = new List<Android.Views.View>();

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menu = new Android.Views.Menu(context);
            menu.Changed += (sender, e) => ShowItems();
            items = new LinearLayout(context);
            AddView(items);
        }

        public IMenu Menu => menu;

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, menu);

        public Android.Views.View InflateHeaderView(int res)
        {
            var header = new LayoutInflater(Context).Inflate(res, this, false);
            AddHeaderView(header);
            return header;
        }

        public void AddHeaderView(Android.Views.View view)
        {
            headers.Add(view);
            AddView(view, headers.Count - 1);
        }

        public Android.Views.View GetHeaderView(int index) => headers[index];

        /// <summary>
        /// This stub sets every item's checked state, so an id that is missing or not checkable
        /// leaves no item checked. The design library's NavigationView returns early in that case
        /// and keeps the previous item checked.
        /// </summary>
        public void SetCheckedItem(int id)
        {
            foreach (var item in menu.Items)
            {
                item.SetChecked(item.ItemId == id && item.IsCheckable);
            }
        }

        /// <summary>The user chooses the item: the handler runs and, when it takes the item, the item is checked.</summary>
        public void Select(IMenuItem item)
        {
            // Handled starts as true, so with no handler subscribed the item is still checked
            // here. In the design library, NavigationView checks the item only when a listener is
            // set and returns true.
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            if (args.Handled && item.IsCheckable)
            {
                SetCheckedItem(item.ItemId);
            }
        }

        void ShowItems()
        {
            items.RemoveAllViews();
            foreach (var item in menu.Items.Where(i => i.IsVisible))
            {
                var view = new NavigationMenuItemView(Context, item);
                view.Click += (sender, e) => Select(item);
                items.AddView(view);
            }
        }

        protected internal override void ApplyAttributes(XmlAttributeSet attributes)
        {
            base.ApplyAttributes(attributes);
            if (attributes.Get("headerLayout") != null)
            {
                InflateHeaderView(ResourceTable.Resolve(attributes.Get("headerLayout")));
            }
            if (attributes.Get("menu") != null)
            {
                InflateMenu(ResourceTable.Resolve(attributes.Get("menu")));
            }
        }

        public partial class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem)
            {
                Handled = handled;
                MenuItem = menuItem;
            }

            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }

    /// <summary>The bottom bar: child 0 is the menu view, which holds one item view per visible item.</summary>
    public partial class BottomNavigationView : FrameLayout
    {
        readonly Android.Views.Menu menu;
        readonly Android.Support.Design.Internal.BottomNavigationMenuView menuView;

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menu = new Android.Views.Menu(context);
            menuView = new Android.Support.Design.Internal.BottomNavigationMenuView(context, this);
            menu.Changed += (sender, e) => menuView.UpdateMenuView();
            AddView(menuView);
        }

        public IMenu Menu => menu;

        internal IReadOnlyList<Android.Views.MenuItem> Items => menu.Items;

        public ColorStateList ItemIconTintList { get; set; }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, menu);

        /// <summary>The checked item's id; setting it chooses that item, as a tap does.</summary>
        public int SelectedItemId
        {
            get => menu.Items.FirstOrDefault(i => i.IsChecked)?.ItemId ?? menu.Items.FirstOrDefault()?.ItemId ?? 0;
            set
            {
                var item = menu.FindItem(value);
                if (item != null)
                {
                    Select(item);
                }
            }
        }

        /// <summary>The user chooses the item: the handler runs and, when it takes the item, the item is checked.</summary>
        public void Select(IMenuItem item)
        {
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            if (args.Handled)
            {
                foreach (var other in menu.Items)
                {
                    other.SetChecked(other == item);
                }
            }
        }

        protected internal override void ApplyAttributes(XmlAttributeSet attributes)
        {
            base.ApplyAttributes(attributes);
            if (attributes.Get("menu") != null)
            {
                InflateMenu(ResourceTable.Resolve(attributes.Get("menu")));
                var first = menu.Items.FirstOrDefault(i => i.IsVisible);
                first?.SetChecked(true);
            }
        }

        public partial class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }
}

namespace Android.Support.Design.Internal
{
    public partial class BottomNavigationMenuView : ViewGroup
    {
        readonly Android.Support.Design.Widget.BottomNavigationView bar;

        // Java's private field of this name, which the app sets through reflection.
        bool mShiftingMode = true;

        internal BottomNavigationMenuView(Context context, Android.Support.Design.Widget.BottomNavigationView bar) : base(context)
        {
            this.bar = bar;
        }

        /// <summary>Makes one item view per visible item again (keeping none of the old ones).</summary>
        public void UpdateMenuView()
        {
            var old = Children.OfType<BottomNavigationItemView>().ToDictionary(v => v.Id);
            RemoveAllViews();
            foreach (var item in bar.Items.Where(i => i.IsVisible))
            {
                if (!old.TryGetValue(item.ItemId, out var view) || view.ItemData != item)
                {
                    view = new BottomNavigationItemView(Context, item);
                    view.Click += (sender, e) => bar.Select(item);
                }
                view.Text = item.Title;
                view.Icon.SetImageDrawable(item.Icon);
                AddView(view);
            }
        }
    }

    /// <summary>One bottom-bar item: an icon (the design library's id "icon") and its title.</summary>
    public partial class BottomNavigationItemView : FrameLayout
    {
        readonly TextView label;

        public BottomNavigationItemView(Context context, IMenuItem item) : base(context)
        {
            ItemData = item;
            Id = item.ItemId;
            Clickable = true;
            Icon = new ImageView(context) { Id = ResourceTable.IdOf("id", "icon") };
            Icon.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            label = new TextView(context);
            AddView(Icon);
            AddView(label);
        }

        public IMenuItem ItemData { get; }

        public ImageView Icon { get; }

        public string Text
        {
            get => label.Text;
            set => label.Text = value;
        }

        public bool ShiftingMode { get; private set; }

        /// <summary>
        /// This only records the flag. The design library's item view also changes how it shows its
        /// label.
        /// </summary>
        public void SetShiftingMode(bool enabled) => ShiftingMode = enabled;

        /// <summary>
        /// This checks or unchecks the menu item itself. The design library's item view changes
        /// only its own look, and leaves its item's checked state alone.
        /// </summary>
        public void SetChecked(bool isChecked) => ItemData.SetChecked(isChecked);
    }
}

namespace Android.Support.Constraints
{
    public partial class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
