namespace AndroidInterface
{
    public class StatisticsFragment : BaseFragment
    {
    }
}
