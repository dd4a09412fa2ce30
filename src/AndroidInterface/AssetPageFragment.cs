using Android.OS;
using Android.Views;
using Android.Webkit;

namespace AndroidInterface
{
    // A page from a bundled asset, shown as AGBFragment shows the terms, under its own title;
    // back returns to the overview.
    public class AssetPageFragment : BaseFragment
    {
        private readonly string page;
        private readonly int title;

        public AssetPageFragment(string page, int title)
        {
            this.page = page;
            this.title = title;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_agb_layout, container, false);
            ((WebView)view.FindViewById(Resource.Id.agb_web_view)).LoadUrl("file:///android_asset/" + page);
            ((MainActivity)Activity).initActionBar(GetString(title), Resource.Drawable.icon_home, 0);
            return view;
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
