// [groups]: my groups and invitations, group detail (join, leave, edit, challenge), create and edit a group.
using AndroidInterface;
using SharedCodeBase.Model;
using SharedCodeBase.Web;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class GroupTests
	{
		readonly ServerFixture f;
		public GroupTests(ServerFixture f) { this.f = f; }

		static string Counter(App app) => app.device.Run(() => MainActivity.activity.sideMenu.View.FindViewById(SideMenuFragment.ID_MY_GROUP)
			.FindViewById<Android.Widget.TextView>(Resource.Id.side_menu_item_counter).Text);

		[Fact]
		public void Creating_a_group_opens_its_detail_and_the_admin_renames_it()
		{
			using var app = new App(f);
			string me = App.NewName(), name = App.NewName();
			app.Register(me);
			app.Do("tap Actionbar_backButton", "tap 1001", "tap groups_add");
			Assert.Contains("-- dialog: Fehler: GROUP_NAME_EMPTY", app.Do("tap group_save"));
			Assert.IsType<GroupModifyFragment>(app.Screen);

			string screen = app.Do("dialog OK", "type group_name " + name, "tap group_save");
			Assert.Contains("[name] \"" + name + "\"\n[edit]\n[leave]\nlist_of_groups: 0 \"" + me + "\"", screen);
			Assert.Equal("2", Counter(app));

			screen = app.Do("tap edit", "type group_name " + name + "x", "tap group_save");
			Assert.Contains("[name] \"" + name + "x\"", screen);
			Assert.Contains("groups_list: 0 \"Bayern\" | 1 \"" + name + "x\"", app.Do("back"));
		}

		[Fact]
		public void Joining_and_leaving_move_the_counter_and_members_are_challenged()
		{
			using var app = new App(f);
			string me = App.NewName();
			app.Register(me);
			Group g = App.AsOther(u => GroupClient.createGroup(App.NewName(), false));
			app.Do("tap Actionbar_backButton", "tap 1001");
			// A group I am not in, as a list gone stale shows it.
			app.device.Run(() => { GroupDetailFragment.group = g; MainActivity.activity.changeFragment((int)SideMenuActions.GROUP_DETAIL); });
			Assert.DoesNotContain("[edit]", app.device.Screen());
			Assert.Contains("-- dialog: Du bist der Gruppe beigetreten.", app.Do("tap leave"));
			Assert.Contains("1 \"" + me + "\"", app.Do("dialog Ja"));
			Assert.Equal("2", Counter(app));

			Assert.Contains("-- dialog: Fehler: Du kannst dich nicht selbst herausfordern.", app.Do("item list_of_groups 1"));
			Assert.Contains("-- dialog: Herausforderung:", app.Do("dialog OK", "item list_of_groups 0"));

			Assert.Contains("-- dialog: Gruppe verlassen:", app.Do("dialog OK", "tap leave"));
			Assert.Contains("groups_list: 0 \"Bayern\"\n", app.Do("dialog Ja"));
			Assert.Equal("1", Counter(app));
		}

		[Fact]
		public void An_invitation_is_accepted_and_Bayern_cannot_be_left()
		{
			using var app = new App(f);
			app.Register(App.NewName());
			string me = GameData.user.userId, name = App.NewName();
			App.AsOther(async u => await GroupClient.sendInvite((await GroupClient.createGroup(name, true)).groupId, me));
			Assert.Contains("invites_list: 0 \"" + name + " (", app.Do("tap Actionbar_backButton", "tap 1001"));
			string screen = app.Do("item invites_list 0");
			Assert.Contains("groups_list: 0 \"Bayern\" | 1 \"" + name + "\"\ninvites_list: (empty)", screen);
			Assert.Equal("2", Counter(app));

			screen = app.Do("item groups_list 0");
			Assert.Contains("[name] \"Bayern\"", screen);
			Assert.DoesNotContain("[leave]", screen);
		}
	}
}
