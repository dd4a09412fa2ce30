// Account calls through AuthenticationClient and PasswordClient against the server stand-in.
using System;
using System.Threading.Tasks;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Web.Account;

namespace GamesMedia.Tests.Web
{
	[Collection("web")]
	public class AccountTests
	{
		[Fact]
		public async Task RegisterThenPartnerLoginAndAuth()
		{
			var a = await Register();
			Assert.Equal(AuthenticationSite.Antenne, Authentication.Instance.authSite);
			Assert.Equal(ErrorCode.VALIDATION_NICKNAME_EXISTS, await Code(() => AuthenticationClient.register("x@example.org", a.user.name, "pw", "")));
			Authentication.Instance.userId = Authentication.Instance.email = "";

			var me = await AuthenticationClient.login(a.user.name, "pw");
			Assert.Equal(a.user.userId, me.userId);
			Assert.Equal(a.user.userId, Authentication.Instance.userId);
			Assert.Equal(a.user.name + "@example.org", Authentication.Instance.email);
			Assert.Equal(a.user.name, (await AuthenticationClient.auth()).name);
			Assert.Equal("80331", Authentication.Instance.plz);

			await PasswordClient.requestReset(a.user.name + "@example.org");
			Assert.Equal(ErrorCode.AUTH_USER_NOT_FOUND, await Code(() => PasswordClient.requestReset("nobody@example.org")));
		}

		[Fact]
		public async Task GuestBecomesPartnerAccount()
		{
			var guest = await AuthenticationClient.guestLogin();
			Assert.True(guest.guest);
			Assert.Equal(AuthenticationSite.Guest, Authentication.Instance.authSite);

			var name = NewName("g");
			var migrated = await AuthenticationClient.registerGuest(name + "@example.org", name, "pw2", "80331");
			Assert.Equal(guest.userId, migrated.userId);
			Assert.False(migrated.guest);
			Assert.Equal(AuthenticationSite.Antenne, Authentication.Instance.authSite);
			Assert.Equal(guest.userId, (await AuthenticationClient.login(name, "pw2")).userId);
		}

		[Fact]
		public async Task FacebookTokenMapsToOneUser()
		{
			var token = Guid.NewGuid().ToString("N");
			Assert.Equal(ErrorCode.OAUTH_NEEDS_NICKNAME, await Code(() => AuthenticationClient.loginFacebook(token)));
			var first = await AuthenticationClient.loginFacebook(token, NewName("f"));
			Assert.Equal(token, first.facebookId);
			Assert.Equal(AuthenticationSite.Facebook, Authentication.Instance.authSite);
			Assert.Equal(first.userId, (await AuthenticationClient.loginFacebook(token)).userId);
		}

		[Fact]
		public async Task LogoutForgetsTheToken()
		{
			var a = await Register();
			await AuthenticationClient.GCM_PushToken("gcm-1", true, 2);
			await AuthenticationClient.logout(null, "gcm-1");
			Assert.Equal("", Authentication.Instance.authToken);
			Assert.Equal(AuthenticationSite.Guest, Authentication.Instance.authSite);
			a.As();
			Assert.Equal(ErrorCode.AUTH_INVALID_TOKEN, await Code(() => AuthenticationClient.auth()));
		}
	}
}
