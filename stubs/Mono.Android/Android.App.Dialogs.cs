// Stand-in for Android's dialogs: a dialog shows over its activity (the host prints its title,
// message and buttons) until a button is pressed, Back cancels it, or the app dismisses it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface, IOverlay
    {
        View contentView;
        IDialogInterfaceOnShowListener showListener;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;

        public Dialog(Context context)
        {
            Context = context;
        }

        protected Dialog(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public string Title { get; private set; }

        public Activity Owner => Context as Activity ?? (Context as ContextThemeWrapper)?.BaseContext as Activity;

        public View ContentView => contentView;

        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public virtual void SetTitle(string title) => Title = title;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetContentView(View view)
        {
            contentView = view;
            view.WindowOwner = this;
        }

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        bool created;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            IsShowing = true;
            if (contentView != null)
            {
                contentView.IsAttachedToWindow = true;
                contentView.DispatchAttached(true);
            }
            Overlays.Show(this);
            showListener?.OnShow(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Overlays.Hide(this);
            if (contentView != null)
            {
                contentView.IsAttachedToWindow = false;
                contentView.DispatchAttached(false);
            }
            dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            if (!IsShowing)
            {
                return;
            }
            cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual bool DispatchTouchEvent(MotionEvent ev) => contentView?.DispatchTouchEvent(ev) ?? false;

        /// <summary>The lines the screen shows for the dialog.</summary>
        protected virtual IEnumerable<string> Describe()
        {
            yield return Title == null ? "dialog" : $"dialog \"{Title}\"";
        }

        /// <summary>Presses a button or item with that text.</summary>
        protected virtual bool Press(string text)
        {
            var target = contentView?.AllViews().OfType<TextView>().FirstOrDefault(t => t.IsShown && t.Text == text);
            if (target == null)
            {
                return false;
            }
            Input.Tap(target);
            return true;
        }

        IEnumerable<string> IOverlay.Describe() => Describe();

        bool IOverlay.Press(string text) => Press(text);

        IMenu IOverlay.Menu => null;

        void IOverlay.Select(IMenuItem item)
        {
        }

        bool IOverlay.Cancel()
        {
            if (Cancelable)
            {
                Cancel();
            }
            return true;
        }
    }

    /// <summary>What an alert shows and does: title, message, items and up to three buttons.</summary>
    public partial class AlertContent
    {
        public string Title;
        public string Message;
        public string[] Items;
        public EventHandler<DialogClickEventArgs> ItemsHandler;
        public bool Cancelable = true;
        public View View;
        public readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons =
            new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        public IDialogInterfaceOnDismissListener DismissListener;

        public IEnumerable<string> Describe()
        {
            yield return Title == null ? "dialog" : $"dialog \"{Title}\"";
            if (Message != null)
            {
                yield return $"  \"{Message}\"";
            }
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    yield return $"  item \"{item}\"";
                }
            }
            foreach (var which in new[] { DialogInterface.ButtonNegative, DialogInterface.ButtonNeutral, DialogInterface.ButtonPositive })
            {
                if (Buttons.TryGetValue(which, out var button))
                {
                    yield return $"  [{button.text}]";
                }
            }
        }

        /// <summary>Runs the handler of the button or item with that text; the dialog closes.</summary>
        public bool Press(Dialog dialog, string text)
        {
            foreach (var button in Buttons)
            {
                if (button.Value.text == text)
                {
                    button.Value.handler?.Invoke(dialog, new DialogClickEventArgs(button.Key));
                    dialog.Dismiss();
                    return true;
                }
            }
            int index = Items == null ? -1 : Array.IndexOf(Items, text);
            if (index >= 0)
            {
                ItemsHandler?.Invoke(dialog, new DialogClickEventArgs(index));
                dialog.Dismiss();
                return true;
            }
            return false;
        }
    }

    public partial class AlertDialog : Dialog
    {
        internal AlertContent Alert { get; } = new AlertContent();
        readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        internal AlertDialog(Context context, AlertContent content) : base(context)
        {
            Alert = content;
            SetCancelable(content.Cancelable);
            if (content.DismissListener != null)
            {
                SetOnDismissListener(content.DismissListener);
            }
            if (content.View != null)
            {
                SetContentView(content.View);
            }
        }

        public Button GetButton(int whichButton)
        {
            if (!Alert.Buttons.TryGetValue(whichButton, out var button))
            {
                return null;
            }
            if (!buttonViews.TryGetValue(whichButton, out var view))
            {
                buttonViews[whichButton] = view = new Button(Context) { Text = button.text };
            }
            return view;
        }

        protected override IEnumerable<string> Describe() => Alert.Describe().Concat(base.Describe().Skip(1));

        protected override bool Press(string text) => Alert.Press(this, text) || base.Press(text);

        public partial class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly AlertContent content = new AlertContent();

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetTitle(string title)
            {
                content.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                content.Message = message;
                return this;
            }

            Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                content.Buttons[which] = (text, handler);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonPositive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNegative, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNeutral, text, handler);
            public AlertDialog Create() => new AlertDialog(context, content);

        }
    }

}
