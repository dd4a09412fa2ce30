/*
 * Shows the premium offer. The buy button passes GameData.PREMIUM to the shop held by
 * MainActivity, and back leads to the settings screen.
 */
using Android.OS;
using Android.Views;

namespace AndroidInterface
{
    // Offers premium; the buy button starts the shop's purchase flow.
    public class PremiumFragment : BaseFragment, View.IOnClickListener
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_premium, container, false);
            view.FindViewById(Resource.Id.premium_buy).SetOnClickListener(this);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.premium_upgrade_popup_title), Resource.Drawable.btn_back, 0);
            return view;
        }

        public void OnClick(View v)
        {
            // When no shop is set, the click does nothing and shows no message.
            if (MainActivity.shop != null)
                MainActivity.shop.sell(GameData.PREMIUM);
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.SETTINGS);
            return true;
        }
    }
}
