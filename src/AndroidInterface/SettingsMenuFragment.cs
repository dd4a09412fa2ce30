/*
 * Shows the settings menu and sends each of its five entries to another screen through
 * changeFragment. OnCreateView registers the fragment itself as the click listener of every entry.
 * OnClick then maps the tapped view's id to a screen id, and back always goes to the overview.
 */
using Android.OS;
using Android.Views;

namespace AndroidInterface
{
    // The screens reached only from the settings: account, premium, promo code, submitting a
    // question and logout.
    public class SettingsMenuFragment : BaseFragment, View.IOnClickListener
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_settings_menu, container, false);
            // Every id listed here needs a matching case in OnClick. An id without a case falls
            // through the switch, and tapping it does nothing.
            foreach (int id in new int[] { Resource.Id.settings_account, Resource.Id.settings_premium, Resource.Id.settings_promocode, Resource.Id.settings_question, Resource.Id.settings_logout })
                view.FindViewById(id).SetOnClickListener(this);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.side_menu_settings), Resource.Drawable.icon_home, 0);
            return view;
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.settings_account:
                    changeFragment((int)SideMenuActions.ERLEDITIEREN);
                    break;
                case Resource.Id.settings_premium:
                    changeFragment((int)SideMenuActions.PREMIUM);
                    break;
                case Resource.Id.settings_promocode:
                    // The promo code screen is reached by its raw screen id.
                    changeFragment(28);
                    break;
                case Resource.Id.settings_question:
                    // The question submission screen is reached by its raw screen id.
                    changeFragment(17);
                    break;
                case Resource.Id.settings_logout:
                    changeFragment((int)SideMenuActions.LOGOUT);
                    break;
            }
        }

        public override bool onBack()
        {
            // Back leaves the settings for the overview, not for whichever screen came before.
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
