/*
 * Passes the bundled Impressum.html page and the impressum menu title to AssetPageFragment.
 */
namespace AndroidInterface
{
    public class ImpressumFragment : AssetPageFragment
    {
        public ImpressumFragment() : base("Impressum.html", Resource.String.side_menu_impressum) { }
    }
}
