/*
 * An empty fragment type: it adds no members to BaseFragment.
 */
namespace AndroidInterface
{
    public class SearchUsersFragment : BaseFragment
    {
    }
}
