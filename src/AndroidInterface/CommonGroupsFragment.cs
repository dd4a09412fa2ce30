/*
 * A screen with no behaviour beyond what BaseFragment provides.
 */
namespace AndroidInterface
{
    public class CommonGroupsFragment : BaseFragment
    {
    }
}
