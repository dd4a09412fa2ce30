// Web client that challenges a player to a game within a group.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedCodeBase.Model;

namespace SharedCodeBase.Web
{
	public class ChallengeClient
	{
		public static async Task<Game> challenge (string userId, string groupId)
		{
			var args = new Dictionary<string, string> { { "user_id", userId }, { "group_id", groupId } };
			var resp = await BaseClient.Instance.postAuthed ("ws/game/challenge", args);
			return Game.createFromInfo (resp ["game"]);
		}
	}
}
