// Stand-in for Android.Widget: texts (with the text-changed events), images (keeping the file or
// resource they were given), buttons, progress bars, layouts, lists that make their rows from their
// adapter, toasts, popup windows and popup menus.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public partial class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>The text; setting it raises BeforeTextChanged, TextChanged and AfterTextChanged when it changes.</summary>
        public virtual string Text
        {
            get => text;
            set => ChangeText(value ?? "");
        }

        public string Hint { get; set; }
        public float TextSize { get; set; } = 14;
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public ColorStateList TextColors => ColorStateList.ValueOf(CurrentTextColor);
        /// <summary>The error shown at the field (EditText.Error), or null.</summary>
        public string Error { get; set; }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        void ChangeText(string value)
        {
            var old = text;
            if (old == value)
            {
                return;
            }
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
            text = value;
            TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(value)));
        }

        public void SetText(string value, BufferType type) => Text = value;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public void SetTextColor(ColorStateList colors) => CurrentTextColor = colors.DefaultColor;

        protected internal override void ApplyAttributes(XmlAttributeSet attributes)
        {
            base.ApplyAttributes(attributes);
            if (attributes.Get("text") != null)
            {
                text = ResourceTable.Text(attributes.Get("text"));
            }
            if (attributes.Get("hint") != null)
            {
                Hint = ResourceTable.Text(attributes.Get("hint"));
            }
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

    }

    public partial class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        protected Button(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ImageView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>What the image shows (a resource, a file, a bitmap), or null.</summary>
        public Drawable Drawable { get; private set; }

        /// <summary>How the host names what it shows: "@drawable/name", a file path, "bitmap WxH", or null.</summary>
        public string Source => Drawable?.Describe();

        public virtual void SetImageResource(int resId) => Drawable = resId == 0 ? null : new ResourceDrawable(resId);

        public virtual void SetImageDrawable(Drawable drawable) => Drawable = drawable;

        public virtual void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);

        protected internal override void ApplyAttributes(XmlAttributeSet attributes)
        {
            base.ApplyAttributes(attributes);
            int source = ResourceTable.Resolve(attributes.Get("src") ?? attributes.Get("srcCompat"));
            if (source != 0)
            {
                Drawable = new ResourceDrawable(source);
            }
        }

    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        protected ImageButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public partial class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ProgressBar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual int Progress { get; set; }
        public virtual int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }

        protected internal override void ApplyAttributes(XmlAttributeSet attributes)
        {
            base.ApplyAttributes(attributes);
            Progress = attributes.GetAttributeIntValue(null, "progress", 0);
            Max = attributes.GetAttributeIntValue(null, "max", 100);
            Indeterminate = attributes.Get("indeterminate") == "true";
        }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected FrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected LinearLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

    }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected RelativeLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

    }

    /// <summary>A Toast shows as a `toast:` line on the next screen.</summary>
    public partial class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Overlays.Message($"toast: {text}");

    }

    // ---- lists and adapters ----

    public partial interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int GetItemViewType(int position);
        int ViewTypeCount { get; }
        void RegisterDataSetObserver(Android.Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Android.Database.DataSetObserver observer);
    }

    public partial interface IListAdapter : IAdapter
    {
    }

    public partial interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<Android.Database.DataSetObserver> observers = new List<Android.Database.DataSetObserver>();

        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Add(observer);

        public void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => observers.Remove(observer);

        public virtual void NotifyDataSetChanged() => observers.ToList().ForEach(o => o.OnChanged());

    }

    /// <summary>Rows of a one-TextView layout, each showing an item's ToString().</summary>
    public partial class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        protected readonly List<object> items;

        protected ArrayAdapter(Context context, int resource, List<object> items)
        {
            this.context = context;
            this.resource = resource;
            this.items = items;
        }

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object ?? new Java.Lang.String(items[position]?.ToString());

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? new LayoutInflater(context).Inflate(resource, parent, false);
            var text = view as TextView ?? throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = items[position]?.ToString();
            return view;
        }

    }

    public partial class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.Cast<object>().ToList())
        {
        }

    }

    public abstract partial class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AdapterView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public virtual bool PerformItemLongClick(View view, int position, long id)
        {
            if (ItemLongClick != null)
            {
                var args = new ItemLongClickEventArgs(true, this, view, position, id);
                ItemLongClick(this, args);
                return args.Handled;
            }
            return false;
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public partial class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled;
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

    }

    /// <summary>A list: its children are the rows its adapter makes, remade when the adapter is set or notified.</summary>
    public abstract partial class AbsListView : AdapterView
    {
        IListAdapter adapter;
        readonly RowObserver observer;

        protected AbsListView(Context context) : base(context)
        {
            observer = new RowObserver(this);
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            observer = new RowObserver(this);
        }

        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            observer = new RowObserver(this);
        }

        protected AbsListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            observer = new RowObserver(this);
        }

        public virtual IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                MakeRows();
            }
        }

        /// <summary>The rows, made again from the adapter.</summary>
        internal void MakeRows()
        {
            var old = Children.ToList();
            RemoveAllViews();
            if (adapter == null)
            {
                return;
            }
            for (int i = 0; i < adapter.Count; i++)
            {
                var convert = i < old.Count && adapter.ViewTypeCount == 1 ? old[i] : null;
                var row = adapter.GetView(i, convert, this);
                if (row != null)
                {
                    if (row.Parent is ViewGroup parent)
                    {
                        parent.RemoveView(row);
                    }
                    AddView(row);
                }
            }
        }

        /// <summary>A press on a row clicks that row's item.</summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (base.DispatchTouchEvent(e))
            {
                return true;
            }
            var row = Children.FirstOrDefault(r => r == e.Target || r.AllViews().Contains(e.Target));
            if (row != null && e.Action == MotionEventActions.Up && adapter != null)
            {
                int position = IndexOfChild(row);
                return PerformItemClick(row, position, adapter.GetItemId(position));
            }
            return row != null;
        }

        class RowObserver : Android.Database.DataSetObserver
        {
            readonly AbsListView list;

            public RowObserver(AbsListView list)
            {
                this.list = list;
            }

            public override void OnChanged() => list.MakeRows();

            public override void OnInvalidated() => list.MakeRows();
        }

    }

    public partial class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr)
        {
        }

        protected ListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public bool TextFilterEnabled { get; set; }

    }

    // ---- popups ----

    /// <summary>A popup window: its content view shows over its activity until dismissed.</summary>
    public partial class PopupWindow : Java.Lang.Object, IOverlay
    {
        View contentView;

        public PopupWindow(Context context)
        {
        }

        public PopupWindow(View contentView, int width, int height) : this(contentView, width, height, false)
        {
        }

        public PopupWindow(View contentView, int width, int height, bool focusable)
        {
            ContentView = contentView;
            Width = width;
            Height = height;
            Focusable = focusable;
        }

        public View ContentView
        {
            get => contentView;
            set
            {
                contentView = value;
                if (value != null)
                {
                    value.WindowOwner = this;
                }
            }
        }

        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public int AnimationStyle { get; set; }
        public bool IsShowing { get; private set; }
        public Android.App.Activity Owner { get; private set; }

        public event EventHandler<View.TouchEventArgs> TouchIntercepted;
        public event EventHandler DismissEvent;

        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y) => Show(parent);

        void Show(View anchor)
        {
            Owner = anchor?.Context as Android.App.Activity ?? Android.App.Activity.Top;
            IsShowing = true;
            ContentView.IsAttachedToWindow = true;
            Overlays.Show(this);
            ContentView.DispatchAttached(true);
        }

        public void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Overlays.Hide(this);
            ContentView.IsAttachedToWindow = false;
            ContentView.DispatchAttached(false);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A touch on the popup goes to the touch interceptor first, then to its views (none once dismissed).</summary>
        internal bool DispatchTouchEvent(MotionEvent e)
        {
            if (!IsShowing)
            {
                return false;
            }
            if (TouchIntercepted != null)
            {
                var args = new View.TouchEventArgs(true, e);
                TouchIntercepted(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return ContentView.DispatchTouchEvent(e);
        }

        IEnumerable<string> IOverlay.Describe()
        {
            yield return "popup";
        }

        bool IOverlay.Press(string text)
        {
            var target = ContentView.AllViews().OfType<TextView>().FirstOrDefault(t => t.IsShown && t.Text == text);
            if (target == null)
            {
                return false;
            }
            Input.Tap(target);
            return true;
        }

        IMenu IOverlay.Menu => null;

        void IOverlay.Select(IMenuItem item)
        {
        }

        /// <summary>Only a focusable popup window takes the Back key.</summary>
        bool IOverlay.Cancel()
        {
            if (Focusable)
            {
                Dismiss();
            }
            return Focusable;
        }
    }

    /// <summary>A popup menu: its items show over its activity until one is chosen or it is dismissed.</summary>
    public abstract partial class PopupMenuBase : Java.Lang.Object, IOverlay
    {
        readonly Context context;
        readonly Android.Views.Menu menu;

        protected PopupMenuBase(Context context, View anchor)
        {
            this.context = context;
            Anchor = anchor;
            menu = new Android.Views.Menu(context);
        }

        public View Anchor { get; }

        public IMenu Menu => menu;

        public MenuInflater MenuInflater => new MenuInflater(context);

        public Android.App.Activity Owner { get; private set; }

        public void Show()
        {
            Owner = Anchor?.Context as Android.App.Activity ?? Android.App.Activity.Top;
            Overlays.Show(this);
        }

        public void Dismiss()
        {
            if (!Overlays.Shown.Contains(this))
            {
                return;
            }
            Overlays.Hide(this);
            OnDismissed();
        }

        protected abstract void OnItemClicked(IMenuItem item);

        protected abstract void OnDismissed();

        View IOverlay.ContentView => null;

        IEnumerable<string> IOverlay.Describe() =>
            new[] { "popup menu:" }.Concat(menu.Items.Where(i => i.IsVisible).Select(i => $"  {Input.MenuItemLine(i)}"));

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

        void IOverlay.Select(IMenuItem item)
        {
            if (!item.IsEnabled)
            {
                return;
            }
            OnItemClicked(item);
            Dismiss();
        }

        bool IOverlay.Cancel()
        {
            Dismiss();
            return true;
        }
    }

    public partial class PopupMenu : PopupMenuBase
    {
        public PopupMenu(Context context, View anchor) : base(context, anchor)
        {
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;

        protected override void OnItemClicked(IMenuItem item) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));

        protected override void OnDismissed() => DismissEvent?.Invoke(this, new DismissEventArgs(this));

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public partial class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu)
            {
                Menu = menu;
            }

            public PopupMenu Menu { get; }
        }
    }
}

namespace Android.Database
{
    public abstract partial class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }

        public virtual void OnInvalidated()
        {
        }
    }
}
