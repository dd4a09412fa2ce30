// The host's device services: system services, preferences, notifications, dialog owners.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;

namespace AndroidStandIn
{
    public sealed partial class Device
    {
        readonly Dictionary<string, SharedPreferences> prefs = new Dictionary<string, SharedPreferences>();
        internal ISharedPreferences Preferences(string name)
        {
            lock (prefs)
                return prefs.TryGetValue(name, out var p) ? p : prefs[name] = new SharedPreferences(Path.Combine(DataDir, "shared_prefs", name + ".json"));
        }

        internal Java.Lang.Object SystemService(Context context, string name) => name switch
        {
            Context.NotificationService => NotificationManager.FromContext(context),
            Context.LocationService => new Android.Locations.LocationManager(),
            Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            Context.TelephonyService => new Android.Telephony.TelephonyManager(),
            _ => null,
        };

        internal List<object> ShowingDialogs { get { lock (dialogs) return dialogs.ToList(); } }

        internal void Notify(int id, Notification n)
        {
            n.id = id;
            lock (Notifications)
            {
                int i = Notifications.FindIndex(x => x.id == id);
                if (i >= 0) Notifications[i] = n; else Notifications.Add(n);
            }
        }
        internal void CancelNotification(int? id) { lock (Notifications) Notifications.RemoveAll(n => id == null || n.id == id); }

        /// <summary>Taps notification N: starts its PendingIntent; auto-cancel ones go away.</summary>
        internal void TapNotification(int index)
        {
            Notification n;
            lock (Notifications) n = Notifications[index];
            if (n.autoCancel) lock (Notifications) Notifications.Remove(n);
            Post(() => n.ContentIntent?.Send());
        }


        static partial void DialogOwnerOf(object d, ref Activity owner)
        {
            owner = d is Android.Support.V4.App.DialogFragment f ? f.Activity : (d as Dialog)?.Context as Activity;
        }
    }
}
