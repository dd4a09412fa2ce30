using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // One game: the opponent, the state, the score and the rounds the player has answered (a tap
    // shows a round's result); the play button plays his turn. The action bar's right button
    // opens the chat with the opponent.
    public class GameOverviewFragment : BaseFragment, AdapterView.IOnItemClickListener
    {
        public static Game game;

        private class RoundAdapter : ArrayAdapter<PastRound>
        {
            public RoundAdapter(Context context, IList<PastRound> rounds) : base(context, 0, rounds) { }

            public override View GetView(int position, View view, ViewGroup parent)
            {
                PastRound round = GetItem(position);
                TextView text = view as TextView ?? new TextView(Context);
                text.Text = "Runde " + (position + 1) + ": " + round.myAnswers.FindAll(a => a.correct).Count + " - " + round.oppAnswers.FindAll(a => a.correct).Count;
                return text;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_game_rounds, container, false);
            // A random game has no opponent until somebody joins it.
            string name = game.opponent != null ? game.opponent.name : "?";
            view.FindViewById<TextView>(Resource.Id.list_header).Text = name + ": " + game.myScore + " - " + game.oppScore + " (" + game.state + ")";
            View play = view.FindViewById(Resource.Id.game_play);
            play.Visibility = game.state == "your_turn" ? ViewStates.Visible : ViewStates.Gone;
            play.Click += (sender, e) => playTurn();

            // The rounds the player has answered come first, so a row's position is the round's
            // index; a round he has yet to answer is not shown.
            ListView list = view.FindViewById<ListView>(Resource.Id.list);
            list.Adapter = new RoundAdapter(Activity, game.rounds.FindAll(r => r.myAnswers.Count > 0));
            list.OnItemClickListener = this;
            ((MainActivity)Activity).initActionBar(name, Resource.Drawable.btn_back, Resource.Drawable.icon_chat);
            return view;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            new RoundResultPopup(game, position).Show(FragmentManager, "RoundResult");
        }

        // Takes the round to play from the server; when the opponent has answered a round the
        // player has not, that round is his.
        private async void playTurn()
        {
            using (await GameData.m_lock.LockAsync())
            {
                try
                {
                    GameFragment.round = await GameClient.playGame(game.gameId);
                    GameFragment.unpicked = game.rounds.Exists(r => r.myAnswers.Count == 0 && r.oppAnswers.Count > 0);
                    changeFragment(22);
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
            }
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
