// [nearby]: range search over sent positions, the kept range, tapping myself and a player in one common group.
using System;
using AndroidInterface;
using SharedCodeBase.Web;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class NearbyTests
	{
		readonly ServerFixture f;
		public NearbyTests(ServerFixture f) { this.f = f; }

		[Fact]
		public void Search_finds_the_players_in_range_and_challenges_through_the_common_group()
		{
			double lat = new Random().Next(-60, 60) + 0.5;
			string near = App.AsOther(async u => { await UserManagementClient.updatePosition(lat + 0.1, 11); return u.name; });
			string far = App.AsOther(async u => { await UserManagementClient.updatePosition(lat + 1, 11); return u.name; });
			string dir;
			using (var app = new App(f))
			{
				dir = app.dataDir;
				app.device.Location = new[] { lat, 11.0 };
				string me = App.NewName();
				app.Register(me);
				app.Do("tap overview_new_game", "tap new_game_nearby");
				string screen = app.Do("seek seekBar1 15", "tap button1");
				Assert.Contains("\"20 Meilen\"", screen);
				Assert.Contains(near, screen);
				Assert.DoesNotContain(far, screen);
				screen = app.Do("seek seekBar1 95", "tap button1");
				Assert.Contains(near, screen);
				Assert.Contains(far, screen);

				var rows = app.device.Run(() => (UserAdapter)((NearbyPlayersFragment)MainActivity.activity.getCurrentFragment()).View.FindViewById<Android.Widget.ListView>(Resource.Id.listView1).Adapter);
				int mine = -1, nearRow = -1;
				for (int i = 0; i < rows.Count; i++)
				{
					string name = rows.GetItem(i).name;
					if (name == me) mine = i;
					if (name == near) nearRow = i;
				}
				Assert.Contains("Du kannst nicht gegen dich selbst spielen.", app.Do("item listView1 " + mine));
				Assert.Contains("Deine Herausforderung wurde verschickt.", app.Do("dialog OK", "item listView1 " + nearRow));
			}
			using (var again = new App(f, null, dir))
			{
				again.Do("tap login_button", "tap overview_new_game");
				Assert.Contains("\"100 Meilen\"", again.Do("tap new_game_nearby"));
			}
		}
	}
}
