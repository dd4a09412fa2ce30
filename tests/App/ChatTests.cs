// [chat]: user and group chat (its news icon), image messages, challenge from a message, interstitial, removal from a group.
using System.IO;
using System.Threading.Tasks;
using AndroidInterface;
using SharedCodeBase.Model;
using SharedCodeBase.Utilities;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Account;

namespace GamesMedia.Tests.App;

public class ChatTests : AppTest
{
	/// <summary>
	/// Opens the chat with one user by writing ChatFragment's static fields and switching to
	/// fragment 19. grp and game are cleared so that values left over from an earlier open do not
	/// carry into this chat.
	/// </summary>
	void Open(User user)
	{
		device.Run(() => { ChatFragment.user = user; ChatFragment.grp = null; ChatFragment.game = null; BaseFragment.changeFragment(19); });
		device.Screen(); // draws the list, which loads its images
	}

	[Fact]
	public void User_chat_from_a_notification_exchanges_messages_and_challenges_from_one()
	{
		Register();
		string me = GameData.user.userId;
		// The other account sends "Hallo" to the registered user and hands back its account, so
		// o.user names the sender seen in the chat list.
		var o = Other(async a => { await ChatClient.sendMessage(me, "Hallo"); return a; });
		Do("push type=chat_message sender_id=" + o.user.userId + " text=Hallo");
		// another sender: a notification of its own; the older one still opens its chat
		Assert.Contains("++ notification 1: ", Do("push type=chat_message sender_id=" + me + " text=Servus"));
		// Opening the first notification leads through the login screen, hence the login tap,
		// before o's chat shows with Hallo at row 0.
		string screen = Do("notification 0", "tap login_button");
		Assert.Contains("lvChatList: 0 \"" + o.user.name + " / Hallo", screen);

		Do("tap ibSend"); // empty: sends nothing
		// The number of sends left until the interstitial counter reaches a multiple of 5. With a
		// counter of 3, n is 5 - 3 = 2; with a counter of 0 or 5, n is 5.
		int n = 5 - Settings.Instance.chatInterstitialCounter % 5;
		for (int i = 1; i <= n; i++)
		{
			Do("type etTextBox m" + i, "tap ibSend");
			// The interstitial appears only on the nth send, never on the sends before it.
			Assert.Equal(i == n ? 1 : 0, device.Interstitials.Count);
		}
		// getChat returns the newest first, so m{n} is at index 0 and Hallo is at index n. That
		// holds only because the empty send added nothing; one extra message would push Hallo to n
		// + 1.
		var list = Other(_ => ChatClient.getChat(me, "0", "50", true), o);
		Assert.Equal(new[] { "m" + n, "Hallo" }, new[] { list[0].text, list[n].text });

		Other(_ => ChatClient.sendMessage(me, "Spielen?"), o);
		Do("back");
		Open(o.user);
		// The app's list runs oldest first: Hallo is row 0, m1…mn are rows 1…n, and the reloaded
		// "Spielen?" is row n + 1. With n = 2, "Spielen?" is row 3.
		screen = Do("item lvChatList 0 rlChallenge");
		Assert.Contains(n + 1 + " \"" + o.user.name + " / Spielen?", screen);
		Assert.Contains("Deine Herausforderung wurde verschickt.", screen);
	}

	[Fact]
	public void Image_message_is_previewed_sent_and_shown_from_its_url()
	{
		Register();
		var o = Other(Task.FromResult).user;
		Open(o);
		string png = Path.Combine(dataDir, "p.png");
		File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 3, 32, 0, 0, 2, 88 });
		// Emptied so that, after sending, the single entry left in images is the sent picture's
		// url.
		ChatFragment.images.Clear();
		string screen = Do("tap ibPhoto", "pick " + png);
		Assert.Contains("[ivImagePreview]", screen);
		Do("tap ibSend");
		string url = Assert.Single(ChatFragment.images).Key;
		// Cleared again, so reopening the chat must load the picture from its url rather than
		// reuse the entry from sending.
		ChatFragment.images.Clear();
		Do("back");
		Open(o);
		// Waits until the image load has finished before its height is read.
		device.WaitIdle();
		Assert.Equal(300, ChatFragment.images[url].Height);
	}

	[Fact]
	public async Task Group_chat_shows_news_until_read_sends_and_opens_screen_23_once_removed()
	{
		Register();
		var o = Other(Task.FromResult);
		var g = Other(_ => GroupClient.createGroup(NewName(), false), o);
		// Joins as the registered user, so that user is a member when o writes to the group.
		await GroupClient.joinGroup(g.groupId);
		Other(_ => ChatClient.sendGroupMessage(g.groupId, "Hallo"), o);
		device.Run(() => { GroupDetailFragment.group = g; BaseFragment.changeFragment((int)SideMenuActions.GROUP_DETAIL); });
		Assert.Contains("[Actionbar_rightButton] icon_chat_new", device.Screen());
		Assert.Contains(" / Servus", Do("tap Actionbar_rightButton", "type etTextBox Servus", "tap ibSend"));
		Assert.Contains("[Actionbar_rightButton] icon_chat\n", Do("back")); // read, and my own message is no news
		// From o's side, the check counts 1, the Servus just sent by the registered user.
		Assert.Equal(1, Other(_ => ChatClient.checkGroupChat(g.groupId), o));
		Do("tap Actionbar_rightButton");

		Other(async _ => { await GroupClient.kickFromGroup(g.groupId, GameData.user.userId); return 0; }, o);
		// The kick is not shown yet; only this send, made after removal, takes the app to
		// DeleteFromGroupFragment.
		Do("type etTextBox Hallo", "tap ibSend");
		Assert.IsType<DeleteFromGroupFragment>(Screen);
		Do("dialog OK", "back");
		Assert.IsType<GroupOverviewFragment>(Screen);
	}
}
