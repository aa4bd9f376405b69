// Stand-in for Android.Text: the text-changed event arguments of text fields, and the
// framework's permission names and resource ids.
using System;
using Android.Runtime;

namespace Android.Text
{
    public partial interface IEditable : IJavaObject
    {
    }

    /// <summary>The text of a field after a change.</summary>
    public partial class Editable : Java.Lang.Object, IEditable
    {
        readonly string text;

        /// <summary>
        /// Holds a fixed string; real editable text can be changed in place.
        /// </summary>
        public Editable(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(System.Collections.Generic.IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public System.Collections.Generic.IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public partial class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }

}

namespace Android.Views
{
}

namespace Android
{
    public static partial class Manifest
    {
        public static partial class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }

    /// <summary>The framework's own resource ids (android.R).</summary>
    public static partial class Resource
    {
        public static partial class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
        }

    }
}
