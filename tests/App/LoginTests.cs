// [login]: registration, logout, partner login, guest upgrade, Facebook nickname, password reset (target page: ChatTests).
using AndroidInterface;
using SharedCodeBase.Auth;
using Xunit;
using static GamesMedia.Tests.Account;
namespace GamesMedia.Tests.App;

public class LoginTests : AppTest
{
	[Fact]
	public void Register_logout_then_partner_login_with_saved_fields()
	{
		string name = Register();
		// After logout the login screen keeps the name, and the auth token is the empty string.
		Assert.Contains("[login_name] \"" + name + "\"", Logout());
		Assert.Equal("", Authentication.Instance.authToken);

		// A wrong password gives OAUTH_INVALID_PASSWORD. The dialog is closed before the right
		// password is typed.
		Assert.Contains("OAUTH_INVALID_PASSWORD", Do("type login_password falsch", "tap login_button"));
		Do("dialog OK", "type login_password geheim", "tap login_button");
		Assert.IsType<OverviewFragment>(Screen);
		Assert.Equal(name, GameData.user.name);
		// A login with name and password is recorded as the Antenne site.
		Assert.Equal(AuthenticationSite.Antenne, Authentication.Instance.authSite);
	}

	[Fact]
	public void Guest_upgrades_through_the_guest_popup()
	{
		Do("tap login_guest");
		string guestId = GameData.user.userId, name = NewName();
		// As a guest, the groups entry shows the Gastzugang popup. Its OK leads to the register
		// form, where mismatching passwords are rejected first.
		Assert.Contains("Gastzugang", Menu(1001));
		Assert.Contains("Die Passwörter stimmen nicht überein.", Do("dialog OK", "type register_email " + name + "@example.org", "type register_name " + name,
			"type register_password a", "type register_repeat b", "tap register_button"));
		Do("dialog OK", "type register_repeat a", "tap register_button");
		Assert.IsType<OverviewFragment>(Screen);
		Assert.False(GameData.user.guest);
		// The upgraded account keeps the guest's userId and is no longer flagged guest.
		Assert.Equal(guestId, GameData.user.userId);
	}

	[Fact]
	public void Facebook_login_asks_for_a_nickname()
	{
		// A Facebook login first asks for a nickname in an input dialog.
		Assert.Contains("Spitzname", Do("tap login_facebook"));
		Do("type input_dialog_text " + NewName(), "dialog OK");
		Assert.IsType<OverviewFragment>(Screen);
		Assert.Equal(AuthenticationSite.Facebook, Authentication.Instance.authSite);
	}

	[Fact]
	public void Password_reset_for_a_known_mail()
	{
		string name = Register();
		Logout();
		Assert.Contains("Wir haben dir eine E-Mail", Do("tap login_forgot", "type input_dialog_text " + name + "@example.org", "dialog OK"));
	}
}
