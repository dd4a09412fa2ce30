// Stand-in of the game server, in memory: player lists, favourites, blocked players, avatar and position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using SharedCodeBase.Web;

namespace GameServer
{
	public partial class StandIn
	{
		const int ListSize = 20;

		/// <summary>Great-circle distance in miles.</summary>
		static double miles (Player a, Player b)
		{
			double rad = Math.PI / 180, dLat = (b.latitude.Value - a.latitude.Value) * rad, dLon = (b.longitude.Value - a.longitude.Value) * rad;
			double h = Math.Pow (Math.Sin (dLat / 2), 2) + Math.Cos (a.latitude.Value * rad) * Math.Cos (b.latitude.Value * rad) * Math.Pow (Math.Sin (dLon / 2), 2);
			return 2 * 3958.8 * Math.Asin (Math.Sqrt (h));
		}

		IEnumerable<Player> byCriterion (Call c)
		{
			var me = c.Me;
			var others = players.Where (p => p != me);
			switch (c ["criterion"]) {
			case "favorites": return me.favorites;
			case "last": return myGames (me).Select (m => m.players.First (p => p != me)).Where (p => p != null).Distinct ();
			case "range":
				if (me.latitude == null)
					return new Player[0];
				return players.Where (p => p.latitude != null && miles (me, p) <= c.number ("range", 0)); // the caller too, at 0 miles
			case "newest": return others.OrderByDescending (p => p.created);
			case "best": return others.OrderByDescending (bestScore);
			case "random": return others.OrderBy (p => random.Next ());
			default: return new Player[0];
			}
		}

		void userRoutes ()
		{
			on ("ws/user/players", c => users (byCriterion (c).Take (ListSize).ToList (), c.Me));
			on ("ws/user/find", c => {
				var found = players.Where (p => p != c.Me && p.name.IndexOf (c ["search_text"], StringComparison.OrdinalIgnoreCase) >= 0);
				if (c ["group_id"] != "")
					found = found.Where (findGroup (c ["group_id"]).members.Contains);
				return users (found.Take (ListSize).ToList (), c.Me);
			});
			on ("ws/user/get_from_facebook", c => {
				var ids = c ["facebook_ids"].Split (',').Select (HttpUtility.UrlDecode).ToList ();
				return users (players.Where (p => p.facebookId != null && ids.Contains (p.facebookId)), c.Me);
			});
			on ("ws/favorites/add", c => { c.Me.favorites.Add (findPlayer (c ["favorite_id"], ErrorCode.AUTH_USER_NOT_FOUND)); });
			on ("ws/favorites/remove", c => { c.Me.favorites.Remove (findPlayer (c ["favorite_id"], ErrorCode.AUTH_USER_NOT_FOUND)); });
			on ("ws/blocked_users/add", c => { c.Me.blocked.Add (findPlayer (c ["blocked_user_id"], ErrorCode.AUTH_USER_NOT_FOUND)); });
			on ("ws/blocked_users/remove", c => { c.Me.blocked.Remove (findPlayer (c ["blocked_user_id"], ErrorCode.AUTH_USER_NOT_FOUND)); });
			on ("ws/blocked_users/list", c => new { blocklist = c.Me.blocked.Select (p => user (p, c.Me)).ToList () });
			on ("ws/user/avatar", c => {
				var name = "images/" + nextId ("a") + ".png";
				images [name] = Convert.FromBase64String (c ["avatar"]);
				c.Me.avatarUrl = ServerURL + name;
				return new { user = user (c.Me, c.Me) };
			});
			on ("ws/user/position", c => {
				c.Me.latitude = double.Parse (c ["latitude"], CultureInfo.InvariantCulture);
				c.Me.longitude = double.Parse (c ["longitude"], CultureInfo.InvariantCulture);
			});
		}
	}
}
