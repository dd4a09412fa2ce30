// [menu]: statistics from a finished game, the app invitation from the invite screen and the nearby list, help and imprint pages.
using AndroidInterface;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Account;

namespace GamesMedia.Tests.App;

public class MenuTests : AppTest
{
	[Fact]
	public void Statistics_show_the_rows_the_server_computes_from_a_finished_game()
	{
		Register();
		// Keeps the registered user and its token, so that inside the other account's call As can
		// act as that user for the second turn and the give-up.
		var me = new Account(GameData.user, Authentication.Instance.authToken);
		string other = Other(async a =>
		{
			var game = await ChallengeClient.challenge(me.user.userId, null);
			await GameClient.submitPickedTurn(Turn(await GameClient.playGame(game.gameId), true));
			me.As();
			await GameClient.submitUnpickedTurn(Turn(await GameClient.playGame(game.gameId), true));
			await GameClient.giveUpGame(game.gameId);
			return a.user.name;
		});
		// The registered user gave up, so statistics list one game lost, with 3 of 3 answers right
		// and a best score of 3.
		Assert.Contains("\"Spiele: 1, gewonnen: 0, verloren: 1, unentschieden: 0, richtige Antworten: 3 von 3, beste Punktzahl: 3\"", Menu(1005, "item statistics_list 0"));
		// Row 5 of the statistics list leads to the opponents list, where the other player has one
		// game.
		Assert.Contains("statistics_list: 0 \"" + other + " (Spiele: 1)\"", Do("back", "item statistics_list 5"));
		Do("back", "back");
		Assert.IsType<OverviewFragment>(Screen);
	}

	[Fact]
	public void The_invitation_opens_from_the_invite_screen_and_the_nearby_share_row()
	{
		const string invitation = "~~ opens outside the app: Facebook app invite { YOUR_APP_LINK_URL }";
		// A location is set before registering so that the nearby list has a position to search
		// from.
		device.Location = new[] { 89.5, 11.0 };
		string me = Register();
		Assert.Contains(invitation, Menu(1003, "tap invite_friends_send"));
		// The nearby list holds only the registered user at row 0, followed by the invite row.
		Assert.Contains("listView1: 0 \"" + me + "\" | 1 \"Freunde einladen\"", Do("back", "tap overview_new_game", "tap new_game_nearby"));
		Assert.Contains(invitation, Do("item listView1 1"));
	}

	[Fact]
	public void Help_and_impressum_show_their_pages_and_go_back_to_the_overview()
	{
		Do("tap login_guest");
		foreach (var (entry, title, page) in new[] { (1009, "Hilfe", "So wird gespielt"), (1008, "Impressum", "Anbieter des Quiz") })
		{
			string screen = Menu(entry);
			Assert.StartsWith("== " + title + " ==", screen);
			Assert.Contains("[agb_web_view] " + page, screen);
			Do("back");
			Assert.IsType<OverviewFragment>(Screen);
		}
	}
}
