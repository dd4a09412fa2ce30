using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidInterface
{
    // Says that the user is no longer a member of the group; back leads to the groups.
    public class DeleteFromGroupFragment : BaseFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_list, container, false);
            view.FindViewById<TextView>(Resource.Id.list_header).Text = GetString(Resource.String.deleted_from_group);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.groupTitle), Resource.Drawable.btn_back, 0);
            return view;
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.GROUPS);
            return true;
        }
    }
}
