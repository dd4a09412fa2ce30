// [groups]: my groups and invitations, group detail (join, leave, edit, challenge), create and edit a group.
using AndroidInterface;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Account;
namespace GamesMedia.Tests.App;

public class GroupTests : AppTest
{
	/// <summary>
	/// Reads the count shown next to the side menu's my-groups entry, on the UI side through
	/// device.Run.
	/// </summary>
	string Counter() => device.Run(() => MainActivity.activity.sideMenu.View.FindViewById(SideMenuFragment.ID_MY_GROUP)
		.FindViewById<Android.Widget.TextView>(Resource.Id.side_menu_item_counter).Text);

	[Fact]
	public void Creating_a_group_opens_its_detail_and_the_admin_renames_it()
	{
		string me = Register(), name = NewName();
		// Saving with no name gives the GROUP_NAME_EMPTY error dialog. Its OK is tapped at the
		// start of the next step.
		Assert.Contains("-- dialog: Fehler: GROUP_NAME_EMPTY", Menu(1001, "tap groups_add", "tap group_save"));

		string screen = Do("dialog OK", "type group_name " + name, "tap group_save");
		// The new group's detail shows edit and leave, and its member list holds only the creator.
		Assert.Contains("[name] \"" + name + "\"\n[edit]\n[leave]\nlist_of_groups: 0 \"" + me + "\"", screen);
		// Two groups: the new one plus Bayern, which the group list shows at row 0.
		Assert.Equal("2", Counter());

		Assert.Contains("[name] \"" + name + "x\"", Do("tap edit", "type group_name " + name + "x", "tap group_save"));
		Assert.Contains("groups_list: 0 \"Bayern\" | 1 \"" + name + "x\"", Do("back"));
	}

	[Fact]
	public void Joining_and_leaving_move_the_counter_and_members_are_challenged()
	{
		string me = Register();
		// A group created by another account, which the registered user has not joined.
		var g = Other(_ => GroupClient.createGroup(NewName(), false));
		Menu(1001);
		// A group I am not in, as a list gone stale shows it.
		device.Run(() => { GroupDetailFragment.group = g; MainActivity.activity.changeFragment((int)SideMenuActions.GROUP_DETAIL); });
		// No edit for a non-admin. Here the leave button joins, as the dialog after tapping it
		// shows.
		Assert.DoesNotContain("[edit]", device.Screen());
		Assert.Contains("-- dialog: Du bist der Gruppe beigetreten.", Do("tap leave"));
		// After Ja the registered user is member row 1, behind the creator at row 0.
		Assert.Contains("1 \"" + me + "\"", Do("dialog Ja"));
		Assert.Equal("2", Counter());

		// Row 1 is the user themself, so only the creator at row 0 can be challenged.
		Assert.Contains("-- dialog: Fehler: Du kannst dich nicht selbst herausfordern.", Do("item list_of_groups 1"));
		Assert.Contains("-- dialog: Herausforderung:", Do("dialog OK", "item list_of_groups 0"));

		Assert.Contains("-- dialog: Gruppe verlassen:", Do("dialog OK", "tap leave"));
		Assert.Contains("groups_list: 0 \"Bayern\"\n", Do("dialog Ja"));
		// Leaving leaves only Bayern, so the counter drops back to 1.
		Assert.Equal("1", Counter());
	}

	[Fact]
	public void An_invitation_is_accepted_and_Bayern_cannot_be_left()
	{
		Register();
		string me = GameData.user.userId, name = NewName();
		// The other account creates a group with true as the second argument and invites the
		// registered user to it.
		Other(async _ => await GroupClient.sendInvite((await GroupClient.createGroup(name, true)).groupId, me));
		Assert.Contains("invites_list: 0 \"" + name + " (", Menu(1001));
		// Tapping the invitation accepts it: the group moves into groups_list and invites_list is
		// empty.
		Assert.Contains("groups_list: 0 \"Bayern\" | 1 \"" + name + "\"\ninvites_list: (empty)", Do("item invites_list 0"));
		Assert.Equal("2", Counter());

		string screen = Do("item groups_list 0");
		Assert.Contains("[name] \"Bayern\"", screen);
		// Bayern's detail offers no leave button.
		Assert.DoesNotContain("[leave]", screen);
	}
}
