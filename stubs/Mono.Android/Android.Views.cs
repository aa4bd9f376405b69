// Stand-in for Android.Views: a tree of views with ids, visibility, texts and the click, long-click
// and touch events the app handles. Nothing is drawn; a view's size is its layout size, else its
// parent's, else the screen's.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000),
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
        Start = 8388611,
        End = 8388613,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        Fullscreen = 1024,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        AdjustResize = 16,
        AdjustPan = 32,
    }

    public static partial class MeasureSpec
    {
        public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;

        public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
    }

    public partial interface IViewParent : IJavaObject
    {
    }

    public partial class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x = 0, float y = 0)
        {
            Action = action;
            RawX = X = x;
            RawY = Y = y;
        }

        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public float X { get; }
        public float Y { get; }
        public float RawX { get; }
        public float RawY { get; }

        /// <summary>The view the touch is meant for (the stand-in has no hit testing).</summary>
        public View Target { get; set; }
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        /// <summary>The screen size the stand-in lays views out in.</summary>
        public static int ScreenWidth { get; set; } = 1080;
        public static int ScreenHeight { get; set; } = 1920;

        ViewTreeObserver viewTreeObserver;
        readonly List<IOnClickListener> clickListeners = new List<IOnClickListener>();

        public virtual int Id { get; set; } = NoId;

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public float Rotation { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public Drawable Background { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int PaddingStart => PaddingLeft;
        public int PaddingEnd => PaddingRight;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public View RootView
        {
            get
            {
                View view = this;
                while (view.Parent is View parent)
                {
                    view = parent;
                }
                return view;
            }
        }

        /// <summary>Whether this view and all its parents are visible and attached to a window.</summary>
        public bool IsShown
        {
            get
            {
                for (View view = this; view != null; view = view.Parent as View)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                    if (view.Parent == null)
                    {
                        return view.IsAttachedToWindow;
                    }
                }
                return false;
            }
        }

        /// <summary>Set on the root of a window (an activity's content, a dialog, a popup).</summary>
        public bool IsAttachedToWindow { get; internal set; }

        public int Width => Size(true);
        public int Height => Size(false);
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right => Left + Width;
        public int Bottom => Top + Height;

        int Size(bool width)
        {
            int own = LayoutParameters == null ? -1 : (width ? LayoutParameters.Width : LayoutParameters.Height);
            if (own > 0)
            {
                return own;
            }
            if (Parent is View parent)
            {
                return width ? parent.Width : parent.Height;
            }
            return width ? ScreenWidth : ScreenHeight;
        }

        public IBinder WindowToken => RootView.IsAttachedToWindow ? new Binder() : null;

        public ViewTreeObserver ViewTreeObserver => viewTreeObserver ??= new ViewTreeObserver(this);

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        /// <summary>The window a root view belongs to (an Activity, Dialog or PopupWindow).</summary>
        public object WindowOwner { get; set; }

        public void SetOnClickListener(IOnClickListener listener)
        {
            clickListeners.Clear();
            if (listener != null)
            {
                clickListeners.Add(listener);
                Clickable = true;
            }
        }

        IOnLongClickListener longClickListener;

        public void SetOnLongClickListener(IOnLongClickListener listener)
        {
            longClickListener = listener;
            LongClickable = listener != null;
        }

        /// <summary>Whether a click would reach a handler.</summary>
        public bool HasClickHandlers => Click != null || clickListeners.Count > 0;

        public virtual bool PerformClick()
        {
            if (!Enabled)
            {
                return false;
            }
            bool handled = false;
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                handled = true;
            }
            foreach (var listener in clickListeners.ToList())
            {
                listener.OnClick(this);
                handled = true;
            }
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            if (!Enabled)
            {
                return false;
            }
            if (LongClick != null)
            {
                var args = new LongClickEventArgs(true);
                LongClick(this, args);
                return args.Handled;
            }
            return longClickListener != null && longClickListener.OnLongClick(this);
        }

        /// <summary>Passes a touch to the Touch handlers, else to OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        /// <summary>A press ending here clicks the view when it is clickable.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up && (Clickable || HasClickHandlers))
            {
                PerformClick();
                return true;
            }
            return Clickable || HasClickHandlers;
        }

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);

        protected internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        /// <summary>This view and every view under it, depth first.</summary>
        public virtual IEnumerable<View> AllViews()
        {
            yield return this;
        }

        public bool Post(Action action)
        {
            Looper.MainLooper.Enqueue(action);
            return true;
        }

        public void PostInvalidate()
        {
        }

        public virtual void RequestLayout()
        {
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public virtual void SetBackgroundResource(int resid) => Background = new ResourceDrawable(resid);

        /// <summary>Places the view (it keeps its layout size).</summary>
        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
        }

        public bool GetGlobalVisibleRect(Rect r)
        {
            r.Set(Left, Top, Right, Bottom);
            return IsShown;
        }

        public void ClearFocus()
        {
            if (Context is Android.App.Activity activity && activity.CurrentFocus == this)
            {
                activity.CurrentFocus = null;
            }
        }

        public bool RequestFocus()
        {
            if (Context is Android.App.Activity activity)
            {
                activity.CurrentFocus = this;
            }
            return true;
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);

        /// <summary>Measures and draws the view at its size, as a frame would; gives the text drawn nearest its middle, or null.</summary>
        public string DrawnText()
        {
            OnMeasure(Width | (int)MeasureSpecMode.Exactly, Height | (int)MeasureSpecMode.Exactly);
            var canvas = new Canvas();
            Draw(canvas);
            return canvas.Texts.OrderBy(t => Math.Abs(t.X - Width / 2f)).Select(t => t.Text).FirstOrDefault();
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual IParcelable OnSaveInstanceState() => null;

        protected virtual void OnRestoreInstanceState(IParcelable state)
        {
        }

        /// <summary>Called when the view's tree is put into or taken out of a shown window.</summary>
        internal virtual void DispatchAttached(bool attached)
        {
            if (attached)
            {
                OnAttachedToWindow();
                viewTreeObserver?.ScheduleGlobalLayout();
            }
            else
            {
                OnDetachedFromWindow();
            }
        }

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener : IJavaObject
        {
            bool OnLongClick(View v);
        }

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public partial class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
            {
                V = v;
                ScrollX = scrollX;
                ScrollY = scrollY;
                OldScrollX = oldScrollX;
                OldScrollY = oldScrollY;
            }

            public View V { get; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    /// <summary>Animations end at once: the properties take their end values on the UI queue.</summary>
    public partial class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        readonly List<Action> changes = new List<Action>();
        Action endAction;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
            Looper.MainLooper.Enqueue(() =>
            {
                changes.ForEach(c => c());
                endAction?.Invoke();
            });
        }

        ViewPropertyAnimator Add(Action change)
        {
            changes.Add(change);
            return this;
        }

        public ViewPropertyAnimator Rotation(float value) => Add(() => view.Rotation = value);
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetInterpolator(Android.Animation.ITimeInterpolator interpolator) => this;

    }

    public partial class ViewTreeObserver : Java.Lang.Object
    {
        readonly View view;
        readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();

        internal ViewTreeObserver(View view)
        {
            this.view = view;
        }

        public event EventHandler GlobalLayout;

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            listeners.Add(listener);
            if (view.IsShown)
            {
                ScheduleGlobalLayout();
            }
        }

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => listeners.Remove(listener);

        bool scheduled;

        /// <summary>A layout pass happens on the UI queue once the view is shown.</summary>
        internal void ScheduleGlobalLayout()
        {
            if (scheduled)
            {
                return;
            }
            scheduled = true;
            Looper.MainLooper.Enqueue(() =>
            {
                scheduled = false;
                GlobalLayout?.Invoke(this, EventArgs.Empty);
                foreach (var listener in listeners.ToList())
                {
                    listener.OnGlobalLayout();
                }
            });
        }

        public interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }
    }

    public partial class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        /// <summary>The children, in order.</summary>
        public IReadOnlyList<View> Children => children;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.Parent is ViewGroup old)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            if (index < 0 || index > children.Count)
            {
                index = children.Count;
            }
            children.Insert(index, child);
            child.Parent = this;
            if (IsShown)
            {
                child.DispatchAttached(true);
            }
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child))
            {
                child.Parent = null;
                child.DispatchAttached(false);
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in children.ToList())
            {
                RemoveView(child);
            }
        }

        protected internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in children.ToList())
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public override IEnumerable<View> AllViews()
        {
            yield return this;
            foreach (var child in children.ToList())
            {
                foreach (var view in child.AllViews())
                {
                    yield return view;
                }
            }
        }

        internal override void DispatchAttached(bool attached)
        {
            base.DispatchAttached(attached);
            foreach (var child in children.ToList())
            {
                child.DispatchAttached(attached);
            }
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>Passes a touch down to the child on the way to its target, unless intercepted.</summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (e.Target != null && e.Target != this && !OnInterceptTouchEvent(e))
            {
                foreach (var child in children.ToList())
                {
                    if (child == e.Target || (child is ViewGroup group && group.AllViews().Contains(e.Target)))
                    {
                        if (child.DispatchTouchEvent(e))
                        {
                            return true;
                        }
                        break;
                    }
                }
            }
            return base.DispatchTouchEvent(e);
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public partial class Window : Java.Lang.Object
    {
        internal Window(Android.App.Activity activity)
        {
            Activity = activity;
        }

        internal Android.App.Activity Activity { get; }

        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public View DecorView => Activity.ContentRoot;

        public bool SuperDispatchTouchEvent(MotionEvent e) => Activity.ContentRoot.DispatchTouchEvent(e);
    }

    public partial interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        string Title { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsChecked { get; }
        bool IsEnabled { get; }
        bool IsVisible { get; }
        bool IsCheckable { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int titleRes);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetIcon(int iconRes);
        Drawable Icon { get; }
    }

    /// <summary>A menu: its items in order (by Order, then by when they were added).</summary>
    public partial class Menu : Java.Lang.Object, IMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();

        public Menu(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>Raised when an item's state changes (so the bar or drawer can follow).</summary>
        public event EventHandler Changed;

        internal void RaiseChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public IReadOnlyList<MenuItem> Items => items.OrderBy(i => i.Order).ToList();

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => Items[index];

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(this, groupId, itemId, order, title);
            items.Add(item);
            RaiseChanged();
            return item;
        }

    }

    public partial class MenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Menu menu;

        internal MenuItem(Menu menu, int groupId, int itemId, int order, string title)
        {
            this.menu = menu;
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            Title = title;
        }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string Title { get; private set; }
        public Java.Lang.ICharSequence TitleFormatted => Title == null ? null : new Java.Lang.String(Title);
        public bool IsChecked { get; private set; }
        public bool IsEnabled { get; private set; } = true;
        public bool IsVisible { get; private set; } = true;
        public bool IsCheckable { get; private set; }
        public Drawable Icon { get; private set; }

        IMenuItem Changed()
        {
            menu.RaiseChanged();
            return this;
        }

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return Changed();
        }

        public IMenuItem SetTitle(int titleRes) => SetTitle(menu.Context?.GetString(titleRes));

        public IMenuItem SetChecked(bool isChecked)
        {
            IsChecked = isChecked;
            return Changed();
        }

        public IMenuItem SetCheckable(bool checkable)
        {
            IsCheckable = checkable;
            return this;
        }

        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return Changed();
        }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return Changed();
        }

        public IMenuItem SetIcon(int iconRes)
        {
            Icon = new ResourceDrawable(iconRes);
            return this;
        }

    }

    public partial class ContextThemeWrapper
    {
        public ContextThemeWrapper(Context baseContext, int themeResId)
        {
            BaseContext = baseContext;
            ThemeResId = themeResId;
        }

        public Context BaseContext { get; }
        public int ThemeResId { get; }

        public override Resources Resources => BaseContext?.Resources ?? base.Resources;
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    /// <summary>The soft keyboard: there is none; hiding it always succeeds.</summary>
    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;

    }
}
