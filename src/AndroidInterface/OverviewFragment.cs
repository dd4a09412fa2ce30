/*
 * Lists the games from GameClient in a plain-text adapter and keeps the side menu's game counter
 * equal to the number of games. Each creation of the view loads the games and shows the pending
 * game-finished popups, and OnRefresh loads them again. The load runs under the shared GameData
 * lock and shows errors without touching the list.
 */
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
    // The user's games; the action bar's right button reloads them. Tapping a game opens its
    // overview (screen 21); the new-game button opens the game selection.
    public class OverviewFragment : BaseFragment, AdapterView.IOnItemClickListener
    {
        private GameAdapter adapter;

        private class GameAdapter : ArrayAdapter<Game>
        {
            public GameAdapter(Context context) : base(context, 0) { }

            public override View GetView(int position, View view, ViewGroup parent)
            {
                Game game = GetItem(position);
                TextView text = view as TextView ?? new TextView(Context);
                // A game without an opponent shows "?", giving "? - " followed by its state.
                text.Text = (game.opponent != null ? game.opponent.name : "?") + " - " + game.state;
                return text;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_overview, container, false);
            view.FindViewById(Resource.Id.overview_new_game).Click += (sender, e) => changeFragment((int)SideMenuActions.NEW_GAME);
            ListView list = view.FindViewById<ListView>(Resource.Id.list);
            adapter = new GameAdapter(Activity);
            list.Adapter = adapter;
            list.OnItemClickListener = this;
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.side_menu_overview), Resource.Drawable.icon_home, Resource.Drawable.icon_refresh);
            // The load is not awaited, so the popups may appear before the list fills.
            fetchData();
            showGameFinishedPopups();
            return view;
        }

        public void OnRefresh()
        {
            fetchData();
        }

        public async void fetchData()
        {
            using (await GameData.m_lock.LockAsync())
            {
                try
                {
                    // The adapter is replaced only after the request succeeds, so a failed reload
                    // keeps the previous games.
                    List<Game> games = await GameClient.getGames();
                    adapter.Clear();
                    adapter.AddAll(games);
                    // The counter counts all returned games, whatever their state.
                    activity.sideMenu.updateGameCounter(games.Count);
                }
                catch (ClientException e)
                {
                    showErrorDialog(e);
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
            }
        }

        // Each game finished by a push is shown once.
        public void showGameFinishedPopups()
        {
            // takeAll hands back the stored statuses, and each one becomes a popup on the main
            // activity.
            foreach (string status in new FinishedGames(Activity).takeAll())
                CustomLocalBroadcastReceiver.showPopup((MainActivity)Activity, status);
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // The chosen game is handed over through a static field before the screen switch.
            GameOverviewFragment.game = adapter.GetItem(position);
            changeFragment(21);
        }
    }
}
