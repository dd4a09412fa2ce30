// A group of players, and an invitation into one.
using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;

namespace SharedCodeBase.Model
{
	public class Group
	{
		public string groupId, name;
		public bool isPrivate;
		public User admin;
		/// <summary>
		/// Members are parsed as GroupUser, one per array entry, in array order.
		/// </summary>
		public List<GroupUser> users;

		public static Group createFromInfo (JsonValue info)
		{
			// A null info yields null; nested group fields, such as the group of an invite, depend
			// on this.
			if (info is null)
				return null;
			return new Group {
				groupId = info ["group_id"],
				name = info ["name"],
				isPrivate = info ["private"],
				admin = User.createFromInfo (info ["admin"]),
				users = ((JsonArray)info ["users"]).Select (GroupUser.createFromInfo).ToList ()
			};
		}

		public static List<Group> createListFromInfo (JsonValue info)
		{
			return ((JsonArray)info).Select (createFromInfo).ToList ();
		}
	}

	public class GroupInvite
	{
		public string inviteId;
		public Group group;
		public User sender;

		/// <summary>
		/// The group and the sender go through their own factories, so a null in either field stays
		/// null here.
		/// </summary>
		public static GroupInvite createFromInfo (JsonValue info)
		{
			return new GroupInvite {
				inviteId = info ["invite_id"],
				group = Group.createFromInfo (info ["group"]),
				sender = User.createFromInfo (info ["sender"])
			};
		}

		public static List<GroupInvite> createListFromInfo (JsonValue info)
		{
			return ((JsonArray)info).Select (createFromInfo).ToList ();
		}
	}
}
