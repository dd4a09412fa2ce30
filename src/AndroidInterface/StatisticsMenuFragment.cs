/*
 * Lists the statistic names from string resources and opens the one that is tapped. The tapped
 * row's position is written to StatisticsFragment.statistic before the screen switch. The order of
 * names must therefore match the cases in StatisticsFragment.fetch. Back goes to the overview.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidInterface
{
    // The statistics the server offers; a tap opens one of them.
    public class StatisticsMenuFragment : BaseFragment
    {
        // Their names, in the order StatisticsFragment fetches them.
        public static readonly int[] names = { Resource.String.statistics_user_stats, Resource.String.statistics_category_stats, Resource.String.statistics_best_players,
            Resource.String.statistics_best_groups, Resource.String.statistics_results_by_group, Resource.String.statistics_most_played };

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Reuses the statistics layout; its list holds the menu here.
            View view = inflater.Inflate(Resource.Layout.fragment_statistics, container, false);
            ListView list = view.FindViewById<ListView>(Resource.Id.statistics_list);
            // The adapter holds resource ids and turns each one into its text through GetString.
            var adapter = new GroupOverviewFragment.NameAdapter<int>(Activity, GetString);
            adapter.AddAll(names);
            list.Adapter = adapter;
            list.ItemClick += (sender, e) =>
            {
                // The position equals the index in names, because the adapter was filled from
                // names in order and unchanged.
                StatisticsFragment.statistic = e.Position;
                changeFragment((int)SideMenuActions.STATISTICS);
            };
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.side_menu_statistics), Resource.Drawable.icon_home, 0);
            return view;
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
