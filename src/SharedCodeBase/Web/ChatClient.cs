// Web client of the chat between two players and of a group's chat; lists come newest first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SharedCodeBase.Model;

namespace SharedCodeBase.Web
{
	public class ChatClient
	{
		/// <summary>
		/// offset and limit are passed on as the strings given, and markRead is sent as "1" or "0".
		/// </summary>
		public static async Task<List<Message>> getChat (string userId, string offset, string limit, bool markRead)
		{
			var args = new Dictionary<string, string> {
				{ "user_id", userId }, { "offset", offset }, { "limit", limit }, { "mark_read", markRead ? "1" : "0" }
			};
			var resp = await BaseClient.Instance.postAuthed ("ws/chat/list", args);
			return Message.createListFromInfo (resp ["messages"]);
		}

		/// <summary>
		/// Unlike getChat, this call sends no mark_read flag.
		/// </summary>
		public static async Task<List<Message>> getGroupChat (string groupId, string offset, string limit)
		{
			var args = new Dictionary<string, string> { { "group_id", groupId }, { "offset", offset }, { "limit", limit } };
			var resp = await BaseClient.Instance.postAuthed ("ws/chat/group/list", args);
			return Message.createListFromInfo (resp ["messages"]);
		}

		public static Task<Message> sendMessage (string userId, string text)
		{
			return send ("ws/chat/send", new Dictionary<string, string> { { "user_id", userId }, { "text", text } });
		}

		public static Task<Message> sendGroupMessage (string groupId, string text)
		{
			return send ("ws/chat/group/send", new Dictionary<string, string> { { "group_id", groupId }, { "text", text } });
		}

		// The PNG goes base64-encoded in the "image" field.
		public static Task<Message> sendMessageWithImage (string userId, string text, MemoryStream png)
		{
			// ToArray takes the stream's whole contents, whatever its current position, and they
			// are base64-encoded. The message goes to the same path as a plain text message, with
			// the image as an extra field.
			return send ("ws/chat/send", new Dictionary<string, string> {
				{ "user_id", userId }, { "text", text }, { "image", Convert.ToBase64String (png.ToArray ()) }
			});
		}

		public static async Task<int> checkGroupChat (string groupId)
		{
			var resp = await BaseClient.Instance.postAuthed ("ws/chat/group/check", new Dictionary<string, string> { { "group_id", groupId } });
			// Only the reply's count field is returned, converted implicitly to int.
			return resp ["count"];
		}

		static async Task<Message> send (string path, Dictionary<string, string> args)
		{
			// Every send path goes through here: the post carries the auth token, and the reply's
			// message field is parsed into the Message that the public send methods return.
			var resp = await BaseClient.Instance.postAuthed (path, args);
			return Message.createFromInfo (resp ["message"]);
		}
	}
}
