/////////////////////////////////////////////////////////////////////////////////
//
// FILENAME: UserClient.cs
//
// DESCRIPTION: web service client for communicating user related stuff towards the server. 
//
/////////////////////////////////////////////////////////////////////////////////

using System.Threading.Tasks;
using System.Collections.Generic;
using System.Json;
using System.Linq;
using System.Web;
using SharedCodeBase.Model;

namespace SharedCodeBase.Web
{
	/// <summary>
	/// Wraps the server's user endpoints in static async methods, all sent through the shared
	/// Instance's postAuthed. Each lookup builds a dictionary of string form fields and posts it.
	/// It then reads the "users" JSON array from the reply, writes that array to the console and
	/// maps each entry to a User with User.createFromInfo. The favorite and block methods post a
	/// single id and discard the reply. The class keeps no state of its own.
	/// </summary>
	public class UserClient : BaseClient
	{

		/// <summary>
		/// Posts the text as "search_text" to ws/user/find, with no group filter.
		/// </summary>
		public async static Task<List<User>> findUsers(string searchText ){

			var dict = new Dictionary<string, string> () {
				{ "search_text", searchText },
			};

			var result = await Instance.postAuthed("ws/user/find", dict);

			var players = result ["users"] as JsonArray;
			System.Console.WriteLine (players.ToString());
			return players.Select(u => User.createFromInfo(u)).ToList();

		}

		/// <summary>
		/// Same request as findUsers with an added "group_id" field, so the search is limited to
		/// that group.
		/// </summary>
		public async static Task<List<User>> findUsersInGroup( string searchText, string groupID ){

			var dict = new Dictionary<string, string> () {
				{ "search_text", searchText },
				{ "group_id", groupID }
			};

			var result = await Instance.postAuthed("ws/user/find",  dict);

			var users = result ["users"] as JsonArray;
			System.Console.WriteLine (users.ToString());
			return users.Select(u => User.createFromInfo(u)).ToList();

		}

		/// <summary>
		/// One of six lookups on ws/user/players that differ only in the "criterion" value, here
		/// "favorites".
		/// </summary>
		public async static Task<List<User>> favorites(){

			var dict = new Dictionary<string, string> () {
				{ "criterion", "favorites" },
			};

			var result = await Instance.postAuthed("ws/user/players",  dict);
			var players = result ["users"] as JsonArray;
			System.Console.WriteLine (players.ToString());

			return players.Select(u => User.createFromInfo(u)).ToList();

		}

		/// <summary>
		/// Same request as favorites with criterion "last".
		/// </summary>
		public async static Task<List<User>> lastOpponents(){

			var dict = new Dictionary<string, string> () {
				{ "criterion", "last" },
			};

			var result = await Instance.postAuthed("ws/user/players",  dict);
			var players = result ["users"] as JsonArray;
			System.Console.WriteLine (players.ToString());

			return players.Select(u => User.createFromInfo(u)).ToList();

		}

		/// <summary>
		/// The range is sent as its decimal string, so 25 becomes "25", alongside criterion
		/// "range".
		/// </summary>
		public async static Task<List<User>> inRange(int rangeInKm){

			var dict = new Dictionary<string, string> () {
				{ "criterion", "range" },
				{ "range", rangeInKm.ToString() }
			};

			var result = await Instance.postAuthed("ws/user/players",  dict);
			var players = result ["users"] as JsonArray;
			System.Console.WriteLine (players.ToString());

			return players.Select(u => User.createFromInfo(u)).ToList();

		} 

		/// <summary>
		/// Criterion "newest"; best and random below follow the same pattern with "best" and
		/// "random".
		/// </summary>
		public async static Task<List<User>> newbies(){

			var dict = new Dictionary<string, string> () {
				{ "criterion", "newest" }
			};

			var result = await Instance.postAuthed("ws/user/players",  dict);
			var players = result ["users"] as JsonArray;
			System.Console.WriteLine (players.ToString());

			return players.Select(u => User.createFromInfo(u)).ToList();

		}

		public async static Task<List<User>> best(){

			var dict = new Dictionary<string, string> () {
				{ "criterion", "best" }
			};

			var result = await Instance.postAuthed("ws/user/players",  dict);
			var players = result ["users"] as JsonArray;
			System.Console.WriteLine (players.ToString());

			return players.Select(u => User.createFromInfo(u)).ToList();

		}

		public async static Task<List<User>> random(){

			var dict = new Dictionary<string, string> () {
				{ "criterion", "random" }
			};

			var result = await Instance.postAuthed("ws/user/players",  dict);
			var players = result ["users"] as JsonArray;
			System.Console.WriteLine (players.ToString());

			return players.Select(u => User.createFromInfo(u)).ToList();

		}

		public async static Task<List<User>> fromFacebook(List<string> ids){

			// Each id is URL-encoded before joining, so a comma inside an id becomes %2C and
			// cannot be mistaken for the separator; ids "12" and "34" are sent as "12,34".
			var joinedIds = string.Join (",", ids.Select (s => HttpUtility.UrlEncode(s)).ToArray());

			var dict = new Dictionary<string, string> () {
				{ "facebook_ids", joinedIds }
			};
				
			// Unlike the other lookups, this uses its own endpoint, ws/user/get_from_facebook.
			var result = await Instance.postAuthed("ws/user/get_from_facebook",  dict);
			var players = result ["users"] as JsonArray;
			System.Console.WriteLine (players.ToString());

			return players.Select(u => User.createFromInfo(u)).ToList();

		}

		/// <summary>
		/// Posts the id as "favorite_id" to ws/favorites/add; unfavoriteUser sends the same field
		/// to ws/favorites/remove.
		/// </summary>
		public async static Task favoriteUser(string userId){
			
			var dict = new Dictionary<string, string> () {
				{ "favorite_id", userId }
			};

			await Instance.postAuthed("ws/favorites/add",  dict);
		}

		public async static Task unfavoriteUser(string userId){

			var dict = new Dictionary<string, string> () {
				{ "favorite_id", userId }
			};

			await Instance.postAuthed("ws/favorites/remove",  dict);
		}

		/// <summary>
		/// The block pair mirrors the favorite pair, using the "blocked_user_id" field on
		/// ws/blocked_users/add and ws/blocked_users/remove.
		/// </summary>
		public async static Task blockUser(string userId){
			
			var dict = new Dictionary<string, string> () {
				{ "blocked_user_id", userId }
			};

			await Instance.postAuthed("ws/blocked_users/add",  dict);
		}

		public async static Task unblockUser(string userId){
			
			var dict = new Dictionary<string, string> () {
				{ "blocked_user_id", userId }
			};

			await Instance.postAuthed("ws/blocked_users/remove",  dict);
		}

		public async static Task<List<User>> blockList(){

			// Passes null instead of a dictionary because the list takes no parameters; the reply
			// holds its users under "blocklist" rather than "users".
			var result = await Instance.postAuthed("ws/blocked_users/list", null);
			var blocked = result ["blocklist"] as JsonArray;
			var blockedUsers = blocked.Select(u => User.createFromInfo(u)).ToList();

			// Every entry came from the block list, so each mapped User has blocked set to true
			// before the list is returned.
			foreach (User u in blockedUsers) {
				u.blocked = true;
			}

			return blockedUsers;

		}
	}
}
