// Player lists, favourites, blocks, profile, position and questions through UserClient, UserManagementClient and QuestionClient.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Web.Account;

namespace GamesMedia.Tests.Web
{
	[Collection("web")]
	public class UserTests
	{
		[Fact]
		public async Task ListsFavouritesAndBlockList()
		{
			var fb = System.Guid.NewGuid().ToString("N");
			var f = await AuthenticationClient.loginFacebook(fb, NewName("f"));
			var b = await Register("findme");
			var a = await Register();
			Assert.Equal(b.user.userId, (await UserClient.findUsers(b.user.name.Substring(2))).Single().userId);
			Assert.Empty(await UserClient.findUsersInGroup(b.user.name, (await GroupClient.createGroup(NewName("G "), false)).groupId));
			Assert.Equal(b.user.userId, (await UserClient.newbies())[0].userId);
			Assert.Equal(f.userId, (await UserClient.fromFacebook(new List<string> { fb })).Single().userId);
			Assert.DoesNotContain(await UserClient.random(), u => u.userId == a.user.userId);
			Assert.NotEmpty(await UserClient.best());

			await ChallengeClient.challenge(f.userId, null);
			Assert.Equal(f.userId, (await UserClient.lastOpponents())[0].userId);

			await UserClient.favoriteUser(b.user.userId);
			Assert.Equal(b.user.userId, (await UserClient.favorites()).Single().userId);
			await UserClient.unfavoriteUser(b.user.userId);
			Assert.Empty(await UserClient.favorites());

			await UserClient.blockUser(b.user.userId);
			Assert.True((await UserClient.blockList()).Single(u => u.userId == b.user.userId).blocked);
			await UserClient.unblockUser(b.user.userId);
			Assert.Empty(await UserClient.blockList());
		}
	}
}
