// [login]: registration, logout, partner login, guest upgrade, Facebook nickname, password reset, target page.
using Android.OS;
using AndroidInterface;
using SharedCodeBase.Auth;
using SharedCodeBase.Model;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class LoginTests
	{
		readonly ServerFixture f;
		public LoginTests(ServerFixture f) { this.f = f; }

		[Fact]
		public void Register_logout_then_partner_login_with_saved_fields()
		{
			using var app = new App(f);
			string name = App.NewName();
			app.Register(name);
			Assert.IsType<OverviewFragment>(app.Screen);

			Assert.Contains("[login_name] \"" + name + "\"", app.Do("tap Actionbar_backButton", "tap 1004", "tap settings_logout", "tap logout_button"));
			Assert.IsType<LoginFragment>(app.Screen);
			Assert.Equal("", Authentication.Instance.authToken);

			string screen = app.Do("type login_password falsch", "tap login_button");
			Assert.Contains("OAUTH_INVALID_PASSWORD", screen);
			Assert.IsType<LoginFragment>(app.Screen);

			app.Do("dialog OK", "type login_password geheim", "tap login_button");
			Assert.IsType<OverviewFragment>(app.Screen);
			Assert.Equal(name, GameData.user.name);
			Assert.Equal(AuthenticationSite.Antenne, Authentication.Instance.authSite);
		}

		[Fact]
		public void Guest_upgrades_through_the_guest_popup()
		{
			using var app = new App(f);
			app.Do("tap login_guest");
			string guestId = GameData.user.userId;
			Assert.Contains("Gastzugang", app.Do("tap Actionbar_backButton", "tap 1001"));
			app.Do("dialog OK");
			string name = App.NewName();
			Assert.Contains("Die Passwörter stimmen nicht überein.", app.Do("type register_email " + name + "@example.org", "type register_name " + name, "type register_password a", "type register_repeat b", "tap register_button"));
			app.Do("dialog OK", "type register_repeat a", "tap register_button");
			Assert.IsType<OverviewFragment>(app.Screen);
			Assert.False(GameData.user.guest);
			Assert.Equal(guestId, GameData.user.userId);
		}

		[Fact]
		public void Facebook_login_asks_for_a_nickname()
		{
			using var app = new App(f);
			Assert.Contains("Spitzname", app.Do("tap login_facebook"));
			app.Do("type input_dialog_text Fb" + App.NewName(), "dialog OK");
			Assert.IsType<OverviewFragment>(app.Screen);
			Assert.Equal(AuthenticationSite.Facebook, Authentication.Instance.authSite);
		}

		[Fact]
		public void Password_reset_for_a_known_and_an_unknown_mail()
		{
			using var app = new App(f);
			string name = App.NewName();
			app.Register(name);
			app.Do("tap Actionbar_backButton", "tap 1004", "tap settings_logout", "tap logout_button");
			Assert.Contains("Wir haben dir eine E-Mail", app.Do("tap login_forgot", "type input_dialog_text " + name + "@example.org", "dialog OK"));
			Assert.Contains("AUTH_USER_NOT_FOUND", app.Do("dialog OK", "tap login_forgot", "type input_dialog_text x" + name + "@example.org", "dialog OK"));
		}

		[Fact]
		public void Login_opens_the_chat_a_notification_names()
		{
			Bundle extras = new Bundle();
			extras.PutInt("target_page", 19);
			extras.PutString("sender_id", "42");
			extras.PutString("user_name", "Max");
			using var app = new App(f, extras);
			app.Do("tap login_guest");
			Assert.IsType<ChatFragment>(app.Screen);
			Assert.Equal("42", ChatFragment.user.userId);
			Assert.Equal("Max", ChatFragment.user.name);
		}
	}
}
