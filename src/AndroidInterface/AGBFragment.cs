/*
 * Shows a bundled HTML page from the app's assets in a WebView and sets the action bar title and
 * icon. The back action is answered by switching to the new-game entry of the side menu and
 * returning true.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace AndroidInterface
{
	public class AGBFragment : BaseFragment
	{
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_agb_layout, container, false);
            WebView webView = (WebView)view.FindViewById(Resource.Id.agb_web_view);
            webView.LoadUrl("file:///android_asset/AGB.html");

            ((MainActivity)this.Activity).initActionBar(GetString(Resource.String.gameselection_agb_link), Resource.Drawable.info, 0);

            return view;
        }

        public override bool onBack()
        {
            BaseFragment.changeFragment((int)SideMenuActions.NEW_GAME);
            return true;
        }
    }
}
