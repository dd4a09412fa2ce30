// [nearby]: range search over sent positions, the kept range, tapping myself and a player in one common group.
using System;
using System.Linq;
using AndroidInterface;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Account;
namespace GamesMedia.Tests.App;

public class NearbyTests : AppTest
{
	[Fact]
	public void Search_finds_the_players_in_range_and_challenges_through_the_common_group()
	{
		// A latitude between -59.5 and 59.5: Next gives -60…59, and 0.5 is added.
		double lat = new Random().Next(-60, 60) + 0.5;
		string At(double l) => Other(async a => { await UserManagementClient.updatePosition(l, 11); return a.user.name; });
		// One degree of latitude is about 69 miles. near sits about 7 miles away and far about 69.
		string near = At(lat + 0.1), far = At(lat + 1);
		device.Location = new[] { lat, 11.0 };
		string me = Register();
		Do("tap overview_new_game", "tap new_game_nearby");
		// Seek 15 gives a range of 20 miles, which takes in near but not far. Seek 95 widens the
		// range enough to include far.
		string screen = Do("seek seekBar1 15", "tap button1");
		Assert.Contains("\"20 Meilen\"", screen);
		Assert.Contains(near, screen);
		Assert.DoesNotContain(far, screen);
		screen = Do("seek seekBar1 95", "tap button1");
		Assert.Contains(near, screen);
		Assert.Contains(far, screen);

		// The row indexes are read from the list's adapter, since the order of names in the list
		// is not fixed by the test.
		var rows = device.Run(() =>
		{
			var a = (UserAdapter)MainActivity.activity.getCurrentFragment().View.FindViewById<Android.Widget.ListView>(Resource.Id.listView1).Adapter;
			return Enumerable.Range(0, a.Count).Select(i => a.GetItem(i).name).ToList();
		});
		Assert.Contains("Du kannst nicht gegen dich selbst spielen.", Do("item listView1 " + rows.IndexOf(me)));
		Assert.Contains("Deine Herausforderung wurde verschickt.", Do("dialog OK", "item listView1 " + rows.IndexOf(near)));
		Launch();
		// After a relaunch the range shows 100 miles, the value left by the last search.
		Assert.Contains("\"100 Meilen\"", Do("tap login_button", "tap overview_new_game", "tap new_game_nearby"));
	}
}
