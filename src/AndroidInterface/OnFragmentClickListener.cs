/*
 * Callback through which a fragment reports an action code plus data.
 */
namespace AndroidInterface
{
    public interface OnFragmentClickListener
    {
        void onFragmentClick(int action, object obj);
    }
}
