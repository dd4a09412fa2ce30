/*
 * Turns incoming cloud push messages into system notifications and, for some message types, tells
 * the running app to refresh. OnMessageReceived picks a title, text and target page from the
 * "type" field, fills a bundle with the target page, sender id and a user name, and hands it to
 * createNotification. createNotification opens MainActivity with those extras or, when a push URL
 * is present, a view intent for that URL. Turn, challenge and game-over messages also call
 * sendRefresh, whose local broadcast reaches CustomLocalBroadcastReceiver, and game-over results
 * are stored through FinishedGames.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Util;
using Android.OS;
using Android.Gms.Gcm;
using Android.Support.V4.Content;
using Java.Lang;

namespace AndroidInterface
{
    [Service]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    //Google C2DM (Cloud to Device Message) - we have GCM (Google CloudMessaging)
    public class GCMIntentService : GcmListenerService
    {
        public const int PUSH_VERSION = 3;

        public GCMIntentService() { }

        public override void OnCreate()
        {
            base.OnCreate();
            Android.Util.Log.Debug("gcmintent", "created GCMIntentService ");
        }

        // Starts at int.MaxValue and drops by one per notification, so each notification gets a
        // distinct request code and, unless a chat sender id replaces it, a distinct notification
        // id. Being static, it starts over when the process restarts.
        private static int id_counter = int.MaxValue;
        public override void OnMessageReceived(string from, Android.OS.Bundle data)
        {
            System.Console.WriteLine("onMessage");
            foreach (string key in data.KeySet())
            {
                Java.Lang.Object value = data.Get(key);
                System.Console.WriteLine(key + " : " + value);
            }

            if (data == null)
                return;
            string message = "";
            string title = "";
            string url = null;

            // The overview is the default target; group invites open the groups and chats page 19.
            int targetPage = (int)SideMenuActions.OVERVIEW;

            string type = data.GetString("type");
            // A message without a type produces no notification; an unknown type matches no branch
            // and still notifies with an empty title and text.
            if (type == null) return;

            if (type.Equals("your_turn"))
            {
                title = GetString(Resource.String.interface_push_game_own_turn);
                message = Java.Lang.String.Format(GetString(Resource.String.interface_push_game_own_turn_sub), data.GetString("opponent_name", ""));
                sendRefresh(this);
            }
            else if (type.Equals("new_challenge"))
            {
                title = GetString(Resource.String.interface_push_new_challenge);
                message = Java.Lang.String.Format(GetString(Resource.String.interface_push_new_challenge_sub), data.GetString("sender_name", ""));
                sendRefresh(this);
            }
            else if (type.Equals("group_invitation"))
            {
                title = GetString(Resource.String.interface_push_group_invite);
                message = Java.Lang.String.Format(GetString(Resource.String.interface_push_group_invite_sub), data.GetString("sender_name", ""), data.GetString("group_name", ""));
                targetPage = (int)SideMenuActions.GROUPS;
            }
            else if (type.Equals("game_over"))
            {
                title = GetString(Resource.String.interface_push_game_over);
                // A flag counts as set only when its string is exactly "true", and a missing key
                // gives "" and so false. Draw wins over win: did_win "true" with did_draw "true"
                // selects the tie texts, and neither flag selects the lose texts.
                bool didWin = data.GetString("did_win", "").Equals("true"), didDraw = data.GetString("did_draw", "").Equals("true");
                message = Java.Lang.String.Format(GetString(didWin && !didDraw ? Resource.String.interface_push_win_sub : didDraw ? Resource.String.interface_push_tie_sub : Resource.String.interface_push_lose_sub), data.GetString("opponent_name", ""));
                Log.Debug("gcmintentservice", LocalBroadcastManager.GetInstance(this) + ", " + data.GetString("did_win", "") + ", " + data.GetString("did_draw", ""));
                var statusText = Java.Lang.String.Format(GetString(didWin && !didDraw ? Resource.String.interface_push_win_status : didDraw ? Resource.String.interface_push_tie_status : Resource.String.interface_push_lose_status), data.GetString("opponent_name", ""));
                // Stored before the refresh broadcast is sent, so the record already exists when
                // receivers react to it.
                new FinishedGames(this).add(statusText, didWin);
                /* Send Intent to refresh the overview */
                sendRefresh(this);
            }
            else if (type.Equals("challenge_expiring"))
            {
                title = GetString(Resource.String.interface_push_game_own_turn);
                // These resource strings carry a "%@" placeholder, which is replaced literally
                // instead of through Format.
                message = GetString(Resource.String.interface_push_challenge_expiring_sub).Replace("%@", data.GetString("challenger_name", ""));
            }
            else if (type.Equals("game_expiring"))
            {
                title = GetString(Resource.String.interface_push_game_own_turn);
                message = GetString(Resource.String.interface_push_game_expiring_sub).Replace("%@", data.GetString("challenger_name", ""));
            }
            else if (type.Equals("text"))
            {
                title = GetString(Resource.String.interface_push_admin_message);
                message = data.GetString("text");
                // Only text messages can carry a URL; when present, the notification opens it
                // instead of the app.
                if (data.ContainsKey("push_url"))
                {
                    url = data.GetString("push_url");
                }
            }
            else if (type.Equals("chat_message"))
            {
                title = GetString(Resource.String.interface_push_chat);
                message = data.GetString("text");
                // Chat pushes use target page 19, and createNotification uses the sender id as the
                // notification id only for this page.
                targetPage = 19;
            }
            Bundle b = new Bundle();
            b.PutInt("target_page", targetPage);
            b.PutString("sender_id", data.GetString("sender_id", ""));
            try
            {
                // The user name is the text before the first colon, e.g. "Player: hello" gives
                // "Player", and a message without a colon is used whole. A null message makes
                // Split throw, and the key is then left out.
                b.PutString("user_name", message.Split(":".ToCharArray())[0]);
            }
            catch
            {
                // do nothing
            }
            System.Console.WriteLine("onMessage: " + title + ", " + message);
            createNotification(title, message, url, b);
        }

        private void sendRefresh(Context context)
        {
            if (LocalBroadcastManager.GetInstance(context) != null)
            {
                // CustomLocalBroadcastReceiver.OnReceive reacts to the "refresh" extra; this is
                // sent for your_turn, new_challenge and game_over pushes.
                var intent = new Android.Content.Intent("game_over");
                intent.PutExtra("refresh", true);
                LocalBroadcastManager.GetInstance(context).SendBroadcast(intent);
            }
        }

        private void createNotification(string title, string message, string url = null, Bundle values = null)
        {
            //Open Notification
            Intent notIntent;
            // A null or empty URL opens MainActivity with the bundle extras (target_page,
            // sender_id, user_name); otherwise a view intent for the parsed URI is used and the
            // bundle is not attached.
            if (url == null || url.Equals(""))
            {
                notIntent = new Intent(this, typeof(MainActivity));
                notIntent.PutExtras(values);
            }
            else
            {
                global::Android.Net.Uri uri = global::Android.Net.Uri.Parse(url);
                notIntent = new Intent(Intent.ActionView, uri);
            }

            // Each notification has its own request code (the counter), so CancelCurrent does not
            // cancel the pending intent of an older notification.
            PendingIntent pi = PendingIntent.GetActivity(this, id_counter, notIntent, PendingIntentFlags.CancelCurrent);
            NotificationCompat.Builder builder = new NotificationCompat.Builder(this)
                .SetTicker(title)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetSmallIcon((int)Build.VERSION.SdkInt < 21 ? Resource.Drawable.ic_launcher : Resource.Drawable.icon_white) // Lollipop has white notification bar, so we need different icon
                .SetAutoCancel(true)
                .SetContentIntent(pi)
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(message));

            // -1 means the counter supplies the id. For chat pushes the parsed sender id becomes
            // the id, so a later chat from the same sender replaces the earlier notification; a
            // sender_id that is not a number makes TryParse yield 0.
            int sender_ID = -1;
            if (values.GetInt("target_page", -1) == 19)
            {
                int.TryParse(values.GetString("sender_id"), out sender_ID);
            }

            var notification = builder.Build();

            // Lollipop has white notification bar, so custom color for our logo icon
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                notification.Color = Resources.GetColor(Resource.Color.android_notify);
            }


            // One id - on callback one notification
            NotificationManager mNotificationManager = (NotificationManager)GetSystemService(NotificationService);
            // Notify with an id already in use replaces that notification instead of adding one.
            mNotificationManager.Notify(sender_ID == -1 ? id_counter : sender_ID, notification);
            id_counter--;
        }
    }
}
