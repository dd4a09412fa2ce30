/*
 * Passes the bundled Help.html page and the support menu title to AssetPageFragment.
 */
namespace AndroidInterface
{
    public class HelpFragment : AssetPageFragment
    {
        public HelpFragment() : base("Help.html", Resource.String.side_menu_support) { }
    }
}
