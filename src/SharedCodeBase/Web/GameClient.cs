/*
 * Static wrappers that send game requests through the shared BaseClient singleton and turn the
 * JSON replies into model objects. Each method posts to a web service path, awaits the reply,
 * picks out one key, and hands it to a Game, RoundInfo or SingleInfo factory. Form-parameter
 * requests go through postAuthed, while turn submissions send a JsonObject through postJSONAuthed.
 */
using System;
using System.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using SharedCodeBase.Model;

namespace SharedCodeBase.Web
{
	/// <summary>
	/// Holds no state: the constructor is empty and every method is static.
	/// </summary>
	public class GameClient
	{
		public GameClient ()
		{
		}



		/// <summary>
		/// Sends no parameters and builds the list from the reply's "games" value.
		/// </summary>
		public static async Task<List<Game>> getGames() {
			var result = await BaseClient.Instance.postAuthed ("ws/game/list/compact", new Dictionary<string, string> ());
			JsonValue games = result ["games"];
			return Game.createListFromInfo(games);

		}

		/// <summary>
		/// Sends the ID as the "game_id" field and builds one Game from the reply's "game" value.
		/// </summary>
		public static async Task<Game> getGameForGameID(string gameID){
			var parameters = new Dictionary<string, string>{ { "game_id" , gameID} };
			var result = await BaseClient.Instance.postAuthed ("ws/game/show", parameters);
			JsonValue gameInfo = result ["game"];
			return Game.createFromInfo (gameInfo);
		}

		/// <summary>
		/// Same as getGames but reads finished games from the "results" key.
		/// </summary>
		public static async Task<List<Game>> getResults() {
			var result = await BaseClient.Instance.postAuthed ("ws/game/results/compact", new Dictionary<string, string> ());
			JsonValue games = result ["results"];
			return Game.createListFromInfo(games);
		}

		public static async Task<Game> getResultForGameID(string gameID){
			var parameters = new Dictionary<string, string>{ { "game_id" , gameID} };
			var result = await BaseClient.Instance.postAuthed ("ws/game/results/show", parameters);
			JsonValue gameInfo = result ["result"];
			return Game.createFromInfo (gameInfo);
		}

		/// <summary>
		/// All four submit methods post to the same path; they differ only in which reply key they
		/// read: "results", "game_info", "round_info", or none.
		/// </summary>
		public static async Task<Game> submitLastTurn(JsonObject turn) { 

			var result = await BaseClient.Instance.postJSONAuthed ("ws/game/submit", turn);
			return Game.createFromInfo (result ["results"]);

		}

		public static async Task<Game> submitPickedTurn(JsonObject turn) {
			
			var result = await BaseClient.Instance.postJSONAuthed ("ws/game/submit", turn);
			return Game.createFromInfo (result ["game_info"]);

		}

		public static async Task<RoundInfo> submitUnpickedTurn(JsonObject turn) {

			var result = await BaseClient.Instance.postJSONAuthed ("ws/game/submit", turn);
			return RoundInfo.createFromInfo (result ["round_info"]);

		}

		/// <summary>
		/// The reply is awaited but discarded.
		/// </summary>
		public static async Task submitCrashedTurn(JsonObject turn) {

			await BaseClient.Instance.postJSONAuthed ("ws/game/submit", turn);

		}

		/// <summary>
		/// Uses the unauthenticated post and passes the whole reply, not one key, to SingleInfo.
		/// </summary>
		public static async Task<SingleInfo> playSingle() {
			var result = await BaseClient.Instance.post ("ws/game/practice?api_key=YOUR_API_KEY", new Dictionary<string, string> ());
			return SingleInfo.createFromInfo (result);
		}


		public static async Task<RoundInfo> playRandom() {
			var result = await BaseClient.Instance.postAuthed ("ws/matchmaking/request", new Dictionary<string, string> ());
			return RoundInfo.createFromInfo (result ["round_info"]);
		}



		public static async Task<RoundInfo> playGame(string game_id) {
			var parameters = new Dictionary<string, string> (){ { "game_id", game_id} };
			var result = await BaseClient.Instance.postAuthed ("ws/game/play", parameters);
			return RoundInfo.createFromInfo (result ["round_info"]);
		}

		/// <summary>
		/// The reply to the forfeit request is discarded.
		/// </summary>
		public static async Task giveUpGame(string game_id) {
			var parameters = new Dictionary<string, string> (){ { "game_id", game_id} };
			await BaseClient.Instance.postAuthed ("ws/game/forfeit", parameters);

		}

	}
}
