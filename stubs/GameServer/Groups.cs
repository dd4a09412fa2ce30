// Stand-in of the game server, in memory: groups, invitations, group and player chats.
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCodeBase.Web;

namespace GameServer
{
	public partial class StandIn
	{
		Team findGroup (string id)
		{
			var g = groups.FirstOrDefault (o => o.id == id);
			if (g == null)
				throw new Fail (ErrorCode.GROUP_NOT_FOUND);
			return g;
		}

		Team memberGroup (Call c)
		{
			var g = findGroup (c ["group_id"]);
			if (!g.members.Contains (c.Me))
				throw new Fail (ErrorCode.GROUP_NOT_A_MEMBER);
			return g;
		}

		Team adminGroup (Call c)
		{
			var g = findGroup (c ["group_id"]);
			if (g.admin != c.Me)
				throw new Fail (ErrorCode.GROUP_NOT_ADMIN);
			return g;
		}

		/// <summary>Checks the name and privacy a group is created or edited with.</summary>
		Team setGroup (Call c, Team g)
		{
			var name = c ["name"].Trim ();
			if (name == "")
				throw new Fail (ErrorCode.GROUP_NAME_EMPTY);
			if (groups.Any (o => o != g && string.Equals (o.name, name, StringComparison.OrdinalIgnoreCase)))
				throw new Fail (ErrorCode.GROUP_EXISTS);
			g.name = name;
			g.isPrivate = c ["private"] == "1";
			return g;
		}

		object groupList (IEnumerable<Team> list, Player viewer)
		{
			return new { groups = list.Select (g => group (g, viewer)).ToList () };
		}

		Player findPlayer (string id, ErrorCode error)
		{
			var p = players.FirstOrDefault (o => o.id == id);
			if (p == null)
				throw new Fail (error);
			return p;
		}

		List<Msg> chat (string key)
		{
			List<Msg> list;
			if (!chats.TryGetValue (key, out list))
				chats [key] = list = new List<Msg> ();
			return list;
		}

		string pairKey (Player a, Player b)
		{
			return string.CompareOrdinal (a.id, b.id) < 0 ? a.id + "|" + b.id : b.id + "|" + a.id;
		}

		object chatPage (Call c, List<Msg> list)
		{
			var page = Enumerable.Reverse (list).Skip (c.number ("offset", 0)).Take (c.number ("limit", 50));
			return new { messages = page.Select (m => message (m, c.Me)).ToList () };
		}

		object post (Call c, List<Msg> list)
		{
			string image = null;
			if (c ["image"] != "") {
				var name = "images/" + nextId ("i") + ".png";
				images [name] = Convert.FromBase64String (c ["image"]);
				image = ServerURL + name;
			}
			var m = new Msg (nextId ("m"), c.Me, c ["text"], DateTime.UtcNow, image);
			list.Add (m);
			return new { message = message (m, c.Me) };
		}

		void groupRoutes ()
		{
			on ("ws/group/list", c => groupList (groups.Where (g => g.members.Contains (c.Me)), c.Me));
			on ("ws/group/common", c => {
				var other = findPlayer (c ["player_id"], ErrorCode.AUTH_USER_NOT_FOUND);
				return groupList (groups.Where (g => g.members.Contains (c.Me) && g.members.Contains (other)), c.Me);
			});
			on ("ws/group/find", c => groupList (groups.Where (g => g.name.IndexOf (c ["search_text"], StringComparison.OrdinalIgnoreCase) >= 0), c.Me));
			on ("ws/group/show", c => new { group = group (findGroup (c ["group_id"]), c.Me) });
			on ("ws/group/create", c => {
				var g = setGroup (c, new Team { id = nextId ("g"), admin = c.Me });
				g.members.Add (c.Me);
				groups.Add (g);
				return new { group = group (g, c.Me) };
			});
			on ("ws/group/edit", c => new { group = group (setGroup (c, adminGroup (c)), c.Me) });
			on ("ws/group/join", c => {
				var g = findGroup (c ["group_id"]);
				var invited = invites.Where (i => i.group == g && i.invitee == c.Me).ToList ();
				if (g.isPrivate && invited.Count == 0 && !g.members.Contains (c.Me))
					throw new Fail (ErrorCode.GROUP_IS_PRIVATE);
				invites.RemoveAll (invited.Contains);
				if (!g.members.Contains (c.Me))
					g.members.Add (c.Me);
				return new { group = group (g, c.Me) };
			});
			on ("ws/group/leave", c => {
				var g = memberGroup (c);
				if (g == bayern)
					throw new Fail (ErrorCode.GROUP_CANNOT_LEAVE_BAYERN);
				g.members.Remove (c.Me);
				if (g.admin == c.Me)
					g.admin = g.members.FirstOrDefault ();
			});
			on ("ws/group/kick_user", c => {
				var g = adminGroup (c);
				var p = findPlayer (c ["member_id"], ErrorCode.GROUP_NOT_A_MEMBER);
				if (!g.members.Remove (p))
					throw new Fail (ErrorCode.GROUP_NOT_A_MEMBER);
			});

			on ("ws/group_invite/send", c => {
				var g = memberGroup (c);
				var p = findPlayer (c ["invitee_id"], ErrorCode.AUTH_USER_NOT_FOUND);
				if (invites.Any (i => i.group == g && i.invitee == p))
					throw new Fail (ErrorCode.GROUP_ALREADY_INVITED);
				var invite = new Invite { id = nextId ("inv"), group = g, sender = c.Me, invitee = p };
				invites.Add (invite);
				return new { invite = new { invite_id = invite.id, group = group (g, c.Me), sender = user (c.Me, c.Me) } };
			});
			on ("ws/group_invite/list", c => new {
				invites = invites.Where (i => i.invitee == c.Me)
					.Select (i => new { invite_id = i.id, group = group (i.group, c.Me), sender = user (i.sender, c.Me) }).ToList ()
			});
			on ("ws/group_invite/accept", c => {
				var i = myInvite (c);
				if (!i.group.members.Contains (c.Me))
					i.group.members.Add (c.Me);
			});
			on ("ws/group_invite/reject", c => {
				myInvite (c);
			});

			on ("ws/chat/list", c => chatPage (c, chat (pairKey (c.Me, findPlayer (c ["user_id"], ErrorCode.AUTH_USER_NOT_FOUND)))));
			on ("ws/chat/send", c => post (c, chat (pairKey (c.Me, findPlayer (c ["user_id"], ErrorCode.AUTH_USER_NOT_FOUND)))));
			on ("ws/chat/group/list", c => chatPage (c, chat (memberGroup (c).id)));
			on ("ws/chat/group/send", c => post (c, chat (memberGroup (c).id)));
			on ("ws/chat/group/check", c => new { count = chat (memberGroup (c).id).Count });
		}

		/// <summary>The caller's invitation named by invite_id, taken out of the open ones.</summary>
		Invite myInvite (Call c)
		{
			var i = invites.FirstOrDefault (o => o.id == c ["invite_id"] && o.invitee == c.Me);
			if (i == null)
				throw new Fail (ErrorCode.GROUP_INVITE_NOT_FOUND);
			invites.Remove (i);
			return i;
		}
	}
}
