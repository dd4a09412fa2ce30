/*
 * The logout button runs the server logout under the shared GameData lock. The Facebook login and
 * GameData.user are cleared and the login screen is shown only when that call succeeds; a failure
 * keeps the session and shows the error. Back returns to the overview.
 */
using System;
using Android.OS;
using Android.Preferences;
using Android.Views;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // Logs out: unregisters the push token kept by the GCM registration, ends the Facebook
    // session and returns to the login screen.
    public class LogoutFragment : BaseFragment, View.IOnClickListener
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_logout, container, false);
            view.FindViewById(Resource.Id.logout_button).SetOnClickListener(this);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.logout_title), Resource.Drawable.icon_home, 0);
            return view;
        }

        public async void OnClick(View v)
        {
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    // The token is null when none has been saved, and it is passed as the second
                    // argument of the logout call.
                    string token = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString(DroidSource.GcmPrefs.GCM_TOKEN, null);
                    await AuthenticationClient.logout(null, token);
                    activity.clearFBLogin();
                    GameData.user = null;
                    hideProgressDialog();
                    changeFragment((int)SideMenuActions.LOGIN);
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
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
