// Stand-in of the game server and the partner (Antenne) sign-in service, in memory: hosting, request dispatch, records and their JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;
using static SharedCodeBase.Web.ErrorCode;

namespace GameServer;

// Form-encoded (or JSON) POSTs to "ws/..." and "antenne/..." answered with JSON, errors as HTTP 400 {"error": {"code", "message"}}; GET "images/ID.png" serves images.
public partial class StandIn : IDisposable
{
	readonly WebApplication app;
	readonly Dictionary<string, Func<Call, object>> routes = new ();
	// The ws/... calls that need no auth_token; every other one answers AUTH_INVALID_TOKEN without a valid one.
	static readonly HashSet<string> open = new () { "ws/register", "ws/login_antenne", "ws/guest_login", "ws/login_facebook", "ws/password_reset", "ws/game/practice" };

	public string ServerURL { get; private set; }
	public string AuthServer { get; private set; }

	StandIn (WebApplication app)
	{
		this.app = app;
		accounts ();
		groupRoutes ();
		gameRoutes ();
		userRoutes ();
	}

	public static async Task<StandIn> StartAsync (int port = 0)
	{
		var builder = WebApplication.CreateSlimBuilder ();
		builder.Logging.ClearProviders ();
		builder.WebHost.ConfigureKestrel (k => k.Listen (IPAddress.Loopback, port));
		var server = new StandIn (builder.Build ());
		server.app.Run (server.handle);
		await server.app.StartAsync ();
		server.ServerURL = server.app.Urls.First () + "/";
		server.AuthServer = server.ServerURL + "antenne/";
		return server;
	}

	public Task WaitForShutdownAsync () => app.WaitForShutdownAsync ();
	public void Dispose () => app.DisposeAsync ().AsTask ().GetAwaiter ().GetResult ();
	void on (string path, Func<Call, object> handler) => routes [path] = handler;
	// A call that only changes the server's state answers {}.
	void on (string path, Action<Call> handler) => routes [path] = c => { handler (c); return new { }; };

	async Task handle (HttpContext ctx)
	{
		var req = ctx.Request;
		var path = req.Path.Value.TrimStart ('/');
		byte[] image = null;
		if (HttpMethods.IsGet (req.Method))
			lock (routes)
				images.TryGetValue (path, out image);
		if (image != null) {
			ctx.Response.ContentType = "image/png";
			await ctx.Response.Body.WriteAsync (image);
			return;
		}
		var call = new Call ();
		var auth = (string)req.Headers.Authorization;
		if (auth != null && auth.StartsWith ("Bearer "))
			call.bearer = auth [7..];
		if (req.HasFormContentType) {
			foreach (var f in await req.ReadFormAsync ())
				call.args [f.Key] = f.Value;
		} else if (req.HasJsonContentType ()) {
			call.body = (await JsonDocument.ParseAsync (req.Body)).RootElement;
			foreach (var p in call.body.EnumerateObject ())
				if (p.Value.ValueKind == JsonValueKind.String)
					call.args [p.Name] = p.Value.GetString ();
		}
		object reply;
		try {
			if (!routes.TryGetValue (path, out var route))
				throw new Fail (0, "unknown path " + path);
			lock (routes) {
				call.me = sessions.GetValueOrDefault (call ["auth_token"]);
				if (path.StartsWith ("ws/") && !open.Contains (path))
					_ = call.Me;
				reply = route (call);
			}
		} catch (Fail f) {
			ctx.Response.StatusCode = f.code == 0 ? 404 : 400;
			reply = new { error = new { code = (int)f.code, message = f.Message } };
		}
		ctx.Response.ContentType = "application/json";
		await ctx.Response.WriteAsync (JsonSerializer.Serialize (reply));
	}

	class Fail (ErrorCode code, string message = null) : Exception (message ?? code.ToString ()) { public readonly ErrorCode code = code; }
	static void failIf (bool condition, ErrorCode code) { if (condition) throw new Fail (code); }

	class Call
	{
		public Dictionary<string, string> args = new ();
		public JsonElement body;
		public string bearer;
		public Player me;

		public string this [string key] => args.TryGetValue (key, out var v) && v != null ? v : "";
		public int number (string key, int fallback) => int.TryParse (this [key], out var n) ? n : fallback;
		// The player whose auth_token came with the call.
		public Player Me => me ?? throw new Fail (AUTH_INVALID_TOKEN);
	}

	class Player
	{
		public string id, name, email, plz, password, facebookId, avatarUrl;
		public AuthenticationSite site;
		public bool guest;
		public double? latitude, longitude;
		public DateTime created = DateTime.UtcNow;
		public HashSet<Player> favorites = new (), blocked = new ();
		// Per group id: how many of its chat messages there were at the player's last list.
		public Dictionary<string, int> listed = new ();
	}

	class Team { public string id, name; public bool isPrivate; public Player admin; public List<Player> members = new (); }

	// A game: players[1] is null while a random game waits for its opponent.
	class Match
	{
		public string id;
		public Player[] players;
		public Player forfeited;
		public Team group;
		public List<Round> rounds = new ();
		public int turn;
		public bool over;
		public DateTime updated = DateTime.UtcNow;
	}

	class Round { public List<Q> questions; public List<Ans>[] answers = new List<Ans>[2]; }
	record Invite (string id, Team group, Player sender, Player invitee);
	record Q (string id, string category, string text, string correct, string[] answers);
	record Ans (string text, bool correct);
	record Msg (string id, Player user, string text, DateTime time, string image);

	const int RoundsPerGame = 4, QuestionsPerRound = 3, PracticeQuestions = 12, ListSize = 20;

	readonly Random random = new ();
	readonly List<Player> players = new ();
	readonly Dictionary<string, Player> sessions = new (), partnerTokens = new (), guests = new ();
	readonly List<Team> groups = new () { new Team { id = "g1", name = "Bayern" } };
	readonly List<Invite> invites = new ();
	readonly List<Match> matches = new ();
	readonly Dictionary<string, List<Msg>> chats = new ();
	readonly Dictionary<string, byte[]> images = new ();
	readonly List<Q> proposed = new ();
	int lastId = 1;

	static readonly Dictionary<string, string> categories = new () { ["1"] = "Geographie", ["2"] = "Geschichte", ["3"] = "Sport", ["4"] = "Kultur" };
	// The built-in questions: category|text|the correct answer|the wrong ones.
	static readonly Q[] bank = new [] {
		"1|Was ist die Hauptstadt Bayerns?|München|Nürnberg|Augsburg|Regensburg",
		"1|Welcher ist der höchste Berg Deutschlands?|Zugspitze|Watzmann|Großer Arber|Hochvogel",
		"1|An welchem Fluss liegt Regensburg?|Donau|Main|Isar|Inn",
		"1|Welches ist der größte See in Bayern?|Chiemsee|Starnberger See|Ammersee",
		"2|Wer ließ Schloss Neuschwanstein bauen?|Ludwig II.|Ludwig I.|Maximilian II.|Otto I.",
		"2|In welchem Jahr wurde Bayern ein Königreich?|1806|1871|1648|1918",
		"2|Welches Fest wurde 1810 zur Hochzeit des Kronprinzen Ludwig zum ersten Mal gefeiert?|Oktoberfest|Gäubodenfest|Starkbierfest",
		"2|Wo tagte von 1663 bis 1806 der Immerwährende Reichstag?|Regensburg|Nürnberg|Augsburg|Würzburg",
		"3|Wie heißt das Stadion des FC Bayern München?|Allianz Arena|Olympiastadion|Grünwalder Stadion",
		"3|In welchem Jahr fanden in München Olympische Sommerspiele statt?|1972|1968|1976|1936",
		"3|Wo findet das Neujahrsspringen der Vierschanzentournee statt?|Garmisch-Partenkirchen|Oberstdorf|Berchtesgaden",
		"3|Wie viele Spieler einer Fußballmannschaft stehen auf dem Feld?|11|10|12|9",
		"4|Wie heißt der Brotzeit-Klassiker aus Camembert, Butter und Zwiebeln?|Obazda|Leberkäs|Radi",
		"4|Aus welcher Stadt kommen die Lebkuchen mit geschützter Herkunftsangabe?|Nürnberg|Aachen|Bamberg",
		"4|Wessen Opern werden bei den Bayreuther Festspielen gespielt?|Richard Wagner|Richard Strauss|Carl Orff|Mozart",
		"4|Welche Farben hat die bayerische Flagge?|Weiß und Blau|Schwarz und Gelb|Rot und Weiß",
	}.Select (line => line.Split ('|')).Select ((q, i) => new Q ("q" + (i + 1), q [0], q [1], q [2], q [2..])).ToArray ();

	string nextId (string prefix) => prefix + (++lastId);
	Team bayern => groups [0];
	static int seat (Match m, Player p) => Array.IndexOf (m.players, p);
	static Player opponent (Match m, Player p) => m.players.First (o => o != p);

	// Questions with their answers shuffled, none of them an excluded one.
	List<Q> pick (int count, IEnumerable<Q> exclude)
	{
		var used = exclude.Select (q => q.id).ToHashSet ();
		return bank.Where (q => !used.Contains (q.id)).OrderBy (q => random.Next ()).Take (count)
			.Select (q => q with { answers = q.answers.OrderBy (a => random.Next ()).ToArray () }).ToList ();
	}

	int score (Match m, int i) => m.rounds.Sum (r => r.answers [i]?.Count (a => a.correct) ?? 0);
	IEnumerable<Match> played (Player p) => matches.Where (m => m.players.Contains (p));
	int bestScore (Player p) => played (p).Select (m => score (m, seat (m, p))).DefaultIfEmpty (0).Max ();
	// 1 for a win of p, -1 for a loss, 0 for a draw (finished games only).
	int outcome (Match m, Player p) => m.forfeited != null ? (m.forfeited == p ? -1 : 1) : Math.Sign (score (m, seat (m, p)) - score (m, 1 - seat (m, p)));

	Dictionary<string, object> user (Player p, Player viewer)
	{
		if (p == null)
			return null;
		var info = new Dictionary<string, object> {
			["user_id"] = p.id, ["name"] = p.name, ["premium"] = false, ["guest"] = p.guest, ["blocked"] = viewer.blocked.Contains (p), ["best_score"] = bestScore (p),
			["group_count"] = groups.Count (g => g.members.Contains (p)), ["facebook_id"] = p.facebookId, ["avatar_url"] = p.avatarUrl
		};
		if (p == viewer) {
			info ["email"] = p.email;
			info ["plz"] = p.plz;
			info ["auth_site"] = (int)p.site;
		}
		return info;
	}

	List<Dictionary<string, object>> userList (IEnumerable<Player> list, Player viewer) => list.Select (p => user (p, viewer)).ToList ();
	object users (IEnumerable<Player> list, Player viewer) => new { users = userList (list, viewer) };
	object group (Team g, Player viewer) => new { group_id = g.id, name = g.name, @private = g.isPrivate, admin = user (g.admin, viewer), users = userList (g.members, viewer) };

	object question (Q q) => new {
		question_id = q.id, text = q.text, correct_answer_text = q.correct, answers = q.answers.Select (a => new Ans (a, a == q.correct)).ToList ()
	};

	object game (Match m, Player viewer)
	{
		int i = seat (m, viewer);
		return new {
			game_id = m.id,
			state = m.over ? "finished" : m.turn == i ? "your_turn" : "their_turn",
			opponent = user (m.players [1 - i], viewer),
			group = group (m.group, viewer),
			rounds = m.rounds.Select (r => new {
				questions = r.questions.Select (question).ToList (), my_answers = r.answers [i] ?? new (), opp_answers = r.answers [1 - i] ?? new ()
			}).ToList (),
			my_score = score (m, i), opp_score = score (m, 1 - i)
		};
	}

	object message (Msg m, Player viewer) => new {
		message_id = m.id, user = user (m.user, viewer), text = m.text, time = m.time.ToString ("o"), location = m.user.plz ?? "", image_url = m.image
	};
}
