// A game between two players with its rounds, questions and answers; the round to play; the practice round; a finished training.
using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;

namespace SharedCodeBase.Model
{
	/// <summary>
	/// Built from a server game object; the opponent, the group and each past round are parsed
	/// through their own factories.
	/// </summary>
	public class Game
	{
		public string gameId, state;
		public User opponent;
		public Group group;
		public List<PastRound> rounds;
		public int myScore, oppScore;

		public static Game createFromInfo (JsonValue info)
		{
			// A null info yields null instead of a game.
			if (info is null)
				return null;
			// Each JSON field converts implicitly to its member's type. The rounds become one
			// PastRound per array entry, kept in array order.
			return new Game {
				gameId = info ["game_id"],
				state = info ["state"],
				opponent = User.createFromInfo (info ["opponent"]),
				group = Group.createFromInfo (info ["group"]),
				rounds = ((JsonArray)info ["rounds"]).Select (PastRound.createFromInfo).ToList (),
				myScore = info ["my_score"],
				oppScore = info ["opp_score"]
			};
		}

		/// <summary>
		/// Every array entry goes through createFromInfo, so the list has the same length and order
		/// as the array.
		/// </summary>
		public static List<Game> createListFromInfo (JsonValue info)
		{
			return ((JsonArray)info).Select (createFromInfo).ToList ();
		}
	}

	/// <summary>
	/// One played round: its questions together with both players' answers, read from the
	/// questions, my_answers and opp_answers fields.
	/// </summary>
	public class PastRound
	{
		public List<Question> questions;
		public List<Answer> myAnswers, oppAnswers;

		public static PastRound createFromInfo (JsonValue info)
		{
			return new PastRound {
				questions = Question.createListFromInfo (info ["questions"]),
				myAnswers = Answer.createListFromInfo (info ["my_answers"]),
				oppAnswers = Answer.createListFromInfo (info ["opp_answers"])
			};
		}
	}

	public class Question
	{
		/// <summary>
		/// correctAnswerText is read as its own field, separate from the correct flags of the
		/// answers.
		/// </summary>
		public string questionId, text, correctAnswerText;
		public List<Answer> answers;

		public static Question createFromInfo (JsonValue info)
		{
			return new Question {
				questionId = info ["question_id"],
				text = info ["text"],
				correctAnswerText = info ["correct_answer_text"],
				answers = Answer.createListFromInfo (info ["answers"])
			};
		}

		public static List<Question> createListFromInfo (JsonValue info)
		{
			return ((JsonArray)info).Select (createFromInfo).ToList ();
		}
	}

	public class Answer
	{
		public string text;
		public bool correct;

		public static Answer createFromInfo (JsonValue info)
		{
			return new Answer { text = info ["text"], correct = info ["correct"] };
		}

		public static List<Answer> createListFromInfo (JsonValue info)
		{
			return ((JsonArray)info).Select (createFromInfo).ToList ();
		}
	}

	/// <summary>
	/// The round the player is about to play: its game id, its questions and the opponent.
	/// </summary>
	public class RoundInfo
	{
		public string gameId;
		public List<Question> questions;
		public User opponent;

		public static RoundInfo createFromInfo (JsonValue info)
		{
			// A null info yields null instead of a round.
			if (info is null)
				return null;
			return new RoundInfo {
				gameId = info ["game_id"],
				questions = Question.createListFromInfo (info ["questions"]),
				opponent = User.createFromInfo (info ["opponent"])
			};
		}
	}

	/// <summary>
	/// Holds only a question list, read from the reply's questions field.
	/// </summary>
	public class SingleInfo
	{
		public List<Question> questions;

		public static SingleInfo createFromInfo (JsonValue info)
		{
			return new SingleInfo { questions = Question.createListFromInfo (info ["questions"]) };
		}
	}

	// A practice round as the app played it; filled by the app.
	public class Training
	{
		public List<Question> questions;
		public List<Answer> answers;
		public int correct;
	}
}
