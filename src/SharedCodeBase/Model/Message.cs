// A chat message and a question category.
using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;

namespace SharedCodeBase.Model
{
	public class Message
	{
		public string messageID, text, location, image_url;
		public User user;
		public DateTime time;

		public static Message createFromInfo (JsonValue info)
		{
			return new Message {
				messageID = info ["message_id"],
				user = User.createFromInfo (info ["user"]),
				text = info ["text"],
				time = ((DateTime)info ["time"]).ToUniversalTime (),
				location = info ["location"],
				image_url = info ["image_url"]
			};
		}

		public static List<Message> createListFromInfo (JsonValue info)
		{
			return ((JsonArray)info).Select (createFromInfo).ToList ();
		}
	}

	public class Category
	{
		public string categoryId, name;

		public static List<Category> createListFromInfo (JsonValue info)
		{
			// Categories are built inline from category_id and name, since this type has no
			// single-item factory.
			return ((JsonArray)info).Select (c => new Category { categoryId = c ["category_id"], name = c ["name"] }).ToList ();
		}
	}
}
