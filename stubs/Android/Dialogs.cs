// Stands in for Android.App dialogs, notifications and pending intents; the Device keeps the showing dialog and the notifications.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.Content
{
    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.App
{
    /// <summary>A dialog; shown ones are the Device's showing dialog. An alert's parts are kept for the console.</summary>
    public partial class Dialog : Java.Lang.Object
    {
        internal sealed class Button { public string Text; public int Which; public Delegate Handler; }
        internal string title, message;
        internal readonly List<Button> buttons = new List<Button>();
        internal string[] items; internal Delegate itemsHandler;
        internal View content;
        internal Support.V4.App.DialogFragment owner;
        internal const int ButtonPositive = -1, ButtonNegative = -2;

        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public Window Window { get; } = new Window();
        internal bool cancelable = true;
        internal void SetContentView(View view) => content = view;
        public void Show() { if (owner == null) Device.Current.ShowDialog(this); }
        public void Dismiss() { if (owner != null) owner.Dismiss(); else Device.Current.DismissDialog(this); }

        /// <summary>Presses a button (by its text) or an item; the dialog then closes, as Android's do.</summary>
        internal bool Press(string text)
        {
            foreach (var b in buttons)
                if (string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase))
                {
                    Invoke(b.Handler, b.Which); Dismiss(); return true;
                }
            if (items != null)
                for (int i = 0; i < items.Length; i++)
                    if (string.Equals(items[i], text, StringComparison.OrdinalIgnoreCase) || text == i.ToString())
                    {
                        Invoke(itemsHandler, i); Dismiss(); return true;
                    }
            return false;
        }
        void Invoke(Delegate h, int which) => h?.DynamicInvoke(this, new DialogClickEventArgs(which));
        internal void AddButton(string text, Delegate h, int which)
        {
            buttons.RemoveAll(b => b.Which == which);
            buttons.Add(new Button { Text = text, Handler = h, Which = which });
        }
    }

    public partial class AlertDialog : Dialog
    {
        internal AlertDialog(Context context) : base(context) { }

        public partial class Builder : Java.Lang.Object
        {
            readonly AlertDialog d;
            public Builder(Context context) { d = new AlertDialog(context); }
            public Builder SetTitle(string title) { d.title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(d.Context.GetString(titleId));
            public Builder SetMessage(string message) { d.message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(d.Context.GetString(messageId));
            public Builder SetView(View view) { d.content = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { d.AddButton(text, handler, ButtonPositive); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { d.AddButton(text, handler, ButtonNegative); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { d.items = items; d.itemsHandler = handler; return this; }
            public AlertDialog Create() => d;
            public AlertDialog Show() { d.Show(); return d; }
        }
    }

    public partial class ProgressDialog : AlertDialog
    {
        ProgressDialog(Context context) : base(context) { }
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var d = new ProgressDialog(context) { title = title, message = message, cancelable = false };
            d.Show();
            return d;
        }
    }

    /// <summary>A notification; Extras hold android.title / android.text / android.bigText as Android keeps them.</summary>
    public partial class Notification : Java.Lang.Object
    {
        public Bundle Extras { get; } = new Bundle();
        public PendingIntent ContentIntent { get; set; }
        public int Color { get; set; }
        internal string TickerText;
        internal bool autoCancel; internal int id;
        public override string ToString() => Extras.GetString("android.title") + ": " + (Extras.GetString("android.bigText") ?? Extras.GetString("android.text"));
    }

    [Flags] public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    public sealed partial class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }
        internal Intent Intent { get; }
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(new Intent(intent));
        public void Send() => Device.Current.StartActivity(Device.Current.Application, Intent, null);
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager() { }
        public static NotificationManager FromContext(Context context) => new NotificationManager();
        public void Notify(int id, Notification notification) => Device.Current.Notify(id, notification);
        public void CancelAll() => Device.Current.CancelNotification(null);
    }
}
