/*
 * Inflates the invite screen, sets the action bar with the home icon and wires the single send
 * button to this fragment. The sharing itself is done by shareWithFacebookFriends from
 * BaseFragment.
 */
using Android.OS;
using Android.Views;

namespace AndroidInterface
{
    // Sends friends the app invitation; back returns to the overview.
    public class InviteFriendsFragment : BaseFragment, View.IOnClickListener
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_invite_friends, container, false);
            view.FindViewById(Resource.Id.invite_friends_send).SetOnClickListener(this);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.side_menu_invite_friends), Resource.Drawable.icon_home, 0);
            return view;
        }

        public void OnClick(View v)
        {
            // Every click here comes from the send button, the only view registered with this
            // listener.
            shareWithFacebookFriends();
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
