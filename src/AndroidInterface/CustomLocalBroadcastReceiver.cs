/*
 * Refreshes the overview screen when a local broadcast with a "refresh" extra arrives, and offers
 * a static helper that shows a game-over dialog. The receiver acts only while its activity is
 * alive and is a MainActivity whose current fragment is an OverviewFragment; it then reloads that
 * fragment's data before showing finished-game popups.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4;
using SharedCodeBase.Utilities;

namespace AndroidInterface {
    [BroadcastReceiver]
    public class CustomLocalBroadcastReceiver : BroadcastReceiver {
        /// <summary>
        /// Held weakly so a registered receiver does not keep the activity alive; it stays null
        /// with the parameterless constructor, and OnReceive then does nothing.
        /// </summary>
        private WeakReference activity;

        public CustomLocalBroadcastReceiver() {
        }

        public CustomLocalBroadcastReceiver(Android.App.Activity activity) {
            this.activity = new WeakReference(activity);
        }

        public override void OnReceive(global::Android.Content.Context context, global::Android.Content.Intent intent) {
            if (activity != null && activity.IsAlive && activity.Target is MainActivity) {
                if (intent.HasExtra("refresh")) {
                    BaseFragment frag = (activity.Target as MainActivity).getCurrentFragment();
                    if (frag is OverviewFragment) {
                        (frag as OverviewFragment).fetchData();
                        (frag as OverviewFragment).showGameFinishedPopups();
                    }
                }
            }
        }

        public static void showPopup(MainActivity activity, string message) {
            new Android.App.AlertDialog.Builder(activity).SetTitle(activity.GetString(Resource.String.interface_push_game_over)).SetMessage(message)
                .SetPositiveButton(activity.GetString(Resource.String.interface_popup_ok), (object sender, DialogClickEventArgs e) => {
                    // The flag is set after the first showing, so later presses of OK skip the
                    // guest upgrade popup.
                    if (GameData.user.guest && !Settings.Instance.didShowGuestConvertPopup) {
                        activity.showGuestUpgradePopup(Resource.String.interface_popup_guest_feature_unlocked_sub);
                        Settings.Instance.didShowGuestConvertPopup = true;
                    }
                }).Show();
        }
    }
}
