/*
 * Fills two lists, groups and invitations, from the group client and keeps the side menu's group
 * count in step with the group list. Both loads and the invitation accept run under the shared
 * GameData lock, and after an accept the lists are loaded again. The add button puts
 * GroupModifyFragment into create mode before switching screens, and back returns to the overview.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // My groups and my open invitations. A group opens its detail; an invitation is accepted;
    // the add button creates a group.
    public class GroupOverviewFragment : BaseFragment, View.IOnClickListener
    {
        private ArrayAdapter<Group> groups;
        private ArrayAdapter<GroupInvite> invites;

        /// <summary>
        /// Shows each item as a plain TextView whose text comes from the given function, so one
        /// adapter serves both lists; the resource id 0 is unused because GetView builds the row
        /// itself.
        /// </summary>
        internal class NameAdapter<T> : ArrayAdapter<T>
        {
            private readonly Func<T, string> name;

            public NameAdapter(Context context, Func<T, string> name) : base(context, 0)
            {
                this.name = name;
            }

            public override View GetView(int position, View view, ViewGroup parent)
            {
                // Reuses the recycled row when it is a TextView and otherwise creates one.
                TextView text = view as TextView ?? new TextView(Context);
                text.Text = name(GetItem(position));
                return text;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_groups, container, false);
            view.FindViewById(Resource.Id.groups_add).SetOnClickListener(this);

            ListView groupList = view.FindViewById<ListView>(Resource.Id.groups_list);
            groupList.Adapter = groups = new NameAdapter<Group>(Activity, g => g.name);
            groupList.ItemClick += (sender, e) =>
            {
                GroupDetailFragment.group = groups.GetItem(e.Position);
                changeFragment((int)SideMenuActions.GROUP_DETAIL);
            };

            ListView inviteList = view.FindViewById<ListView>(Resource.Id.invites_list);
            // An invitation reads as the group name followed by the sender in brackets, for
            // example "Team A (Player1)".
            inviteList.Adapter = invites = new NameAdapter<GroupInvite>(Activity, i => i.group.name + " (" + i.sender.name + ")");
            inviteList.ItemClick += (sender, e) => accept(invites.GetItem(e.Position));

            ((MainActivity)Activity).initActionBar(GetString(Resource.String.side_menu_my_group), Resource.Drawable.icon_home, 0);
            fetchData();
            return view;
        }

        private async void fetchData()
        {
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    // Both requests finish before any list changes, so a failure in either leaves
                    // the previous contents and only shows the error.
                    var myGroups = await GroupClient.myGroups();
                    var myInvites = await GroupClient.getInvites();
                    groups.Clear();
                    groups.AddAll(myGroups);
                    invites.Clear();
                    invites.AddAll(myInvites);
                    activity.sideMenu.updateGroupCounter(myGroups.Count);
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
                hideProgressDialog();
            }
        }

        private async void accept(GroupInvite invite)
        {
            using (await GameData.m_lock.LockAsync())
            {
                try
                {
                    await GroupClient.acceptInvite(invite.inviteId);
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
            }
            // Runs after the using block has released the lock, which fetchData takes itself, and
            // reloads even when the accept failed.
            fetchData();
        }

        public void OnClick(View v)
        {
            // Create mode with no group to edit, so the modify screen opens with empty fields.
            GroupModifyFragment.create = true;
            GroupModifyFragment.gEdit = null;
            changeFragment((int)SideMenuActions.ADD_GROUP);
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
