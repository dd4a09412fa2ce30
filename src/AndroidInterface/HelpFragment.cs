namespace AndroidInterface
{
    public class HelpFragment : BaseFragment
    {
    }
}
