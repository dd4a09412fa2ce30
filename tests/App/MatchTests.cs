// [match]: a game against an opponent played from its overview turn by turn, its rounds' results, turn errors.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AndroidInterface;
using SharedCodeBase.Model;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Account;

namespace GamesMedia.Tests.App;

public class MatchTests : AppTest
{
	/// <summary>
	/// Runs the async client call on the thread pool and blocks until its result, for calls made
	/// outside Other.
	/// </summary>
	static T Run<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();
	// Answers the round on the game screen, every answer right; returns the screen after the last.
	string PlayRight() => Do(GameFragment.round.questions.Select(q => "tap game_answer_" + q.answers.FindIndex(a => a.correct)).ToArray());

	[Fact]
	public void Challenge_is_played_to_its_end_and_shows_both_players_answers()
	{
		Register();
		var o = Other(Task.FromResult);
		string id = Run(() => ChallengeClient.challenge(o.user.userId, null)).gameId;
		// The opponent's reply: it submits an unpicked turn, then a picked one, both built with
		// false, and returns the game's round count. That count is 2 after the first reply and 4
		// after the second. The opponent's score stays 0 throughout.
		Func<Account, Task<int>> opponentTurns = async a =>
		{
			var next = await GameClient.submitUnpickedTurn(Turn(await GameClient.playGame(id), false));
			return (await GameClient.submitPickedTurn(Turn(next, false))).rounds.Count;
		};
		Assert.Contains("[list_header] \"" + o.user.name + ": 0 - 0 (your_turn)\"", Do("tap Actionbar_rightButton", "item list 0"));
		Do("tap game_play");
		string screen = PlayRight();
		// Three right answers score 3 per round, so the score runs 3, 6, 9 and 12 over the four
		// rounds.
		Assert.Contains("[list_header] \"" + o.user.name + ": 3 - 0 (their_turn)\"", screen);
		Assert.Contains("list: 0 \"Runde 1: 3 - 0\"", screen);
		Assert.DoesNotContain("[game_play]", screen);

		Assert.Equal(2, Other(opponentTurns, o));
		Do("tap Actionbar_backButton", "item list 0", "tap game_play");
		// Finishing round 2 leads straight to the first of three questions of round 3 instead of
		// the overview. Backing out of it leaves the game as your_turn at 6 - 0.
		Assert.Contains("[game_progress] \"1/3\"", PlayRight());
		Assert.IsType<GameFragment>(Screen);
		screen = Do("back");
		Assert.Contains("[list_header] \"" + o.user.name + ": 6 - 0 (your_turn)\"", screen);
		Assert.Contains("| 1 \"Runde 2: 3 - 0\"", screen);
		Do("tap game_play");
		screen = PlayRight();
		Assert.Contains("[list_header] \"" + o.user.name + ": 9 - 0 (their_turn)\"", screen);
		Assert.Contains("| 2 \"Runde 3: 3 - 0\"", screen);
		Assert.DoesNotContain("[game_play]", screen);
		Assert.Equal(4, Other(opponentTurns, o));
		Do("tap Actionbar_backButton", "item list 0", "tap game_play");
		screen = PlayRight();
		Assert.Contains("[list_header] \"" + o.user.name + ": 12 - 0 (finished)\"", screen);
		Assert.Contains("| 3 \"Runde 4: 3 - 0\"", screen);

		var round = GameOverviewFragment.game.rounds[0];
		// The round detail lists answers alternately: my answer, then the opponent's, for each
		// question. The zip with SelectMany builds the same order.
		var rows = Regex.Matches(Do("item list 0"), "\\[answerText\\] \"(.*)\"").Select(m => m.Groups[1].Value);
		Assert.Equal(round.myAnswers.Zip(round.oppAnswers, (m, x) => new[] { m.text, x.text }).SelectMany(x => x), rows);
		Assert.All(round.oppAnswers, a => Assert.False(a.correct));
		// Seen from the opponent, myScore and oppScore swap, giving 0 and 12.
		Assert.Equal(("finished", 0, 12), Other(async a => { var g = await GameClient.getGameForGameID(id); return (g.state, g.myScore, g.oppScore); }, o));
	}

	[Fact]
	public void Game_without_opponent_opens_and_a_turn_played_elsewhere_shows_its_error()
	{
		Register();
		var round = Run(() => GameClient.playRandom());
		// A random game has no opponent yet, so the header shows "?".
		Assert.Contains("[list_header] \"?: 0 - 0 (your_turn)\"", Do("tap Actionbar_rightButton", "item list 0"));
		Do("tap game_play", "back");
		Assert.IsType<GameOverviewFragment>(Screen);
		Do("tap game_play");
		// The turn is submitted outside the app while the game screen is open. The app's own
		// submission then fails with GAME_NOT_YOUR_TURN and returns to the overview.
		Run(async () => { await GameClient.submitCrashedTurn(Turn(round, true)); return 0; });
		Assert.Contains("GAME_NOT_YOUR_TURN", PlayRight());
		Assert.IsType<GameOverviewFragment>(Screen);
	}
}
