// [web]: the clients against the server stand-in: session, games, statistics, player lists, the error paths.
// (Logins, password reset, practice, group membership and invitations: through the app's tests.)
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Account;

namespace GamesMedia.Tests.Web;

[Collection("server")]
public class ClientTests
{
	[Fact]
	public async Task AuthAndLogout()
	{
		var a = await Register();
		Assert.Equal(a.user.name, (await AuthenticationClient.auth()).name);
		// Logout drops the session to guest. Restoring the old token with As then shows the server
		// no longer accepts it.
		await AuthenticationClient.logout(null, "");
		Assert.Equal(AuthenticationSite.Guest, Authentication.Instance.authSite);
		a.As();
		await Fails(ErrorCode.AUTH_INVALID_TOKEN, () => AuthenticationClient.auth());
	}

	[Fact]
	public async Task ChallengeListShowSubmitGiveUpAndStatistics()
	{
		var b = await Register();
		var a = await Register();
		// a registered last, so a is the session: a challenges b and plays first. Challenging a's
		// own id is refused.
		var game = await ChallengeClient.challenge(b.user.userId, null);
		Assert.Equal("your_turn", game.state);
		await Fails(ErrorCode.CHALLENGE_NO_USER, () => ChallengeClient.challenge(a.user.userId, null));
		var mine = await GameClient.submitPickedTurn(Turn(await GameClient.playGame(game.gameId), true));
		// Three right answers score 3 and pass the turn to b.
		Assert.Equal(("their_turn", 3), (mine.state, mine.myScore));

		b.As();
		Assert.Equal("your_turn", (await GameClient.getGames()).Single(g => g.gameId == game.gameId).state);
		var shown = await GameClient.getGameForGameID(game.gameId);
		Assert.Equal((a.user.userId, 3), (shown.opponent.userId, shown.oppScore));
		// b answers wrong and gets the next round, whose three questions must all differ from the
		// first round's.
		var next = await GameClient.submitUnpickedTurn(Turn(await GameClient.playGame(game.gameId), false));
		Assert.Equal(3, next.questions.Count);
		Assert.Empty(next.questions.Select(q => q.questionId).Intersect(shown.rounds[0].questions.Select(q => q.questionId)));
		await GameClient.giveUpGame(game.gameId);

		a.As();
		Assert.Contains(await GameClient.getResults(), g => g.gameId == game.gameId);
		var result = await GameClient.getResultForGameID(game.gameId);
		Assert.Equal(("finished", 2), (result.state, result.rounds.Count));
		Assert.All(result.rounds[0].oppAnswers, x => Assert.False(x.correct));
		await Fails(ErrorCode.GAME_ALREADY_OVER, () => GameClient.playGame(game.gameId));

		var stats = await StatisticClient.getUserStats();
		// a has one game and one win, the win coming from b's give-up, and the three answered
		// questions are a's.
		Assert.Equal((1, 1), ((int)stats["games"], (int)stats["won"]));
		Assert.Equal(3, (await StatisticClient.getCategoryStats()).Sum(c => (int)c["answered"]));
		Assert.Contains(await StatisticClient.getBestUser(), u => u.best_score >= 3);
		Assert.Contains(await StatisticClient.getBestGroup(), g => g.name == "Bayern");
		Assert.Equal(1, (int)(await StatisticClient.getResultsByGroup()).Single(g => (string)g["name"] == "Bayern")["won"]);
		Assert.Equal(b.user.userId, (string)(await StatisticClient.getMostPlayed())[0]["user"]["user_id"]);
	}

	[Fact]
	public async Task ListsFavouritesAndBlockList()
	{
		var fb = NewName();
		var f = await AuthenticationClient.loginFacebook(fb, NewName());
		Assert.Equal(f.userId, (await AuthenticationClient.loginFacebook(fb)).userId);
		var b = await Register();
		await Register();
		// Dropping the first two characters still finds only b. A new group without members finds
		// nobody.
		Assert.Equal(b.user.userId, (await UserClient.findUsers(b.user.name[2..])).Single().userId);
		Assert.Empty(await UserClient.findUsersInGroup(b.user.name, (await GroupClient.createGroup(NewName(), false)).groupId));

		await ChallengeClient.challenge(f.userId, null);
		Assert.Equal(f.userId, (await UserClient.lastOpponents())[0].userId);

		await UserClient.favoriteUser(b.user.userId);
		Assert.Equal(b.user.userId, (await UserClient.favorites()).Single().userId);
		await UserClient.unfavoriteUser(b.user.userId);
		Assert.Empty(await UserClient.favorites());

		await UserClient.blockUser(b.user.userId);
		Assert.True((await UserClient.blockList()).Single(u => u.userId == b.user.userId).blocked);
		await UserClient.unblockUser(b.user.userId);
		Assert.Empty(await UserClient.blockList());
	}

	[Fact]
	public Task MissingUsersArrayThrowsNullReference() =>
		OnFakeServer("{\"users\":null}", () => Assert.ThrowsAsync<NullReferenceException>(() => UserClient.findUsers("x")));

	[Fact]
	public async Task SilentServerGivesTimeout()
	{
		// A one-second timeout keeps this test short. The finally block restores 30 seconds for
		// the other tests.
		BaseClient.Instance.Timeout = TimeSpan.FromSeconds(1);
		try { await OnFakeServer(null, () => Fails(ErrorCode.TIMEOUT, () => GameClient.getGames())); }
		finally { BaseClient.Instance.Timeout = TimeSpan.FromSeconds(30); }
	}

	// Runs the check against a local socket that answers one request with the reply, or never when it is null.
	static async Task OnFakeServer(string reply, Func<Task> check)
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var server = BaseClient.Instance.ServerURL;
		// Port 0 lets the system choose a free port, which is read back from LocalEndpoint to
		// build the client URL.
		BaseClient.Instance.ServerURL = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
		// With a null reply nothing reads the request, so the client waits until it times out.
		if (reply != null)
			_ = Task.Run(async () =>
			{
				using var client = await listener.AcceptTcpClientAsync();
				var stream = client.GetStream();
				var buffer = new byte[4096];
				// Reads until the blank line that ends the headers; any body is ignored.
				// Content-Length uses the character count, which equals the byte count for ASCII
				// replies.
				for (string request = ""; !request.Contains("\r\n\r\n");)
					request += Encoding.ASCII.GetString(buffer, 0, await stream.ReadAsync(buffer));
				await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {reply.Length}\r\n\r\n{reply}"));
			});
		try { await check(); }
		finally { BaseClient.Instance.ServerURL = server; listener.Stop(); }
	}
}
