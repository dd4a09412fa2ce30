/*
 * Shows one group's detail screen: its name, its member list and buttons to edit, join or leave
 * it, and tapping a member calls sendChallenge. The caller sets the static group before this
 * fragment is created. OnCreateView hides both buttons and starts fetchGroup, which reloads the
 * group from the server under GameData.m_lock and passes it to updateScreen. updateScreen works
 * out membership and admin rights, reveals the buttons and, for non-guests, starts fetchChat to
 * pick the action-bar chat icon. leaveOrJoinGroup relies on the member flag set by updateScreen to
 * choose its direction.
 */
using System;
using System.Collections.Generic;

using SharedCodeBase.Model;
using SharedCodeBase.Web;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics;


namespace AndroidInterface
{
    public class GroupDetailFragment : BaseFragment, View.IOnClickListener, AdapterView.IOnItemClickListener
    {


        /// <summary>
        /// Static, so the caller sets it before navigation; fetchGroup and joining replace it with
        /// the server's copy, and startChat and the edit button pass it on to other fragments.
        /// </summary>
        public static Group group { get; set; }
        private TextView groupName; 
        private ListView userList;
        private UserAdapter userAdapter;

        private ImageView edit;
        private ImageView leave;

        /// <summary>
        /// Set only in updateScreen; the leave button stays invisible until then, so OnClick always
        /// reads a value computed from a fetched group.
        /// </summary>
        private bool member = false;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.GroupDetail, container, false);

            this.groupName = (TextView)view.FindViewById(Resource.Id.name);
            this.groupName.Text = group.name;
            

            this.userList = (ListView)view.FindViewById(Resource.Id.list_of_groups);
            this.userAdapter = new UserAdapter(this.Activity, 0);
            this.userList.Adapter = userAdapter;
            this.userList.OnItemClickListener = this;

            this.edit = view.FindViewById<ImageView>(Resource.Id.edit);
            this.edit.SetOnClickListener(this);
            // Both buttons start hidden and updateScreen reveals them once membership and admin
            // status are known.
            this.edit.Visibility = ViewStates.Invisible;

            this.leave = view.FindViewById<ImageView>(Resource.Id.leave);
            this.leave.SetOnClickListener(this);
            this.leave.Visibility = ViewStates.Invisible;
            
            (this.Activity as MainActivity).initActionBar(GetString(Resource.String.groupTitle), Resource.Drawable.icon_home, 0);
            // fetchGroup is async void, so the view is returned at once and the list fills in when
            // the request completes.
            fetchGroup();
            return view;
        }


        /// <summary>
        /// Comparing against User.me() stops users challenging themselves; any other member gets
        /// sendChallenge with this group's id.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            User user = userAdapter.GetItem(position);
            if (user.userId.Equals(User.me().userId))
            {
                showErrorDialog(GetString(Resource.String.error_popup_title), GetString(Resource.String.noDuelYourself));
            }
            else
            {
                sendChallenge(user.userId, group.groupId);
            }
        }


        /// <summary>
        /// Clears ChatFragment's user and game so that only the group is set before switching
        /// fragments.
        /// </summary>
        public void startChat()
        {
            ChatFragment.grp = group;
            ChatFragment.user = null;
            ChatFragment.game = null;
            changeFragment(19);
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.edit:
                    GroupModifyFragment.create = false;
                    GroupModifyFragment.gEdit = group;
                    changeFragment((int)SideMenuActions.ADD_GROUP);
                    break;
                case Resource.Id.leave:
                    // Members must confirm in a popup before leaving; non-members join at once
                    // without confirmation.
                    if (member)
                    {
                        showLeaveGroupPopup();
                    }
                    else
                    {
                        leaveOrJoinGroup();
                    }
                    break;
                default:
                    break;
            }
        }

        private void showLeaveGroupPopup()
        {
            var builder = new AlertDialog.Builder(this.Activity);
            builder
                .SetTitle(GetString(Resource.String.leaveGroup_popup_title))
                .SetMessage(GetString(Resource.String.leaveGroup_popup_message))
                .SetPositiveButton(GetString(Resource.String.yes_string), (sender, args) =>
                {
                    leaveOrJoinGroup();
                })
                .SetNegativeButton(GetString(Resource.String.no_string), (sender, args) =>
                {
                });
            var popup = builder.Create();
            popup.Show();            
        }

        private void showJoinedGroupPopup()
        {
            var builder = new AlertDialog.Builder(this.Activity);
            builder
                .SetTitle(Resource.String.joined_group)
                .SetPositiveButton(GetString(Resource.String.yes_string), (sender, args) =>
                {
                });
            var popup = builder.Create();
            popup.Show();
        }

        /// <summary>
        /// Holds GameData.m_lock for the whole request so it cannot overlap fetchGroup or
        /// fetchChat; being async void, it must catch its own exceptions, which the catch blocks
        /// below do.
        /// </summary>
        private async void leaveOrJoinGroup()
        {
            using (await GameData.m_lock.LockAsync())
            {
                try
                {
                    if (member)
                    {
                        this.showProgressDialog();
                        await GroupClient.leaveGroup(group.groupId);
                        changeFragment((int)SideMenuActions.GROUPS);
                        // The side menu's group count is adjusted locally, by -1 here and +1 on
                        // join, instead of being reloaded.
                        BaseFragment.activity.sideMenu.incrementGroupCounter(-1);
                        this.hideProgressDialog();
                        
                    }
                    else 
                    {
                        // The server's returned group replaces the static one, and updateScreen
                        // then recomputes member, so the next tap on the same button leaves.
                        group = await GroupClient.joinGroup(group.groupId);
                        BaseFragment.activity.sideMenu.incrementGroupCounter(1);
                        showJoinedGroupPopup();
                        updateScreen(group);
                    }
                }
                catch (OperationCanceledException e)
                {
                    // Cancelled requests, like timeouts below, return to the groups list instead
                    // of showing an error.
                    changeFragment((int)SideMenuActions.GROUPS);
                }
                catch (ClientException e)
                {
                    if (e.errorCode == ErrorCode.TIMEOUT)
                    {
                        changeFragment((int)SideMenuActions.GROUPS);
                    }
                    else
                    {
                        // Other client errors first go to checkIfDeletedFromGroup and are then
                        // shown to the user.
                        checkIfDeletedFromGroup(e);
                        showErrorDialog(e);
                    }
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
                finally
                {
                    // Runs on every path, including the join branch, which never shows the
                    // progress dialog.
                    this.hideProgressDialog();
                }
            }

        }

        private async void fetchGroup()
        {
            using (await GameData.m_lock.LockAsync())
            {
                try
                {
                    showProgressDialog();
                    group = await GroupClient.showGroup(group.groupId);
                    updateScreen(group);
                }
                catch (ClientException e)
                {
                    checkIfDeletedFromGroup(e);
                    showErrorDialog(e);
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
                
                // Placed after the catch blocks, so it runs after success and after any handled
                // error alike.
                this.hideProgressDialog();
            }
        }

        /// <summary>
        /// Sets the plain chat icon first, then swaps in icon_chat_new when checkGroupChat returns
        /// a nonzero count, e.g. 3 unread gives the new icon and 0 keeps the plain one.
        /// </summary>
        private async void fetchChat()
        {
            using (await GameData.m_lock.LockAsync())
            {
                try
                {
                    (this.Activity as MainActivity).initActionBar(GetString(Resource.String.groupTitle), Resource.Drawable.icon_home, Resource.Drawable.icon_chat);
                    int chatCnt = await ChatClient.checkGroupChat(group.groupId);

                    try
                    {
                        if (chatCnt == 0)
                        {
                            (this.Activity as MainActivity).initActionBar(GetString(Resource.String.groupTitle), Resource.Drawable.icon_home, Resource.Drawable.icon_chat);                            
                        }
                        else
                        {
                            (this.Activity as MainActivity).initActionBar(GetString(Resource.String.groupTitle), Resource.Drawable.icon_home, Resource.Drawable.icon_chat_new);                            
                        }
                    }
                    catch (Exception e) { }
                }
                catch (ClientException e)
                {
                    showErrorDialog(e);
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
            }
        }


        /// <summary>
        /// Back always goes to the groups list and returns true to report that the press was
        /// handled.
        /// </summary>
        public override Boolean onBack()
        {
            changeFragment((int)SideMenuActions.GROUPS);
            return true;
        }

        private void updateScreen(Group group)
        {
            // A null group or null user list leaves the screen unchanged, including the visibility
            // of both buttons.
            if (group == null || group.users == null)
            {
                return;
            }
            List<GroupUser> users = group.users;
            // A group named "Bayern" skips the membership, join/leave and edit handling, so those
            // buttons stay hidden; only the chat check runs, and the member list still fills.
            if (!group.name.Equals("Bayern"))
            {
                member = GameData.memberOf(group);

                this.leave.Visibility = ViewStates.Visible;

                if (member)
                {
                    this.leave.SetImageResource(Resource.Drawable.groups_leave);

                    if (!User.me().guest)
                    {
                        // Guests never check chat, so their action bar keeps the icon-less version
                        // set in OnCreateView.
                        fetchChat();
                    }
                }
                else
                {
                    this.leave.SetImageResource(Resource.Drawable.icon_plus);
                }

                // Edit appears only when the admin's id matches GameData.user's id; nothing here
                // hides it again, so it relies on starting Invisible.
                if (group.admin != null && group.admin.userId == GameData.user.userId)
                {
                    this.edit.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                if (!User.me().guest)
                {
                    fetchChat();
                }
            }

            // Clearing before AddAll makes each refresh replace the list with the fresh users
            // instead of appending duplicates.
            userAdapter.Clear();
            userAdapter.AddAll(users);
        }
    }
}
