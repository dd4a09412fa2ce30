namespace AndroidInterface
{
    public class ImpressumFragment : BaseFragment
    {
    }
}
