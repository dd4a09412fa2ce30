/*
 * Shows one statistic, chosen in the statistics menu, as a list of formatted text rows. The static
 * statistic field is set by StatisticsMenuFragment before the switch, and it picks both the title
 * and the server call. OnCreateView builds the adapter and starts fetchData, which holds
 * GameData's lock, awaits fetch and appends the rows it returns. fetch turns each entry of the
 * reply into a row string through row, which fills a string resource's format placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // One statistic of the statistics menu as the server computes it from the games played, a
    // plain text row per entry; back returns to the menu.
    public class StatisticsFragment : BaseFragment
    {
        // Its position in StatisticsMenuFragment.names.
        public static int statistic;
        /// <summary>
        /// Created empty with each view. fetchData appends to it later, so the list stays empty
        /// until the reply arrives.
        /// </summary>
        private ArrayAdapter<string> rows;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_statistics, container, false);
            // The identity selector shows each row string as it is.
            view.FindViewById<ListView>(Resource.Id.statistics_list).Adapter = rows = new GroupOverviewFragment.NameAdapter<string>(Activity, s => s);
            ((MainActivity)Activity).initActionBar(GetString(StatisticsMenuFragment.names[statistic]), Resource.Drawable.btn_back, 0);
            // Not awaited: the view is returned at once, and the rows appear when the fetch
            // completes.
            fetchData();
            return view;
        }

        private async void fetchData()
        {
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    rows.AddAll(await fetch());
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
                // Reached both after success and after a caught error, so the progress dialog is
                // closed in either case.
                hideProgressDialog();
            }
        }

        private async Task<List<string>> fetch()
        {
            // The cases follow the order of StatisticsMenuFragment.names. Any position other than
            // 0 to 4 falls to the most-played list, so a new menu entry needs its own case here.
            switch (statistic)
            {
                case 0:
                    var s = await StatisticClient.getUserStats();
                    // The user statistic is one single row, built from the fields of one reply
                    // object.
                    return new List<string> { row(Resource.String.statistics_user_stats_row, s["games"], s["won"], s["lost"], s["draw"], s["correct"], s["answered"], s["best_score"]) };
                case 1:
                    return (await StatisticClient.getCategoryStats()).Select(c => row(Resource.String.statistics_category_stats_row, c["name"], c["correct"], c["answered"])).ToList();
                case 2:
                    // best_score and the member count are turned into strings because row accepts
                    // only strings.
                    return (await StatisticClient.getBestUser()).Select(u => row(Resource.String.statistics_best_players_row, u.name, u.best_score.ToString())).ToList();
                case 3:
                    return (await StatisticClient.getBestGroup()).Select(g => row(Resource.String.statistics_best_groups_row, g.name, g.users.Count.ToString())).ToList();
                case 4:
                    return (await StatisticClient.getResultsByGroup()).Select(g => row(Resource.String.statistics_results_by_group_row, g["name"], g["won"], g["games"])).ToList();
                default:
                    return (await StatisticClient.getMostPlayed()).Select(o => row(Resource.String.statistics_most_played_row, o["user"]["name"], o["games"])).ToList();
            }
        }

        // One entry in the statistic's row format.
        private string row(int format, params string[] values)
        {
            // Each string is cast to a Java object so that Java's String.Format can fill the
            // resource's placeholders in order. For example, a format with two placeholders and
            // the values name and "12" yields one line containing both.
            return Java.Lang.String.Format(GetString(format), Array.ConvertAll(values, v => (Java.Lang.Object)v));
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.STATISTICS_MENU);
            return true;
        }
    }
}
