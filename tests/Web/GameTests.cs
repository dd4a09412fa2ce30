// Game and statistics calls through GameClient, ChallengeClient and StatisticClient against the server stand-in.
using System.Linq;
using System.Threading.Tasks;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Web.Account;

namespace GamesMedia.Tests.Web
{
	[Collection("web")]
	public class GameTests
	{
		[Fact]
		public async Task PracticeHasTwelveQuestionsWithOneCorrectAnswerEach()
		{
			var single = await GameClient.playSingle();
			Assert.Equal(12, single.questions.Count);
			Assert.All(single.questions, q => {
				Assert.InRange(q.answers.Count, 3, 4);
				Assert.Equal(q.correctAnswerText, q.answers.Single(a => a.correct).text);
			});
		}

		[Fact]
		public async Task RandomGameWaitsForTheNextPlayer()
		{
			var c = await Register();
			var round = await GameClient.playRandom();
			Assert.Null(round.opponent);
			await GameClient.submitCrashedTurn(Turn(round, true));

			var d = await Register();
			var joined = await GameClient.playRandom();
			Assert.Equal(round.gameId, joined.gameId);
			Assert.Equal(c.user.userId, joined.opponent.userId);
			Assert.Equal(round.questions.Select(q => q.questionId), joined.questions.Select(q => q.questionId));
		}

		[Fact]
		public async Task ChallengeListShowSubmitAndGiveUp()
		{
			var b = await Register();
			var a = await Register();
			var game = await ChallengeClient.challenge(b.user.userId, null);
			Assert.Equal("your_turn", game.state);
			Assert.Equal(ErrorCode.CHALLENGE_EXISTS, await Code(() => ChallengeClient.challenge(b.user.userId, null)));
			Assert.Equal(ErrorCode.CHALLENGE_NO_USER, await Code(() => ChallengeClient.challenge(a.user.userId, null)));

			var mine = await GameClient.submitPickedTurn(Turn(await GameClient.playGame(game.gameId), true));
			Assert.Equal("their_turn", mine.state);
			Assert.Equal(3, mine.myScore);

			b.As();
			Assert.Equal("your_turn", (await GameClient.getGames()).Single(g => g.gameId == game.gameId).state);
			var shown = await GameClient.getGameForGameID(game.gameId);
			Assert.Equal(a.user.userId, shown.opponent.userId);
			Assert.Equal(3, shown.oppScore);
			var next = await GameClient.submitUnpickedTurn(Turn(await GameClient.playGame(game.gameId), false));
			Assert.Equal(3, next.questions.Count);
			Assert.Empty(next.questions.Select(q => q.questionId).Intersect(shown.rounds[0].questions.Select(q => q.questionId)));
			await GameClient.giveUpGame(game.gameId);

			a.As();
			Assert.Contains(await GameClient.getResults(), g => g.gameId == game.gameId);
			var result = await GameClient.getResultForGameID(game.gameId);
			Assert.Equal("finished", result.state);
			Assert.Equal(2, result.rounds.Count);
			Assert.All(result.rounds[0].oppAnswers, x => Assert.False(x.correct));
			Assert.Equal(ErrorCode.GAME_ALREADY_OVER, await Code(() => GameClient.playGame(game.gameId)));
		}

		[Fact]
		public async Task StatisticsComeFromFinishedGames()
		{
			var b = await Register();
			var a = await Register();
			var game = await ChallengeClient.challenge(b.user.userId, null);
			await GameClient.submitPickedTurn(Turn(await GameClient.playGame(game.gameId), true));
			b.As();
			await GameClient.giveUpGame(game.gameId);
			a.As();

			var stats = await StatisticClient.getUserStats();
			Assert.Equal(1, (int)stats["games"]);
			Assert.Equal(1, (int)stats["won"]);
			Assert.Equal(3, (await StatisticClient.getCategoryStats()).Sum(c => (int)c["answered"]));
			Assert.Contains(await StatisticClient.getBestUser(), u => u.best_score >= 3);
			Assert.Contains(await StatisticClient.getBestGroup(), g => g.name == "Bayern");
			Assert.Equal(1, (int)(await StatisticClient.getResultsByGroup()).Single(g => (string)g["name"] == "Bayern")["won"]);
			Assert.Equal(b.user.userId, (string)(await StatisticClient.getMostPlayed())[0]["user"]["user_id"]);
		}
	}
}
