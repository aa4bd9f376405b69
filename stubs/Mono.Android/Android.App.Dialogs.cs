// Stand-in for Android's dialogs: a dialog shows over its activity (the host prints its title,
// message and buttons) until a button is pressed, Back cancels it, or the app dismisses it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>A window over its activity; the alert dialogs below say what it shows and does.</summary>
    public abstract partial class Dialog : Java.Lang.Object, IDialogInterface, IOverlay
    {
        IDialogInterfaceOnShowListener showListener;

        protected Dialog(Context context)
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
        protected abstract IEnumerable<string> Describe();

        /// <summary>Presses a button or item with that text.</summary>
        protected abstract bool Press(string text);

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

    /// <summary>What an alert shows: title, message and up to three buttons, as its builder set them.</summary>
    internal sealed class AlertContent
    {
        public string Title;
        public string Message;
        public readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons =
            new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
    }

    /// <summary>
    /// Both alert dialogs (this one and the support library's): the screen shows the alert's title,
    /// message and buttons; pressing a button runs its handler and closes the dialog.
    /// </summary>
    public abstract partial class AlertDialogBase : Dialog
    {
        readonly AlertContent alert;
        readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();

        private protected AlertDialogBase(Context context, AlertContent alert) : base(context)
        {
            this.alert = alert;
        }

        public Button GetButton(int whichButton)
        {
            if (!alert.Buttons.TryGetValue(whichButton, out var button))
            {
                return null;
            }
            if (!buttonViews.TryGetValue(whichButton, out var view))
            {
                buttonViews[whichButton] = view = new Button(Context) { Text = button.text };
            }
            return view;
        }

        protected override IEnumerable<string> Describe()
        {
            yield return alert.Title == null ? "dialog" : $"dialog \"{alert.Title}\"";
            if (alert.Message != null)
            {
                yield return $"  \"{alert.Message}\"";
            }
            foreach (var which in new[] { DialogInterface.ButtonNegative, DialogInterface.ButtonNeutral, DialogInterface.ButtonPositive })
            {
                if (alert.Buttons.TryGetValue(which, out var button))
                {
                    yield return $"  [{button.text}]";
                }
            }
        }

        protected override bool Press(string text)
        {
            foreach (var button in alert.Buttons)
            {
                if (button.Value.text == text)
                {
                    button.Value.handler?.Invoke(this, new DialogClickEventArgs(button.Key));
                    Dismiss();
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>The builder of both alert dialogs; each setter returns the builder itself (TBuilder).</summary>
    public abstract partial class AlertDialogBuilder<TBuilder> : Java.Lang.Object where TBuilder : AlertDialogBuilder<TBuilder>
    {
        private protected readonly Context context;
        private protected readonly AlertContent content = new AlertContent();

        private protected AlertDialogBuilder(Context context)
        {
            this.context = context;
        }

        public TBuilder SetTitle(string title)
        {
            content.Title = title;
            return (TBuilder)this;
        }

        public TBuilder SetMessage(string message)
        {
            content.Message = message;
            return (TBuilder)this;
        }

        TBuilder Button(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            content.Buttons[which] = (text, handler);
            return (TBuilder)this;
        }

        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonPositive, text, handler);
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNegative, text, handler);
        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNeutral, text, handler);
    }

    public partial class AlertDialog : AlertDialogBase
    {
        AlertDialog(Context context, AlertContent content) : base(context, content)
        {
        }

        public partial class Builder : AlertDialogBuilder<Builder>
        {
            public Builder(Context context) : base(context)
            {
            }

            public AlertDialog Create() => new AlertDialog(context, content);
        }
    }
}
