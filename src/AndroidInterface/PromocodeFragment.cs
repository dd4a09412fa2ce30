/*
 * isCBActivated reads a flag from the default shared preferences, and OnClick sets that flag after
 * AuthenticationClient.validateBonus accepts the entered code. The check runs under the shared
 * GameData lock with a progress dialog, and back returns to the settings screen.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // Redeems a promo code; a code the server accepts unlocks premium on this device.
    public class PromocodeFragment : BaseFragment, View.IOnClickListener
    {
        private const string KEY = "promo_code_activated";

        private EditText code;

        /// <summary>
        /// Static, so other code can check the flag with any context without opening this screen;
        /// it is false until a code has been accepted.
        /// </summary>
        public static bool isCBActivated(Context context)
        {
            return PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean(KEY, false);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_promocode, container, false);
            code = view.FindViewById<EditText>(Resource.Id.promocode_code);
            view.FindViewById(Resource.Id.promocode_send).SetOnClickListener(this);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.promocode_title), Resource.Drawable.btn_back, 0);
            return view;
        }

        public async void OnClick(View v)
        {
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    await AuthenticationClient.validateBonus(code.Text);
                    // Reached only when validateBonus did not throw, so a rejected code leaves the
                    // flag as it was; this class only ever writes true.
                    PreferenceManager.GetDefaultSharedPreferences(Activity).Edit().PutBoolean(KEY, true).Commit();
                    showErrorDialog(GetString(Resource.String.promocode_title), GetString(Resource.String.promocode_success));
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
                // Hidden on both paths, after the success or error dialog has been shown.
                hideProgressDialog();
            }
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.SETTINGS);
            return true;
        }
    }
}
