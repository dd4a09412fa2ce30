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

		[Fact]
		public async Task ProfileAvatarPositionAndQuestions()
		{
			var b = await Register();
			await UserManagementClient.updatePosition(48.37, 10.90); // Augsburg
			var a = await Register();
			Assert.Empty(await UserClient.inRange(50));
			await UserManagementClient.updatePosition(48.14, 11.58); // Munich, about 34 miles away
			Assert.Contains(await UserClient.inRange(50), u => u.userId == b.user.userId);
			Assert.DoesNotContain(await UserClient.inRange(20), u => u.userId == b.user.userId);

			var name = NewName("n");
			await UserManagementClient.updateUserData("n@example.org", name, "", "86150", "");
			Assert.Equal(name, (await AuthenticationClient.auth()).name);
			Assert.Equal("86150", Authentication.Instance.plz);
			var avatar = await UserManagementClient.uploadAvatar(new MemoryStream(new byte[] { 0x89, 0x50, 0x4E, 0x47 }));
			Assert.Equal(4, (await new HttpClient().GetByteArrayAsync(avatar.avatar_url)).Length);

			var categories = await QuestionClient.getCategories();
			Assert.Equal(4, categories.Count);
			await QuestionClient.submitQuestion(categories[0].categoryId, "Wie hoch ist die Zugspitze?", "2962 m", "2713 m", "3798 m");
			Assert.Equal(ErrorCode.GAME_INVALID_QUESTION, await Code(() => QuestionClient.submitQuestion(categories[0].categoryId, "", "a", "b", "c")));
		}
	}
}
