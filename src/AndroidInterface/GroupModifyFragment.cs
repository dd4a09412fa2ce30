/*
 * Shows a name field and a private checkbox for a group, and the caller must set the static create
 * flag and gEdit before this screen opens, as GroupOverviewFragment does for a new group. Saving
 * calls the group client under the shared GameData lock, hands the returned group to
 * GroupDetailFragment and switches to the detail screen. Back goes to the group list when creating
 * and to the detail screen when editing.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // Creates a group (create) or edits gEdit; saving opens the group's detail.
    public class GroupModifyFragment : BaseFragment, View.IOnClickListener
    {
        /// <summary>
        /// Static so the screen that opens this one can choose the mode before the fragment exists;
        /// the values stay set until the next caller changes them.
        /// </summary>
        public static bool create;
        public static Group gEdit;

        private EditText name;
        private CheckBox isPrivate;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_group_modify, container, false);
            name = view.FindViewById<EditText>(Resource.Id.group_name);
            isPrivate = view.FindViewById<CheckBox>(Resource.Id.group_private);
            view.FindViewById(Resource.Id.group_save).SetOnClickListener(this);
            // Fields are prefilled only in edit mode; when creating they start empty.
            if (!create && gEdit != null)
            {
                name.Text = gEdit.name;
                isPrivate.Checked = gEdit.isPrivate;
            }
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.groupTitle), Resource.Drawable.btn_back, 0);
            return view;
        }

        public async void OnClick(View v)
        {
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    Group group;
                    if (create)
                    {
                        group = await GroupClient.createGroup(name.Text, isPrivate.Checked);
                        // The side menu's group count rises by one only for a newly created group.
                        activity.sideMenu.incrementGroupCounter(1);
                    }
                    else
                    {
                        group = await GroupClient.edit(gEdit.groupId, name.Text, isPrivate.Checked);
                    }
                    hideProgressDialog();
                    // The group returned by the server, not gEdit, is what the detail screen
                    // shows.
                    GroupDetailFragment.group = group;
                    changeFragment((int)SideMenuActions.GROUP_DETAIL);
                }
                catch (Exception e)
                {
                    hideProgressDialog();
                    showErrorDialog(e);
                }
            }
        }

        public override bool onBack()
        {
            changeFragment(create ? (int)SideMenuActions.GROUPS : (int)SideMenuActions.GROUP_DETAIL);
            return true;
        }
    }
}
