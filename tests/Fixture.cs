// One game server stand-in for all tests, the clients and the app pointed at it; helpers for players and error codes.
using System;
using System.IO;
using System.Json;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using GameServer;
using SharedCodeBase.Auth;
using SharedCodeBase.Model;
using SharedCodeBase.Web;
using Xunit;

// The tests share one client (BaseClient.Instance), one session and one device, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GamesMedia.Tests;

public class ServerFixture : IDisposable
{
	public static StandIn server;
	public ServerFixture()
	{
		// A fresh personal folder for Authentication's and Settings' files; kept, as the stored values keep their path.
		string home = Path.Combine(Path.GetTempPath(), "gamesmedia-tests-" + Guid.NewGuid().ToString("N")), settings = Path.Combine(home, "dalriren-settings.json");
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		server = StandIn.StartAsync().GetAwaiter().GetResult();
		BaseClient.Instance.ServerURL = server.ServerURL;
		BaseClient.Instance.AuthServer = server.AuthServer;
		File.WriteAllText(settings, JsonSerializer.Serialize(new { server.ServerURL, server.AuthServer }));
		Environment.SetEnvironmentVariable("DALRIREN_SETTINGS", settings);
	}
	public void Dispose() => server.Dispose();
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }

// A player registered through the client, with his session token.
public record Account(User user, string token)
{
	public static string NewName() => "n" + Guid.NewGuid().ToString("N")[..8];
	public static async Task<Account> Register()
	{
		var name = NewName();
		return new Account(await AuthenticationClient.register(name + "@example.org", name, "pw", "80331"), Authentication.Instance.authToken);
	}
	public Account As()
	{
		Authentication.Instance.authToken = token;
		return this;
	}
	// Runs calls as another player (a new one unless given), then gives the current session back.
	public static T Other<T>(Func<Account, Task<T>> calls, Account who = null)
	{
		var a = Authentication.Instance;
		var saved = (a.userId, a.authToken, a.email, a.plz, a.authSite);
		try { return Task.Run(async () => await calls((who ?? await Register()).As())).GetAwaiter().GetResult(); }
		finally { (a.userId, a.authToken, a.email, a.plz, a.authSite) = saved; }
	}
	public static async Task Fails(ErrorCode code, Func<Task> call) => Assert.Equal(code, (await Assert.ThrowsAsync<ClientException>(call)).errorCode);
	// A submit body answering every question of the round right or wrong.
	public static JsonObject Turn(RoundInfo round, bool right) => new JsonObject {
		{ "game_id", round.gameId },
		{ "answers", new JsonArray(round.questions.Select(q => (JsonValue)new JsonObject {
			{ "text", right ? q.correctAnswerText : q.answers.First(a => !a.correct).text } }).ToArray()) }
	};
}
