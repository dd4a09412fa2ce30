// Stand-in of the game server, in memory: its records (players, groups, games, chats, images, questions) and their JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCodeBase.Auth;

namespace GameServer
{
	public partial class StandIn
	{
		class Player
		{
			public string id, name, email, plz, password, facebookId, avatarUrl, gcmToken, pushVersion, iosToken, imei;
			public AuthenticationSite site;
			public bool guest;
			public double? latitude, longitude;
			public DateTime created = DateTime.UtcNow;
			public HashSet<Player> favorites = new HashSet<Player> (), blocked = new HashSet<Player> ();
		}

		class Team
		{
			public string id, name;
			public bool isPrivate;
			public Player admin;
			public List<Player> members = new List<Player> ();
		}

		class Invite
		{
			public string id;
			public Team group;
			public Player sender, invitee;
		}

		/// <summary>A game: players[1] is null while a random game waits for its opponent.</summary>
		class Match
		{
			public string id;
			public Player[] players;
			public Team group;
			public List<Round> rounds = new List<Round> ();
			public int turn;
			public bool over;
			public Player forfeited;
			public DateTime updated = DateTime.UtcNow;
		}

		class Round
		{
			public List<Q> questions;
			public List<Ans>[] answers = new List<Ans>[2];
		}

		record Q (string id, string category, string text, string correct, string[] answers);
		record Ans (string text, bool correct);
		record Msg (string id, Player user, string text, DateTime time, string image);

		const int RoundsPerGame = 4, QuestionsPerRound = 3, PracticeQuestions = 12;

		readonly Random random = new Random ();
		readonly List<Player> players = new List<Player> ();
		readonly Dictionary<string, Player> sessions = new Dictionary<string, Player> (), partnerTokens = new Dictionary<string, Player> ();
		readonly List<Team> groups = new List<Team> { new Team { id = "g1", name = "Bayern" } };
		readonly List<Invite> invites = new List<Invite> ();
		readonly List<Match> matches = new List<Match> ();
		readonly Dictionary<string, List<Msg>> chats = new Dictionary<string, List<Msg>> ();
		readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]> ();
		readonly List<Q> proposed = new List<Q> ();
		int lastId = 1;

		static readonly string[][] categories = { new [] { "1", "Geographie" }, new [] { "2", "Geschichte" }, new [] { "3", "Sport" }, new [] { "4", "Kultur" } };

		/// <summary>The built-in questions: category, text, then the correct answer first.</summary>
		static readonly Q[] bank = new [] {
			new [] { "1", "Was ist die Hauptstadt Bayerns?", "München", "Nürnberg", "Augsburg", "Regensburg" },
			new [] { "1", "Welcher ist der höchste Berg Deutschlands?", "Zugspitze", "Watzmann", "Großer Arber", "Hochvogel" },
			new [] { "1", "An welchem Fluss liegt Regensburg?", "Donau", "Main", "Isar", "Inn" },
			new [] { "1", "Welches ist der größte See in Bayern?", "Chiemsee", "Starnberger See", "Ammersee" },
			new [] { "2", "Wer ließ Schloss Neuschwanstein bauen?", "Ludwig II.", "Ludwig I.", "Maximilian II.", "Otto I." },
			new [] { "2", "In welchem Jahr wurde Bayern ein Königreich?", "1806", "1871", "1648", "1918" },
			new [] { "2", "Welches Fest wurde 1810 zur Hochzeit des Kronprinzen Ludwig zum ersten Mal gefeiert?", "Oktoberfest", "Gäubodenfest", "Starkbierfest" },
			new [] { "2", "Wo tagte von 1663 bis 1806 der Immerwährende Reichstag?", "Regensburg", "Nürnberg", "Augsburg", "Würzburg" },
			new [] { "3", "Wie heißt das Stadion des FC Bayern München?", "Allianz Arena", "Olympiastadion", "Grünwalder Stadion" },
			new [] { "3", "In welchem Jahr fanden in München Olympische Sommerspiele statt?", "1972", "1968", "1976", "1936" },
			new [] { "3", "Wo findet das Neujahrsspringen der Vierschanzentournee statt?", "Garmisch-Partenkirchen", "Oberstdorf", "Berchtesgaden" },
			new [] { "3", "Wie viele Spieler einer Fußballmannschaft stehen auf dem Feld?", "11", "10", "12", "9" },
			new [] { "4", "Wie heißt der Brotzeit-Klassiker aus Camembert, Butter und Zwiebeln?", "Obazda", "Leberkäs", "Radi" },
			new [] { "4", "Aus welcher Stadt kommen die Lebkuchen mit geschützter Herkunftsangabe?", "Nürnberg", "Aachen", "Bamberg" },
			new [] { "4", "Wessen Opern werden bei den Bayreuther Festspielen gespielt?", "Richard Wagner", "Richard Strauss", "Carl Orff", "Mozart" },
			new [] { "4", "Welche Farben hat die bayerische Flagge?", "Weiß und Blau", "Schwarz und Gelb", "Rot und Weiß" },
		}.Select ((q, i) => new Q ("q" + (i + 1), q [0], q [1], q [2], q.Skip (2).ToArray ())).ToArray ();

		string nextId (string prefix)
		{
			return prefix + (++lastId);
		}

		Team bayern { get { return groups [0]; } }

		/// <summary>Questions with their answers shuffled, none of them in the excluded list.</summary>
		List<Q> pick (int count, IEnumerable<Q> exclude)
		{
			var used = new HashSet<string> (exclude.Select (q => q.id));
			return bank.Where (q => !used.Contains (q.id)).OrderBy (q => random.Next ()).Take (count)
				.Select (q => q with { answers = q.answers.OrderBy (a => random.Next ()).ToArray () }).ToList ();
		}

		int score (Match m, int i)
		{
			return m.rounds.Sum (r => r.answers [i] == null ? 0 : r.answers [i].Count (a => a.correct));
		}

		int bestScore (Player p)
		{
			return matches.Where (m => m.players.Contains (p)).Select (m => score (m, Array.IndexOf (m.players, p))).DefaultIfEmpty (0).Max ();
		}

		/// <summary>1 for a win of players[i], -1 for a loss, 0 for a draw (finished games only).</summary>
		int outcome (Match m, int i)
		{
			if (m.forfeited != null)
				return m.forfeited == m.players [i] ? -1 : 1;
			return Math.Sign (score (m, i) - score (m, 1 - i));
		}

		Dictionary<string, object> user (Player p, Player viewer)
		{
			var info = new Dictionary<string, object> {
				{ "user_id", p.id }, { "name", p.name }, { "premium", false }, { "guest", p.guest },
				{ "blocked", viewer.blocked.Contains (p) }, { "best_score", bestScore (p) },
				{ "group_count", groups.Count (g => g.members.Contains (p)) },
				{ "facebook_id", p.facebookId }, { "avatar_url", p.avatarUrl }
			};
			if (p == viewer) {
				info ["email"] = p.email;
				info ["plz"] = p.plz;
				info ["auth_site"] = (int)p.site;
			}
			return info;
		}

		object users (IEnumerable<Player> list, Player viewer)
		{
			return new { users = list.Select (p => user (p, viewer)).ToList () };
		}

		object group (Team g, Player viewer)
		{
			return new {
				group_id = g.id, name = g.name, @private = g.isPrivate,
				admin = g.admin == null ? null : user (g.admin, viewer),
				users = g.members.Select (p => user (p, viewer)).ToList ()
			};
		}

		object question (Q q)
		{
			return new {
				question_id = q.id, text = q.text, correct_answer_text = q.correct,
				answers = q.answers.Select (a => new Ans (a, a == q.correct)).ToList ()
			};
		}

		object game (Match m, Player viewer)
		{
			int i = Array.IndexOf (m.players, viewer);
			var other = m.players [1 - i];
			return new {
				game_id = m.id,
				state = m.over ? "finished" : m.turn == i ? "your_turn" : "their_turn",
				opponent = other == null ? null : user (other, viewer),
				group = group (m.group, viewer),
				rounds = m.rounds.Select (r => new {
					questions = r.questions.Select (question).ToList (),
					my_answers = r.answers [i] ?? new List<Ans> (),
					opp_answers = r.answers [1 - i] ?? new List<Ans> ()
				}).ToList (),
				my_score = score (m, i), opp_score = score (m, 1 - i)
			};
		}

		object message (Msg m, Player viewer)
		{
			return new {
				message_id = m.id, user = user (m.user, viewer), text = m.text, time = m.time.ToString ("o"),
				location = m.user.plz ?? "", image_url = m.image
			};
		}
	}
}
