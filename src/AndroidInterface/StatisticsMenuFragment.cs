namespace AndroidInterface
{
    public class StatisticsMenuFragment : BaseFragment
    {
    }
}
