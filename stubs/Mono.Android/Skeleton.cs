// Stand-in for Mono.Android: the base classes of the Android component model. Every stand-in
// class is partial, so its members can be kept in the files of their areas.
using System;
using Android.Runtime;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        protected Context()
        {
        }

        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}

namespace Android.Views
{
    public partial class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }
    }
}

namespace Android.App
{
    public partial class Application : Android.Content.ContextWrapper
    {
        public Application()
        {
            SetAsContext();
        }

        protected Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            SetAsContext();
        }
    }

    public partial class Activity : Android.Views.ContextThemeWrapper
    {
        public Activity()
        {
        }
    }

    public abstract partial class Service : Android.Content.ContextWrapper
    {
        protected Service()
        {
        }
    }
}

namespace Android.OS
{
    public sealed partial class Bundle : Java.Lang.Object
    {
        public Bundle()
        {
        }

        public Bundle(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}

namespace Android.Util
{
    public partial interface IAttributeSet : IJavaObject
    {
    }
}

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        public View(Android.Content.Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The attributes are ignored, so layout, id and style values from XML never reach the
        /// view, unlike on Android.
        /// </summary>
        public View(Android.Content.Context context, Android.Util.IAttributeSet attrs) : this(context)
        {
        }

        /// <summary>
        /// The attributes and defStyleAttr are ignored, unlike on Android.
        /// </summary>
        public View(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        /// <summary>
        /// A view built from a handle has a null Context here, while Android's getContext returns
        /// the view's context.
        /// </summary>
        protected View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Android.Content.Context Context { get; private set; }
    }
}

namespace Android.Webkit
{
    public partial class WebView : Android.Views.View
    {
        public WebView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Graphics
{
    public sealed partial class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }
    }
}
