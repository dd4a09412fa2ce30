using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Preferences;
using SharedCodeBase.Auth;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // Base of every screen: navigation through MainActivity, dialogs, and the server actions
    // that several screens share.
    public class BaseFragment : Android.Support.V4.App.Fragment
    {
        public static MainActivity activity;

        private ProgressDialog progressDialog;

        public override void OnAttach(Activity a)
        {
            base.OnAttach(a);
            if (a is MainActivity)
                activity = (MainActivity)a;
        }

        public static void changeFragment(int fragment_id)
        {
            activity.changeFragment(fragment_id);
        }

        public static void changeFragment(int fragment_id, Android.OS.Bundle args)
        {
            activity.changeFragment(fragment_id, args);
        }

        // Sends the device id to the partner service; without the phone state permission it is
        // asked for first (request 13), and MainActivity calls this again once it is granted.
        public static async void SendImei(Activity a)
        {
            if (!DroidSource.Permission.checkPermission(a, Android.Manifest.Permission.ReadPhoneState, 13))
                return;
            try
            {
                var telephony = (Android.Telephony.TelephonyManager)a.GetSystemService(Context.TelephonyService);
                await AuthenticationClient.antenneSendIMEI(Authentication.Instance.antenneToken, telephony.DeviceId);
            }
            catch (Exception e)
            {
                Android.Util.Log.Debug("IMEI", "E: " + e.Message);
            }
        }

        // Hardware back. Returns true when the screen handled it; false lets MainActivity ask
        // whether to exit.
        public virtual bool onBack()
        {
            return false;
        }

        public void showProgressDialog()
        {
            if (progressDialog == null && Activity != null)
                progressDialog = ProgressDialog.Show(Activity, "", "Bitte warten...", true);
        }

        public void hideProgressDialog()
        {
            if (progressDialog != null)
            {
                progressDialog.Dismiss();
                progressDialog = null;
            }
        }

        public void showErrorDialog(Exception e)
        {
            showErrorDialog(e.Message);
        }

        public void showErrorDialog()
        {
            showErrorDialog("Es ist ein Fehler aufgetreten.");
        }

        public void showErrorDialog(string text)
        {
            showErrorDialog(activity.GetString(Resource.String.error_popup_title), text);
        }

        public void showErrorDialog(string title, string text)
        {
            activity.showErrorDialog(new ErrorDialogFragment(title, text));
        }

        public void showDialog(Android.Support.V4.App.DialogFragment fragment)
        {
            activity.showDialog(fragment);
        }

        // Kept so that the login screen can fill its fields next time.
        public void saveUsernameAndPassword(string username, string password)
        {
            PreferenceManager.GetDefaultSharedPreferences(activity).Edit()
                .PutString("username", username)
                .PutString("password", password)
                .Commit();
        }

        public bool isPremiumVersion()
        {
            return activity.isPremiumVersion();
        }

        // Challenges the user to a game in the given group; says so in a dialog or shows the
        // server's error.
        public async void sendChallenge(string userId, string groupId)
        {
            showProgressDialog();
            try
            {
                await ChallengeClient.challenge(userId, groupId);
                showErrorDialog(GetString(Resource.String.challenge_sent_title), GetString(Resource.String.challenge_sent));
            }
            catch (ClientException e)
            {
                showErrorDialog(e);
            }
            catch (Exception e)
            {
                showErrorDialog(e);
            }
            hideProgressDialog();
        }

        // Challenges the user in the group both share: one group at once, several through a
        // choice, none with an error.
        public async void getCommonGroups(User user, object source)
        {
            List<Group> groups;
            showProgressDialog();
            try
            {
                groups = await GroupClient.commonGroups(user.userId);
            }
            catch (Exception e)
            {
                hideProgressDialog();
                showErrorDialog(e);
                return;
            }
            hideProgressDialog();
            if (groups.Count == 0)
            {
                showErrorDialog(GetString(Resource.String.no_common_group));
            }
            else if (groups.Count == 1)
            {
                sendChallenge(user.userId, groups[0].groupId);
            }
            else
            {
                string[] names = groups.ConvertAll(g => g.name).ToArray();
                new AlertDialog.Builder(Activity)
                    .SetTitle(GetString(Resource.String.choose_group))
                    .SetItems(names, (sender, e) => sendChallenge(user.userId, groups[e.Which].groupId))
                    .Create().Show();
            }
        }

        // Opens screen 23 when the server says the user is no longer a member of the group.
        public void checkIfDeletedFromGroup(ClientException e)
        {
            if (e.errorCode == ErrorCode.GROUP_NOT_A_MEMBER)
                changeFragment(23);
        }

        public void shareWithFacebookFriends()
        {
            var content = new Xamarin.Facebook.Share.Model.AppInviteContent.Builder()
                .SetApplinkUrl(GetString(Resource.String.app_link_url))
                .Build();
            Xamarin.Facebook.Share.Widget.AppInviteDialog.Show(Activity, content);
        }
    }
}
