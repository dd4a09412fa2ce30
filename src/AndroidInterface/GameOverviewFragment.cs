using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;

namespace AndroidInterface
{
    // One game: the opponent, the state and the score; the action bar's right button opens the
    // chat with the opponent.
    public class GameOverviewFragment : BaseFragment
    {
        public static Game game;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_list, container, false);
            view.FindViewById<TextView>(Resource.Id.list_header).Text = game.opponent.name + ": " + game.myScore + " - " + game.oppScore + " (" + game.state + ")";
            ((MainActivity)Activity).initActionBar(game.opponent.name, Resource.Drawable.btn_back, Resource.Drawable.icon_chat);
            return view;
        }

        public void startChat()
        {
            ChatFragment.user = game.opponent;
            ChatFragment.game = game;
            ChatFragment.grp = null;
            changeFragment(19);
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
