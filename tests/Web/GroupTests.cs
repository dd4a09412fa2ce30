// Group, invitation and chat calls through GroupClient and ChatClient against the server stand-in.
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Web.Account;

namespace GamesMedia.Tests.Web
{
	[Collection("web")]
	public class GroupTests
	{
		[Fact]
		public async Task CreateInviteAcceptKickJoinLeave()
		{
			var b = await Register();
			var c = await Register();
			var a = await Register();
			var name = NewName("Stammtisch ");
			var g = await GroupClient.createGroup(name, true);
			Assert.Equal(a.user.userId, g.admin.userId);
			Assert.Equal(new[] { a.user.userId }, g.users.Select(u => u.userId));
			Assert.Equal(ErrorCode.GROUP_EXISTS, await Code(() => GroupClient.createGroup(name, false)));
			Assert.Equal(2, (await AuthenticationClient.auth()).group_count);
			await GroupClient.sendInvite(g.groupId, b.user.userId);

			b.As();
			Assert.Equal(ErrorCode.GROUP_NOT_ADMIN, await Code(() => GroupClient.edit(g.groupId, name, false)));
			var invite = (await GroupClient.getInvites()).Single();
			Assert.Equal(a.user.userId, invite.sender.userId);
			await GroupClient.acceptInvite(invite.inviteId);
			Assert.Contains(await GroupClient.myGroups(), x => x.groupId == g.groupId);

			c.As();
			Assert.Equal(ErrorCode.GROUP_IS_PRIVATE, await Code(() => GroupClient.joinGroup(g.groupId)));

			a.As();
			Assert.Equal(2, (await GroupClient.commonGroups(b.user.userId)).Count);
			await GroupClient.kickFromGroup(g.groupId, b.user.userId);
			Assert.False((await GroupClient.edit(g.groupId, name, false)).isPrivate);

			c.As();
			Assert.Equal(2, (await GroupClient.joinGroup(g.groupId)).users.Count);
			Assert.Contains(await GroupClient.findGroups(name.Substring(3)), x => x.groupId == g.groupId);
			await GroupClient.leaveGroup(g.groupId);
			Assert.Equal(new[] { a.user.userId }, (await GroupClient.showGroup(g.groupId)).users.Select(u => u.userId));
			var bayern = (await GroupClient.myGroups()).Single();
			Assert.Equal(ErrorCode.GROUP_CANNOT_LEAVE_BAYERN, await Code(() => GroupClient.leaveGroup(bayern.groupId)));
			Assert.Equal(ErrorCode.GROUP_NOT_FOUND, await Code(() => GroupClient.showGroup("none")));
		}
	}
}
