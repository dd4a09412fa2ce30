namespace AndroidInterface
{
    public class InviteFriendsFragment : BaseFragment
    {
    }
}
