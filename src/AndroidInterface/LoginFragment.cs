/*
 * The five buttons share one click handler that switches on the view id. The name, guest and
 * Facebook logins all go through beginLogin, which runs the given call under the shared GameData
 * lock, stores the user in GameData and then calls afterLogin. The Facebook button hands off to
 * MainActivity, and beginFBLogin runs the login with a token and a name. The password reset asks
 * for an email through InputDialogFragment, and beginPasswordReset sends a given address.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // Start screen: partner login with name and password, guest, Facebook, registration and
    // password reset. After a login the page the launching intent names opens.
    public class LoginFragment : BaseFragment, View.IOnClickListener
    {
        private EditText nameEditText;
        private EditText passwordEditText;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_login, container, false);
            nameEditText = view.FindViewById<EditText>(Resource.Id.login_name);
            passwordEditText = view.FindViewById<EditText>(Resource.Id.login_password);

            // Prefills the last saved credentials, or empty strings when nothing has been saved.
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
            nameEditText.Text = prefs.GetString("username", "");
            passwordEditText.Text = prefs.GetString("password", "");

            foreach (int id in new int[] { Resource.Id.login_button, Resource.Id.login_guest, Resource.Id.login_facebook, Resource.Id.login_register, Resource.Id.login_forgot })
                view.FindViewById(id).SetOnClickListener(this);

            ((MainActivity)Activity).initActionBar(GetString(Resource.String.login_title));
            return view;
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.login_button:
                    // The texts are read at click time, so later edits do not change a login that
                    // is already running.
                    string name = nameEditText.Text, password = passwordEditText.Text;
                    beginLogin(() => AuthenticationClient.login(name, password), name, password);
                    break;
                case Resource.Id.login_guest:
                    // Guest login passes no name, so nothing is saved and afterLogin treats it as
                    // not a partner login.
                    beginLogin(() => AuthenticationClient.guestLogin(), null, null);
                    break;
                case Resource.Id.login_facebook:
                    ((MainActivity)Activity).beginFBLogin();
                    break;
                case Resource.Id.login_register:
                    changeFragment((int)SideMenuActions.REGISTER);
                    break;
                case Resource.Id.login_forgot:
                    // The dialog's Email type makes the OK press reach the activity as action 0.
                    showDialog(InputDialogFragment.create(Activity, GetString(Resource.String.password_reset_title), GetString(Resource.String.password_reset_message), (int)InputDialogFragment.InputType.Email, true));
                    break;
            }
        }

        public void beginFBLogin(string token, string name)
        {
            // As with the guest path, no credentials are saved and no IMEI is sent.
            beginLogin(() => AuthenticationClient.loginFacebook(token, name), null, null);
        }

        public async void beginPasswordReset(string email)
        {
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    await PasswordClient.requestReset(email);
                    // The success message is shown through the error dialog, with the reset title.
                    showErrorDialog(GetString(Resource.String.password_reset_title), GetString(Resource.String.password_reset_sent));
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
                hideProgressDialog();
            }
        }

        // Runs one login call; name and password are saved when given. A Facebook login whose
        // account has no nickname yet asks for one (onFragmentClick action 1).
        private async void beginLogin(Func<System.Threading.Tasks.Task<User>> loginCall, string name, string password)
        {
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    // A failing call throws here, so GameData.user and the saved credentials
                    // change only after a successful login.
                    GameData.user = await loginCall();
                    if (name != null)
                        saveUsernameAndPassword(name, password);
                    // The progress dialog is hidden before afterLogin switches to another screen.
                    hideProgressDialog();
                    afterLogin((MainActivity)Activity, name != null);
                }
                catch (ClientException e)
                {
                    hideProgressDialog();
                    // Only this error code leads to the nickname dialog, and any other client
                    // error is shown as an error.
                    if (e.errorCode == ErrorCode.OAUTH_NEEDS_NICKNAME)
                        showDialog(InputDialogFragment.create(Activity, GetString(Resource.String.nickname_title), GetString(Resource.String.nickname_message), (int)InputDialogFragment.InputType.Nickname, true));
                    else
                        showErrorDialog(e);
                }
                catch (Exception e)
                {
                    hideProgressDialog();
                    showErrorDialog(e);
                }
            }
        }

        // After a login or registration: registers for pushes, sends the IMEI after a partner
        // login and the position, then opens the page named by the launching intent (a tapped
        // notification), by default the overview.
        public static void afterLogin(MainActivity main, bool partner)
        {
            // Starts the GCM registration service on every login.
            main.StartService(new Intent(main, typeof(DroidSource.GcmRegistrationIntentService)));
            if (partner)
                SendImei(main);
            // Position.Start returns without effect unless the location permission is granted and
            // the setting is on.
            Position.Instance.Start();

            Bundle extras = main.Intent == null ? null : main.Intent.Extras;
            // Without extras, or without a "target_page" entry, the target is the overview.
            int target = extras == null ? (int)SideMenuActions.OVERVIEW : extras.GetInt("target_page", (int)SideMenuActions.OVERVIEW);
            // For target 19 the chat fragment is set up from the intent extras as a chat with the
            // sender alone, and any group or game left from before is cleared.
            if (target == 19)
            {
                User sender = new User();
                sender.userId = extras.GetString("sender_id");
                sender.name = extras.GetString("user_name");
                ChatFragment.user = sender;
                ChatFragment.grp = null;
                ChatFragment.game = null;
            }
            changeFragment(target);
        }
    }
}
