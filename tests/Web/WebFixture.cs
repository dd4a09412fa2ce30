// Starts the game server stand-in once for the web tests, points the clients at it; helpers for accounts and error codes.
using System;
using System.IO;
using System.Linq;
using System.Json;
using System.Threading.Tasks;
using GameServer;
using SharedCodeBase.Auth;
using SharedCodeBase.Model;
using SharedCodeBase.Web;
using Xunit;

namespace GamesMedia.Tests.Web
{
	public class WebFixture : IDisposable
	{
		readonly StandIn server;
		readonly string home = Path.Combine(Path.GetTempPath(), "gamesmedia-tests-" + Guid.NewGuid().ToString("N")); // kept: the stored values keep their path

		public WebFixture()
		{
			// Authentication and Settings keep their files in the personal folder: a fresh one for the tests.
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("HOME", home);
			server = StandIn.StartAsync().GetAwaiter().GetResult();
			BaseClient.Instance.ServerURL = server.ServerURL;
			BaseClient.Instance.AuthServer = server.AuthServer;
		}

		public void Dispose()
		{
			server.Dispose();
		}
	}

	[CollectionDefinition("web")]
	public class WebCollection : ICollectionFixture<WebFixture> { }

	/// <summary>A registered player and his session token.</summary>
	public class Account
	{
		public User user;
		public string token;

		public static string NewName(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

		public static async Task<Account> Register(string prefix = "p")
		{
			var name = NewName(prefix);
			var user = await AuthenticationClient.register(name + "@example.org", name, "pw", "80331");
			return new Account { user = user, token = Authentication.Instance.authToken };
		}

		/// <summary>Makes this player's session the current one.</summary>
		public Account As()
		{
			Authentication.Instance.authToken = token;
			return this;
		}

		public static async Task<ErrorCode> Code(Func<Task> call) => (await Assert.ThrowsAsync<ClientException>(call)).errorCode;

		/// <summary>A submit body answering every question of the round right or wrong.</summary>
		public static JsonObject Turn(RoundInfo round, bool right) => new JsonObject {
			{ "game_id", round.gameId },
			{ "answers", new JsonArray(round.questions.Select(q => (JsonValue)new JsonObject {
				{ "text", right ? q.correctAnswerText : q.answers.First(a => !a.correct).text } }).ToArray()) }
		};
	}
}
