// [overview]: the games list and its refresh, pushes and their notifications, the game_over popup, GCM registration.
using Android.Preferences;
using AndroidInterface;
using DroidSource;
using SharedCodeBase.Web;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class OverviewTests
	{
		readonly ServerFixture f;
		public OverviewTests(ServerFixture f) { this.f = f; }

		[Fact]
		public void Overview_lists_a_challenge_after_refresh_and_opens_it()
		{
			using var app = new App(f);
			string name = App.NewName();
			app.Register(name);
			string me = GameData.user.userId;
			string other = App.AsOther(async u => { await ChallengeClient.challenge(me, ""); return u.name; });

			string screen = app.Do("tap Actionbar_rightButton");
			Assert.Contains(other + " - ", screen);
			Assert.Contains("\"Spiele\" [side_menu_item_counter] \"1\"", app.Do("tap Actionbar_backButton"));
			app.Do("tap Actionbar_backButton", "item list 0");
			Assert.IsType<GameOverviewFragment>(app.Screen);
			app.Do("tap Actionbar_rightButton");
			Assert.IsType<ChatFragment>(app.Screen);
			Assert.Equal(other, ChatFragment.user.name);
		}

		[Fact]
		public void Pushes_post_notifications_and_game_over_shows_its_popup_once()
		{
			using var app = new App(f);
			app.Register(App.NewName());
			string screen = app.Do("push type=game_over opponent_name=Max did_win=true");
			Assert.Contains("-- dialog: Spiel beendet: Gewonnen gegen Max", screen);
			Assert.Contains("++ notification 0: Spiel beendet: Du hast gegen Max gewonnen!", screen);
			Assert.DoesNotContain("Gewonnen gegen Max", app.Do("dialog OK", "tap Actionbar_rightButton"));

			app.Do("push type=group_invitation sender_name=Eva group_name=Bayern");
			Assert.Equal("Gruppeneinladung: Eva lädt dich in die Gruppe Bayern ein.", app.device.Notifications[1].ToString());
			app.Do("push text=ohne");
			Assert.Equal(2, app.device.Notifications.Count);
		}

		[Fact]
		public void Login_registers_the_push_token_once()
		{
			using var app = new App(f);
			app.Do("tap login_guest");
			var prefs = PreferenceManager.GetDefaultSharedPreferences(app.device.CurrentActivity);
			Assert.True(prefs.GetBoolean(GcmPrefs.SENT_TOKEN_TO_SERVER, false));
			Assert.StartsWith("gcm-", prefs.GetString(GcmPrefs.GCM_TOKEN, null));
		}
	}
}
