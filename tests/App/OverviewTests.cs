// [overview]: the games list and its refresh, pushes and their notifications, the game_over popup, GCM registration.
using System.IO;
using Android.Preferences;
using AndroidInterface;
using DroidSource;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Account;

namespace GamesMedia.Tests.App;

public class OverviewTests : AppTest
{
	[Fact]
	public void Overview_lists_a_challenge_after_refresh_and_opens_it()
	{
		Register();
		// The other account challenges the registered user and returns its name.
		string me = GameData.user.userId, other = Other(async a => { await ChallengeClient.challenge(me, ""); return a.user.name; });
		Do("tap Actionbar_backButton"); // the side menu, open while the list refreshes
		string screen = Do("tap Actionbar_rightButton");
		Assert.Contains(other + " - ", screen);
		// The refreshed list shows the game, and the side menu's game counter reads 1.
		Assert.Contains("\"Spiele\" [side_menu_item_counter] \"1\"", screen);
		// From the game's overview, the right action bar button opens the chat with the opponent.
		Do("tap Actionbar_backButton", "item list 0", "tap Actionbar_rightButton");
		Assert.IsType<ChatFragment>(Screen);
		Assert.Equal(other, ChatFragment.user.name);
	}

	[Fact]
	public void Pushes_post_notifications_and_game_over_shows_its_popup_once()
	{
		Register();
		string screen = Do("push type=game_over opponent_name=Max did_win=true");
		Assert.Contains("-- dialog: Spiel beendet: Gewonnen gegen Max", screen);
		Assert.Contains("++ notification 0: Spiel beendet: Du hast gegen Max gewonnen!", screen);
		// After OK and a refresh the game_over popup does not come back.
		Assert.DoesNotContain("Gewonnen gegen Max", Do("dialog OK", "tap Actionbar_rightButton"));

		Do("push type=group_invitation sender_name=Eva group_name=Bayern");
		// The invitation is the second notification, after the game_over one.
		Assert.Equal("Gruppeneinladung: Eva lädt dich in die Gruppe Bayern ein.", device.Notifications[1].ToString());
		Do("push text=ohne");
		// A push with no type posts no notification, so the count stays at 2.
		Assert.Equal(2, device.Notifications.Count);
	}

	[Fact]
	public void Login_registers_the_push_token_and_a_refreshed_one_until_the_server_takes_it()
	{
		Do("tap login_guest");
		var prefs = PreferenceManager.GetDefaultSharedPreferences(device.CurrentActivity);
		// A guest login has already sent the push token and stored it with its "gcm-" prefix.
		Assert.True(prefs.GetBoolean(GcmPrefs.SENT_TOKEN_TO_SERVER, false));
		Assert.StartsWith("gcm-", prefs.GetString(GcmPrefs.GCM_TOKEN, null));

		// a new token that the server answers with an error stays marked as not sent
		File.Delete(Path.Combine(dataDir, ".standin", "gcm-token"));
		string server = BaseClient.Instance.ServerURL;
		// Pointing the client at a path under the server that the refresh's request fails on. The
		// finally restores the URL even if the refresh throws.
		BaseClient.Instance.ServerURL = server + "down/";
		try { RefreshToken(); } finally { BaseClient.Instance.ServerURL = server; }
		Assert.False(prefs.GetBoolean(GcmPrefs.SENT_TOKEN_TO_SERVER, true));
		// A second refresh, against the working URL, marks the token as sent.
		RefreshToken();
		Assert.True(prefs.GetBoolean(GcmPrefs.SENT_TOKEN_TO_SERVER, false));
	}

	void RefreshToken() => device.Run(() => new GcmInstanceIdListenerService().OnTokenRefresh());
}
