/*
 * Builds the registration form and, on a tap of its button, checks that the two password fields
 * match before registering. The registration runs under GameData's async lock while a progress
 * dialog is shown. The user the server returns is stored in GameData.user, the name and password
 * are saved, and control passes to LoginFragment.afterLogin as after a login. The
 * ARGS_GUEST_UPGRADE argument decides two things: whether the guest-upgrade call or the plain
 * register call is used, and where back leads.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // New account, signed in as after a login; with ARGS_GUEST_UPGRADE the signed-in guest
    // becomes that account.
    public class RegisterFragment : BaseFragment, View.IOnClickListener
    {
        public const string ARGS_GUEST_UPGRADE = "ARGS_GUEST_UPGRADE";

        /// <summary>
        /// Kept from OnCreateView so that text can read the form's fields later; it is null until
        /// the view has been created.
        /// </summary>
        private View view;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_register, container, false);
            view.FindViewById(Resource.Id.register_button).SetOnClickListener(this);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.register_title), Resource.Drawable.btn_back, 0);
            return view;
        }

        private bool guestUpgrade()
        {
            // A fragment without arguments, or one whose arguments lack the flag, counts as a
            // plain registration.
            return Arguments != null && Arguments.GetBoolean(ARGS_GUEST_UPGRADE, false);
        }

        private string text(int id)
        {
            return view.FindViewById<EditText>(id).Text;
        }

        public void OnClick(View v)
        {
            // The comparison is exact and case-sensitive. On a mismatch no request is sent to the
            // server.
            if (!text(Resource.Id.register_password).Equals(text(Resource.Id.register_repeat)))
                showErrorDialog(GetString(Resource.String.no_pw_match));
            else
                register(text(Resource.Id.register_email), text(Resource.Id.register_name), text(Resource.Id.register_password), text(Resource.Id.register_plz));
        }

        private async void register(string email, string name, string password, string plz)
        {
            // Holding the lock keeps this request from overlapping other code that takes
            // GameData.m_lock.
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    if (guestUpgrade())
                        GameData.user = await AuthenticationClient.registerGuest(email, name, password, plz);
                    else
                        GameData.user = await AuthenticationClient.register(email, name, password, plz);
                    // The credentials are saved only after the server accepted the registration.
                    // If the awaited call throws, the assignment above does not happen,
                    // GameData.user keeps its old value, and control goes to the catch.
                    saveUsernameAndPassword(name, password);
                    hideProgressDialog();
                    LoginFragment.afterLogin((MainActivity)Activity, false);
                }
                catch (Exception e)
                {
                    hideProgressDialog();
                    showErrorDialog(e);
                }
            }
        }

        public override bool onBack()
        {
            // A guest who came to upgrade goes back to the overview, while a new visitor goes back
            // to the login screen.
            changeFragment(guestUpgrade() ? (int)SideMenuActions.OVERVIEW : (int)SideMenuActions.LOGIN);
            return true;
        }
    }
}
