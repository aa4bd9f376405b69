// Stand-in for Android's dialogs: a dialog shows over its activity (the host prints its title,
// message and buttons) until a button is pressed, Back cancels it, or the app dismisses it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface, IOverlay
    {
        IDialogInterfaceOnShowListener showListener;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public Activity Owner => Context as Activity ?? (Context as ContextThemeWrapper)?.BaseContext as Activity;

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            Overlays.Show(this);
            showListener?.OnShow(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Overlays.Hide(this);
        }

        /// <summary>The lines the screen shows for the dialog.</summary>
        protected virtual IEnumerable<string> Describe()
        {
            yield return "dialog";
        }

        /// <summary>Presses a button or item with that text.</summary>
        protected virtual bool Press(string text) => false;

        IEnumerable<string> IOverlay.Describe() => Describe();

        bool IOverlay.Press(string text) => Press(text);

        View IOverlay.ContentView => null;

        IMenu IOverlay.Menu => null;

        void IOverlay.Select(IMenuItem item)
        {
        }

        bool IOverlay.Cancel()
        {
            Dismiss();
            return true;
        }
    }

    /// <summary>What an alert shows and does: title, message and up to three buttons.</summary>
    public partial class AlertContent
    {
        public string Title;
        public string Message;
        public readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons =
            new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        public IEnumerable<string> Describe()
        {
            yield return Title == null ? "dialog" : $"dialog \"{Title}\"";
            if (Message != null)
            {
                yield return $"  \"{Message}\"";
            }
            foreach (var which in new[] { DialogInterface.ButtonNegative, DialogInterface.ButtonNeutral, DialogInterface.ButtonPositive })
            {
                if (Buttons.TryGetValue(which, out var button))
                {
                    yield return $"  [{button.text}]";
                }
            }
        }

        /// <summary>Runs the handler of the button with that text; the dialog closes.</summary>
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
            return false;
        }
    }

    public partial class AlertDialog : Dialog
    {
        internal AlertContent Alert { get; }
        readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();

        internal AlertDialog(Context context, AlertContent content) : base(context)
        {
            Alert = content;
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

        protected override IEnumerable<string> Describe() => Alert.Describe();

        protected override bool Press(string text) => Alert.Press(this, text);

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
