/*
 * Static helpers each send one authenticated POST with no body to a statistics endpoint through
 * the shared Instance, then read a single key from the JSON reply named like the endpoint's last
 * segment. Most hand back the raw JSON; the top-user and top-group calls turn each array element
 * into a model object via createFromInfo.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Json;
using System;
using SharedCodeBase.Model;
using System.Linq;
using System.Net.Http;

namespace SharedCodeBase.Web
{
	public class StatisticClient: BaseClient
	{
		public StatisticClient()
		{
		}

		public async static Task<JsonArray> getCategoryStats()
		{
			JsonValue response = await Instance.postAuthed ("ws/statistics/category_stats", null);

			// If the value under the key is not an array, the as cast gives null, and that null is
			// returned as is.
			JsonArray result = response ["category_stats"] as JsonArray;

			return result; 
		}

		public async static Task<JsonValue> getUserStats()
		{
			JsonValue response = await Instance.postAuthed ("ws/statistics/user_stats", null);

			// No cast here, so callers get whatever JSON kind the server sent.
			JsonValue result = response ["user_stats"];

			return result; 
		}

		public async static Task<List<User>> getBestUser()
		{
			JsonValue response = await Instance.postAuthed ("ws/statistics/top_user", null);

			JsonArray userList = response ["top_user"] as JsonArray;

			// Elements are converted in server order, and ToList runs the mapping eagerly before
			// the method returns.
			var usersList = userList.Select ((c) => SharedCodeBase.Model.User.createFromInfo (c)).ToList ();
			Console.WriteLine (usersList);


			return usersList;
		}

		public async static Task<List<Group>> getBestGroup()
		{
			JsonValue response = await Instance.postAuthed ("ws/statistics/top_groups", null);

			JsonArray groupList = response ["top_groups"] as JsonArray;

			// Same eager, order-keeping conversion as for users, producing Group objects.
			var groups = groupList.Select ((c) => SharedCodeBase.Model.Group.createFromInfo (c)).ToList ();

			Console.WriteLine (groups);


			return groups;

		}

		public async static Task<JsonArray> getResultsByGroup()
		{
			JsonValue response = await Instance.postAuthed ("ws/statistics/user_group_stats", null);

			JsonArray result = response ["user_group_stats"] as JsonArray;

			return result; 
		}

		public async static Task<JsonArray> getMostPlayed()
		{
			JsonValue response = await Instance.postAuthed ("ws/statistics/user_top_opponents", null);

			JsonArray result = response ["user_top_opponents"] as JsonArray;

			return result; 
		}
	}
}
