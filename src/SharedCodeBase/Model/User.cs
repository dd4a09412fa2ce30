// A player as the server describes him, and the signed-in player (me).
using System;
using System.Json;

namespace SharedCodeBase.Model
{
	public class User
	{
		static User current;

		public string userId, name, facebookId, avatar_url;
		public bool premium, guest, blocked;
		public int best_score, group_count;

		public static User me ()
		{
			return current;
		}

		public static void setMe (User user)
		{
			current = user;
		}

		public static User createFromInfo (JsonValue info)
		{
			return info is null ? null : fill (new User (), info);
		}

		protected static T fill<T> (T u, JsonValue info) where T : User
		{
			u.userId = info ["user_id"];
			u.name = info ["name"];
			u.premium = info ["premium"];
			u.guest = info ["guest"];
			u.blocked = info ["blocked"];
			u.best_score = info ["best_score"];
			u.group_count = info ["group_count"];
			u.facebookId = info ["facebook_id"];
			u.avatar_url = info ["avatar_url"];
			return u;
		}
	}

	// A member of a group, as the group's user list carries him.
	public class GroupUser : User
	{
		public static new GroupUser createFromInfo (JsonValue info)
		{
			return info is null ? null : fill (new GroupUser (), info);
		}
	}
}
