// [chat]: user and group chat, image messages, challenge from a message, interstitial, removal from a group.
using System;
using System.IO;
using System.Threading.Tasks;
using AndroidInterface;
using SharedCodeBase.Auth;
using SharedCodeBase.Model;
using SharedCodeBase.Utilities;
using SharedCodeBase.Web;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class ChatTests
	{
		readonly ServerFixture f;
		public ChatTests(ServerFixture f) { this.f = f; }

		// Runs calls with another player's session.
		static T As<T>(string token, Func<Task<T>> calls)
		{
			var a = Authentication.Instance; string t = a.authToken;
			a.authToken = token;
			try { return Task.Run(calls).GetAwaiter().GetResult(); } finally { a.authToken = t; }
		}

		static (User u, string token) Other(Func<User, Task> calls) =>
			App.AsOther(async u => { await calls(u); return (u, Authentication.Instance.authToken); });

		static string Open(App app, User user, Group grp)
		{
			app.device.Run(() => { ChatFragment.user = user; ChatFragment.grp = grp; ChatFragment.game = null; BaseFragment.changeFragment(19); });
			return app.device.Screen();
		}

		[Fact]
		public void User_chat_from_a_notification_exchanges_messages_and_challenges_from_one()
		{
			using var app = new App(f);
			app.Register(App.NewName());
			string me = GameData.user.userId;
			var (o, token) = Other(u => ChatClient.sendMessage(me, "Hallo"));
			string screen = app.Do("push type=chat_message sender_id=" + o.userId + " text=Hallo", "notification 0", "tap login_button");
			Assert.Contains("lvChatList: 0 \"" + o.name + " / Hallo", screen);

			app.Do("tap ibSend"); // empty: sends nothing
			int n = 5 - Settings.Instance.chatInterstitialCounter % 5;
			for (int i = 1; i <= n; i++)
			{
				app.Do("type etTextBox m" + i, "tap ibSend");
				Assert.Equal(i == n ? 1 : 0, app.device.Interstitials.Count);
			}
			var list = As(token, () => ChatClient.getChat(me, "0", "50", true));
			Assert.Equal(new[] { "m" + n, "Hallo" }, new[] { list[0].text, list[n].text });

			As(token, () => ChatClient.sendMessage(me, "Spielen?"));
			app.Do("back");
			Open(app, o, null);
			screen = app.Do("item lvChatList 0 rlChallenge");
			Assert.Contains(n + 1 + " \"" + o.name + " / Spielen?", screen);
			Assert.Contains("Deine Herausforderung wurde verschickt.", screen);
			Assert.Contains("CHALLENGE_EXISTS", app.Do("dialog OK", "item lvChatList 0 rlChallenge"));
		}

		[Fact]
		public void Image_message_is_previewed_sent_and_shown_from_its_url()
		{
			using var app = new App(f);
			app.Register(App.NewName());
			var (o, _) = Other(u => Task.CompletedTask);
			Open(app, o, null);
			string png = Path.Combine(app.dataDir, "p.png");
			File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 3, 32, 0, 0, 2, 88 });
			ChatFragment.images.Clear();
			string screen = app.Do("tap ibPhoto", "pick " + png);
			Assert.Contains("[ivImagePreview]", screen);
			Assert.DoesNotContain("lvChatList", screen);
			app.Do("tap ibSend");
			string url = Assert.Single(ChatFragment.images).Key;
			ChatFragment.images.Clear();
			app.Do("back");
			Open(app, o, null);
			app.device.WaitIdle();
			Assert.Equal(300, ChatFragment.images[url].Height);
		}

		[Fact]
		public async Task Group_chat_sends_and_opens_screen_23_once_removed()
		{
			using var app = new App(f);
			app.Register(App.NewName());
			Group g = null;
			var (_, token) = Other(async u => g = await GroupClient.createGroup(App.NewName(), false));
			await GroupClient.joinGroup(g.groupId);
			Open(app, null, g);
			Assert.Contains(" / Servus", app.Do("type etTextBox Servus", "tap ibSend"));
			Assert.Equal(1, As(token, () => ChatClient.checkGroupChat(g.groupId)));

			As(token, async () => { await GroupClient.kickFromGroup(g.groupId, GameData.user.userId); return 0; });
			app.Do("type etTextBox Hallo", "tap ibSend");
			Assert.IsType<DeleteFromGroupFragment>(app.Screen);
			app.Do("dialog OK", "back");
			Assert.IsType<GroupOverviewFragment>(app.Screen);
		}
	}
}
