// Stand-in of the game server, in memory: groups, invitations, chats, player lists, favourites, blocked players, avatar and position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using SharedCodeBase.Web;
using static SharedCodeBase.Web.ErrorCode;

namespace GameServer;

public partial class StandIn
{
	Team findGroup (string id) => groups.FirstOrDefault (o => o.id == id) ?? throw new Fail (GROUP_NOT_FOUND);
	Player findPlayer (string id, ErrorCode error) => players.FirstOrDefault (o => o.id == id) ?? throw new Fail (error);
	Player player (Call c, string key) => findPlayer (c [key], AUTH_USER_NOT_FOUND);

	// The group named by group_id, if the caller is a member (or its admin).
	Team myGroup (Call c, bool admin = false)
	{
		var g = findGroup (c ["group_id"]);
		failIf (admin ? g.admin != c.Me : !g.members.Contains (c.Me), admin ? GROUP_NOT_ADMIN : GROUP_NOT_A_MEMBER);
		return g;
	}

	Team setGroup (Call c, Team g)
	{
		var name = c ["name"].Trim ();
		failIf (name == "", GROUP_NAME_EMPTY);
		failIf (groups.Any (o => o != g && same (o.name, name)), GROUP_EXISTS);
		g.name = name;
		g.isPrivate = c ["private"] == "1";
		return g;
	}

	static void join (Team g, Player p)
	{
		if (!g.members.Contains (p))
			g.members.Add (p);
	}

	object groupList (IEnumerable<Team> list, Player viewer) => new { groups = list.Select (g => group (g, viewer)).ToList () };
	object invite (Invite i, Player viewer) => new { invite_id = i.id, group = group (i.group, viewer), sender = user (i.sender, viewer) };

	// The caller's invitation named by invite_id, taken out of the open ones.
	Invite myInvite (Call c)
	{
		var i = invites.FirstOrDefault (o => o.id == c ["invite_id"] && o.invitee == c.Me) ?? throw new Fail (GROUP_INVITE_NOT_FOUND);
		invites.Remove (i);
		return i;
	}

	List<Msg> chat (string key) => chats.TryGetValue (key, out var list) ? list : chats [key] = new ();

	List<Msg> pairChat (Call c)
	{
		Player a = c.Me, b = player (c, "user_id");
		return chat (string.CompareOrdinal (a.id, b.id) < 0 ? a.id + "|" + b.id : b.id + "|" + a.id);
	}

	object chatPage (Call c, List<Msg> list) => new {
		messages = Enumerable.Reverse (list).Skip (c.number ("offset", 0)).Take (c.number ("limit", 50)).Select (m => message (m, c.Me)).ToList ()
	};

	string store (string prefix, string base64)
	{
		var name = "images/" + nextId (prefix) + ".png";
		images [name] = Convert.FromBase64String (base64);
		return ServerURL + name;
	}

	object post (Call c, List<Msg> list)
	{
		var image = c ["image"] == "" ? null : store ("i", c ["image"]);
		var m = new Msg (nextId ("m"), c.Me, c ["text"], DateTime.UtcNow, image);
		list.Add (m);
		return new { message = message (m, c.Me) };
	}

	void groupRoutes ()
	{
		on ("ws/group/list", c => groupList (groups.Where (g => g.members.Contains (c.Me)), c.Me));
		on ("ws/group/common", c => {
			var other = player (c, "player_id");
			return groupList (groups.Where (g => g.members.Contains (c.Me) && g.members.Contains (other)), c.Me);
		});
		on ("ws/group/find", c => groupList (groups.Where (g => g.name.Contains (c ["search_text"], StringComparison.OrdinalIgnoreCase)), c.Me));
		on ("ws/group/show", c => new { group = group (findGroup (c ["group_id"]), c.Me) });
		on ("ws/group/create", c => {
			var g = setGroup (c, new Team { id = nextId ("g"), admin = c.Me });
			g.members.Add (c.Me);
			groups.Add (g);
			return new { group = group (g, c.Me) };
		});
		on ("ws/group/edit", c => new { group = group (setGroup (c, myGroup (c, true)), c.Me) });
		on ("ws/group/join", c => {
			var g = findGroup (c ["group_id"]);
			var invited = invites.Where (i => i.group == g && i.invitee == c.Me).ToList ();
			failIf (g.isPrivate && invited.Count == 0 && !g.members.Contains (c.Me), GROUP_IS_PRIVATE);
			invites.RemoveAll (invited.Contains);
			join (g, c.Me);
			return new { group = group (g, c.Me) };
		});
		on ("ws/group/leave", c => {
			var g = myGroup (c);
			failIf (g == bayern, GROUP_CANNOT_LEAVE_BAYERN);
			g.members.Remove (c.Me);
			if (g.admin == c.Me)
				g.admin = g.members.FirstOrDefault ();
		});
		on ("ws/group/kick_user", c => failIf (!myGroup (c, true).members.Remove (findPlayer (c ["member_id"], GROUP_NOT_A_MEMBER)), GROUP_NOT_A_MEMBER));

		on ("ws/group_invite/send", c => {
			var g = myGroup (c);
			var p = player (c, "invitee_id");
			failIf (invites.Any (i => i.group == g && i.invitee == p), GROUP_ALREADY_INVITED);
			var i = new Invite (nextId ("inv"), g, c.Me, p);
			invites.Add (i);
			return new { invite = invite (i, c.Me) };
		});
		on ("ws/group_invite/list", c => new { invites = invites.Where (i => i.invitee == c.Me).Select (i => invite (i, c.Me)).ToList () });
		on ("ws/group_invite/accept", c => join (myInvite (c).group, c.Me));
		on ("ws/group_invite/reject", c => { myInvite (c); });

		on ("ws/chat/list", c => chatPage (c, pairChat (c)));
		on ("ws/chat/send", c => post (c, pairChat (c)));
		on ("ws/chat/group/list", c => {
			var id = myGroup (c).id;
			c.Me.listed [id] = chat (id).Count;
			return chatPage (c, chat (id));
		});
		on ("ws/chat/group/send", c => post (c, chat (myGroup (c).id)));
		// The others' messages since the caller's last list of the group.
		on ("ws/chat/group/check", c => new { count = chat (myGroup (c).id).Skip (c.Me.listed.GetValueOrDefault (c ["group_id"])).Count (m => m.user != c.Me) });
	}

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
		return c ["criterion"] switch {
			"favorites" => me.favorites,
			"last" => myGames (me).Select (m => opponent (m, me)).Where (p => p != null).Distinct (),
			// the caller too, at 0 miles
			"range" => me.latitude == null ? new Player[0] : players.Where (p => p.latitude != null && miles (me, p) <= c.number ("range", 0)),
			"newest" => others.OrderByDescending (p => p.created),
			"best" => others.OrderByDescending (bestScore),
			"random" => others.OrderBy (p => random.Next ()),
			_ => new Player[0]
		};
	}

	void userRoutes ()
	{
		on ("ws/user/players", c => {
			var list = userList (byCriterion (c).Take (ListSize), c.Me);
			// the range answer ends with a row that invites friends (the app shares when it is tapped)
			if (c ["criterion"] == "range")
				list.Add (user (new Player { id = "FBSHARE", name = "Freunde einladen" }, c.Me));
			return new { users = list };
		});
		on ("ws/user/find", c => {
			var found = players.Where (p => p != c.Me && p.name.Contains (c ["search_text"], StringComparison.OrdinalIgnoreCase));
			if (c ["group_id"] != "")
				found = found.Where (findGroup (c ["group_id"]).members.Contains);
			return users (found.Take (ListSize).ToList (), c.Me);
		});
		on ("ws/user/get_from_facebook", c => {
			var ids = c ["facebook_ids"].Split (',').Select (HttpUtility.UrlDecode).ToList ();
			return users (players.Where (p => p.facebookId != null && ids.Contains (p.facebookId)), c.Me);
		});
		on ("ws/favorites/add", c => { c.Me.favorites.Add (player (c, "favorite_id")); });
		on ("ws/favorites/remove", c => { c.Me.favorites.Remove (player (c, "favorite_id")); });
		on ("ws/blocked_users/add", c => { c.Me.blocked.Add (player (c, "blocked_user_id")); });
		on ("ws/blocked_users/remove", c => { c.Me.blocked.Remove (player (c, "blocked_user_id")); });
		on ("ws/blocked_users/list", c => new { blocklist = userList (c.Me.blocked, c.Me) });
		on ("ws/user/avatar", c => {
			c.Me.avatarUrl = store ("a", c ["avatar"]);
			return new { user = user (c.Me, c.Me) };
		});
		on ("ws/user/position", c => {
			c.Me.latitude = double.Parse (c ["latitude"], CultureInfo.InvariantCulture);
			c.Me.longitude = double.Parse (c ["longitude"], CultureInfo.InvariantCulture);
		});
	}
}
