// Stand-in for Android.Text: the text-changed event arguments and watchers of text fields, and the
// framework's permission names and resource ids.
using System;
using Android.Runtime;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        TextVariationPassword = 128,
        NumberVariationPassword = 16,
        TextVariationEmailAddress = 32,
    }

    public partial interface IEditable : IJavaObject
    {
    }

    /// <summary>The text of a field after a change.</summary>
    public partial class Editable : Java.Lang.Object, IEditable
    {
        readonly string text;

        public Editable(string text)
        {
            this.text = text;
        }

        public int Length() => text.Length;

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

    public static partial class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
    }
}

namespace Android.Views
{
    public partial class KeyEvent : Java.Lang.Object
    {
    }
}

namespace Android
{
    public static partial class Manifest
    {
        public static partial class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string Internet = "android.permission.INTERNET";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string Camera = "android.permission.CAMERA";
        }
    }

    /// <summary>The framework's own resource ids (android.R).</summary>
    public static partial class Resource
    {
        public static partial class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
            public const int List = 16908298;
            public const int Text1 = 16908308;
            public const int Empty = 16908292;
        }

        public static partial class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItemSingleChoice = 17367055;
        }

        public static partial class Color
        {
            public const int White = 17170443;
            public const int Black = 17170444;
            public const int Transparent = 17170445;
        }
    }
}
