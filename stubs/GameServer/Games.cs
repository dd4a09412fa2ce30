// Stand-in of the game server, in memory: practice, matchmaking, challenges, turns, results, statistics, questions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using static SharedCodeBase.Web.ErrorCode;
namespace GameServer;

public partial class StandIn
{
	Match newMatch (Player a, Player b, Team g)
	{
		var m = new Match { id = nextId ("game"), players = new [] { a, b }, group = g };
		matches.Add (m);
		return m;
	}

	IEnumerable<Match> myGames (Player p) => played (p).OrderByDescending (m => m.updated);
	IEnumerable<Match> myResults (Player p) => myGames (p).Where (m => m.over);
	Match myGame (Call c) => matches.FirstOrDefault (o => o.id == c ["game_id"] && o.players.Contains (c.Me)) ?? throw new Fail (GAME_NOT_FOUND);
	object roundInfo (Match m, Player p) => new { game_id = m.id, questions = nextRound (m, seat (m, p)).questions.Select (question).ToList (), opponent = user (opponent (m, p), p) };
	object games (IEnumerable<Match> list, Player viewer) => list.Select (m => game (m, viewer)).ToList ();

	// The round player i plays next: the first one he has not answered, or a new one.
	Round nextRound (Match m, int i)
	{
		var r = m.rounds.FirstOrDefault (o => o.answers [i] == null);
		if (r == null && m.rounds.Count < RoundsPerGame)
			m.rounds.Add (r = new Round { questions = pick (QuestionsPerRound, m.rounds.SelectMany (o => o.questions)) });
		return r;
	}

	Match playable (Call c, Match m)
	{
		failIf (m.over, GAME_ALREADY_OVER);
		failIf (m.players [m.turn] != c.Me, GAME_NOT_YOUR_TURN);
		return m;
	}

	// Records the caller's answers ({"game_id", "answers": [{"text"}...]}) to his next round. Answering a round
	// the opponent started completes it and starts the next one for the caller; otherwise the turn passes.
	object submit (Call c)
	{
		var m = playable (c, myGame (c));
		int i = m.turn;
		var round = nextRound (m, i);
		if (c.body.ValueKind != JsonValueKind.Object || !c.body.TryGetProperty ("answers", out var list) || list.ValueKind != JsonValueKind.Array)
			throw new Fail (GAME_WRONG_NUMBER_OF_ANSWERS);
		var texts = list.EnumerateArray ().Select (a => a.ValueKind == JsonValueKind.Object && a.TryGetProperty ("text", out var t) ? t.ToString () : "").ToList ();
		failIf (texts.Count != round.questions.Count, GAME_WRONG_NUMBER_OF_ANSWERS);
		round.answers [i] = texts.Select ((t, n) => new Ans (t, t == round.questions [n].correct)).ToList ();
		m.updated = DateTime.UtcNow;
		object next = null;
		if (round.answers [1 - i] == null)
			m.turn = 1 - i;
		else if (m.rounds.Count < RoundsPerGame)
			next = roundInfo (m, c.Me);
		else
			m.over = true;
		var info = game (m, c.Me);
		return new { game_info = info, results = info, round_info = next };
	}

	void gameRoutes ()
	{
		on ("ws/game/practice", c => new { questions = pick (PracticeQuestions, new Q[0]).Select (question).ToList () });
		on ("ws/matchmaking/request", c => {
			var me = c.Me;
			var m = matches.FirstOrDefault (o => o.players [0] == me && o.players [1] == null && !o.over);
			failIf (m != null && m.turn != 0, CHALLENGE_ALREADY_WAITING_FOR_RANDOM);
			if (m == null) {
				m = matches.FirstOrDefault (o => o.players [1] == null && o.turn == 1 && !o.over);
				if (m != null)
					m.players [1] = me;
				else
					m = newMatch (me, null, bayern);
			}
			return new { round_info = roundInfo (m, me) };
		});
		on ("ws/game/challenge", c => {
			var other = findPlayer (c ["user_id"], CHALLENGE_NO_USER);
			failIf (other == c.Me, CHALLENGE_NO_USER);
			var g = c ["group_id"] == "" ? bayern : findGroup (c ["group_id"]);
			failIf (matches.Any (m => !m.over && m.players.Contains (c.Me) && m.players.Contains (other)), CHALLENGE_EXISTS);
			return new { game = game (newMatch (c.Me, other, g), c.Me) };
		});
		on ("ws/game/list/compact", c => new { games = games (myGames (c.Me), c.Me) });
		on ("ws/game/show", c => new { game = game (myGame (c), c.Me) });
		on ("ws/game/play", c => new { round_info = roundInfo (playable (c, myGame (c)), c.Me) });
		on ("ws/game/submit", submit);
		on ("ws/game/forfeit", c => {
			var m = myGame (c);
			failIf (m.over, GAME_ALREADY_OVER);
			(m.over, m.forfeited, m.updated) = (true, c.Me, DateTime.UtcNow);
		});
		on ("ws/game/results/compact", c => new { results = games (myResults (c.Me), c.Me) });
		on ("ws/game/results/show", c => {
			var m = myGame (c);
			failIf (!m.over, GAME_NOT_FINISHED);
			return new { result = game (m, c.Me) };
		});

		on ("ws/question/categories", c => new { categories = categories.Select (x => new { category_id = x.Key, name = x.Value }).ToList () });
		on ("ws/question/submit", c => {
			failIf (!categories.ContainsKey (c ["category_id"]), GAME_INVALID_CATEGORY);
			var texts = new [] { c ["question"], c ["correct"], c ["wrong1"], c ["wrong2"] };
			failIf (texts.Any (t => t.Trim () == ""), GAME_INVALID_QUESTION);
			proposed.Add (new Q (nextId ("p"), c ["category_id"], texts [0], texts [1], texts [1..]));
		});

		on ("ws/statistics/user_stats", c => {
			var done = myResults (c.Me).Select (m => outcome (m, c.Me)).ToList ();
			var answers = myAnswers (c.Me).ToList ();
			return new { user_stats = new {
				games = done.Count, won = done.Count (o => o > 0), lost = done.Count (o => o < 0), draw = done.Count (o => o == 0),
				answered = answers.Count, correct = answers.Count (a => a.Item2.correct), best_score = bestScore (c.Me)
			} };
		});
		on ("ws/statistics/category_stats", c => {
			var answers = myAnswers (c.Me).ToList ();
			return new { category_stats = categories.Select (x => new {
				category_id = x.Key, name = x.Value,
				answered = answers.Count (a => a.Item1.category == x.Key), correct = answers.Count (a => a.Item1.category == x.Key && a.Item2.correct)
			}).ToList () };
		});
		on ("ws/statistics/top_user", c => new { top_user = userList (players.OrderByDescending (bestScore).Take (10), c.Me) });
		on ("ws/statistics/top_groups", c => new { top_groups = groups.OrderByDescending (g => g.members.Count).Take (10).Select (g => group (g, c.Me)).ToList () });
		on ("ws/statistics/user_group_stats", c => new {
			user_group_stats = groups.Where (g => g.members.Contains (c.Me)).Select (g => new {
				group_id = g.id, name = g.name, games = myResults (c.Me).Count (m => m.group == g), won = myResults (c.Me).Count (m => m.group == g && outcome (m, c.Me) > 0)
			}).ToList ()
		});
		on ("ws/statistics/user_top_opponents", c => new {
			user_top_opponents = myGames (c.Me).Select (m => opponent (m, c.Me)).Where (p => p != null).GroupBy (p => p).OrderByDescending (g => g.Count ()).Take (10)
				.Select (g => new { user = user (g.Key, c.Me), games = g.Count () }).ToList ()
		});
	}

	IEnumerable<(Q, Ans)> myAnswers (Player p) => played (p).SelectMany (m => m.rounds.Where (r => r.answers [seat (m, p)] != null).SelectMany (r => r.questions.Zip (r.answers [seat (m, p)])));
}
