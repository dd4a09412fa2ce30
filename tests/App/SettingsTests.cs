// [settings]: settings menu, account settings (profile, partner password change, sound), avatar.
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using AndroidInterface;
using SharedCodeBase.Auth;
using Xunit;
using static GamesMedia.Tests.Account;

namespace GamesMedia.Tests.App;

/// <summary>
/// Drives the account settings screens. One test changes the profile and password, confirmed
/// through the input dialog. Another runs the error paths, which must leave the name unchanged. A
/// Facebook account saves without passwords while the sound toggle mutes playback, and the last
/// test sets an avatar picked from a PNG. OpenAccount opens the account entry of the settings menu
/// and then runs the given steps. The tests share one device and session, so each starts by
/// registering or logging in.
/// </summary>
public class SettingsTests : AppTest
{
	string OpenAccount(params string[] then) => Menu(1004, then.Prepend("tap settings_account").ToArray());

	[Fact]
	public void Partner_changes_profile_and_password_then_logs_in_with_it()
	{
		Register();
		string name = NewName();
		OpenAccount("type signUpEmailEditText " + name, "type signup_city_edit_text 12345", "type signUpPasswordEditText neu",
			"type signup_repeat_password_edit_text neu", "tap signUpButton", "type input_dialog_text geheim");
		Assert.Contains("Gespeichert: Deine Daten wurden gespeichert.", Do("dialog OK"));
		Assert.IsType<OverviewFragment>(Screen);

		Do("dialog OK");
		Logout();
		// Only the new password is typed at login. The assertions then check that the new name and
		// the 12345 entry came back with the session.
		Do("type login_password neu", "tap login_button");
		Assert.Equal(name, GameData.user.name);
		Assert.Equal("12345", Authentication.Instance.plz);
	}

	[Fact]
	public void Mismatch_empty_and_wrong_old_password_and_a_taken_name_change_nothing()
	{
		string name = Register();
		Assert.Contains("Die Passwörter stimmen nicht überein.", OpenAccount("type signUpEmailEditText x" + name,
			"type signUpPasswordEditText a", "type signup_repeat_password_edit_text b", "tap signUpButton"));
		Assert.Contains("Altes Passwort", Do("dialog OK", "type signup_repeat_password_edit_text a", "tap signUpButton"));
		Assert.Contains("Bitte gib dein altes Passwort ein.", Do("dialog OK"));
		Assert.Contains("OAUTH_INVALID_PASSWORD", Do("dialog OK", "tap signUpButton", "type input_dialog_text falsch", "dialog OK"));
		// Other runs as a freshly registered player and returns his name, then restores this
		// session, so the rename collides with a name that exists.
		string taken = Other(a => Task.FromResult(a.user.name));
		string screen = Do("dialog OK", "type signUpEmailEditText " + taken, "tap signUpButton", "type input_dialog_text geheim", "dialog OK");
		Assert.Contains("VALIDATION_NICKNAME_EXISTS", screen);
		Assert.DoesNotContain("Gespeichert", screen);
		Assert.IsType<AccountSettingsFragment>(Screen);
		Assert.Equal(name, GameData.user.name);
	}

	[Fact]
	public void Facebook_saves_without_password_and_sound_off_is_silent()
	{
		Do("tap login_facebook", "type input_dialog_text " + NewName(), "dialog OK");
		Assert.Contains("\"Ton aus\"", OpenAccount("tap sound_toggle"));
		// With sound off, StartPlayer must record nothing on the device. After toggling it back
		// on, one call yields exactly one sound and one player.
		device.Run(() => AudioManager.StartPlayer(AudioManager.RICHTIG));
		Assert.Empty(device.Sounds);

		string name = NewName();
		// Passwords "a" and "b" do not match, yet the save succeeds, which shows a Facebook
		// account skips the password fields.
		Assert.Contains("Gespeichert", Do("tap sound_toggle", "type signUpEmailEditText " + name, "type signUpPasswordEditText a",
			"type signup_repeat_password_edit_text b", "tap signUpButton"));
		Assert.Equal(name, GameData.user.name);
		device.Run(() => AudioManager.StartPlayer(AudioManager.RICHTIG));
		Assert.Single(device.Sounds);
		Assert.Single(device.Players);
	}

	[Fact]
	public void Avatar_from_a_picked_png_is_shown_scaled()
	{
		Register();
		string png = Path.Combine(dataDir, "a.png");
		File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 144, 0, 0, 1, 44 });
		Menu(1007, "tap avatar_pick");
		// Read permission stays denied, so the pick has to work without it.
		Assert.Equal(Permission.Denied, ContextCompat.CheckSelfPermission(MainActivity.activity, Android.Manifest.Permission.ReadExternalStorage));
		Do("pick " + png);
		var shown = (BitmapDrawable)device.Run(() => Screen.View.FindViewById<AvatarView>(Resource.Id.avatar_image).Drawable);
		Assert.Equal((200, 150), (shown.Bitmap.Width, shown.Bitmap.Height));
	}
}
