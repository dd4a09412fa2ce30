// [settings]: settings menu, account settings (profile, partner password change, sound), avatar.
using System.IO;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using AndroidInterface;
using SharedCodeBase.Auth;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class SettingsTests
	{
		readonly ServerFixture f;
		public SettingsTests(ServerFixture f) { this.f = f; }

		static readonly string[] account = { "tap Actionbar_backButton", "tap 1004", "tap settings_account" };

		[Fact]
		public void Partner_changes_profile_and_password_then_logs_in_with_it()
		{
			using var app = new App(f);
			app.Register(App.NewName());
			string name = App.NewName();
			app.Do(account);
			app.Do("type signUpEmailEditText " + name, "type signup_city_edit_text 12345", "type signUpPasswordEditText neu",
				"type signup_repeat_password_edit_text neu", "tap signUpButton", "type input_dialog_text geheim");
			Assert.Contains("Gespeichert: Deine Daten wurden gespeichert.", app.Do("dialog OK"));
			Assert.IsType<OverviewFragment>(app.Screen);

			app.Do("dialog OK", "tap Actionbar_backButton", "tap 1004", "tap settings_logout", "tap logout_button", "type login_password neu", "tap login_button");
			Assert.IsType<OverviewFragment>(app.Screen);
			Assert.Equal(name, GameData.user.name);
			Assert.Equal("12345", Authentication.Instance.plz);
		}

		[Fact]
		public void Mismatch_empty_and_wrong_old_password_change_nothing()
		{
			using var app = new App(f);
			string name = App.NewName();
			app.Register(name);
			app.Do(account);
			app.Do("type signUpEmailEditText x" + name, "type signUpPasswordEditText a", "type signup_repeat_password_edit_text b");
			Assert.Contains("Die Passwörter stimmen nicht überein.", app.Do("tap signUpButton"));
			Assert.Contains("Altes Passwort", app.Do("dialog OK", "type signup_repeat_password_edit_text a", "tap signUpButton"));
			Assert.Contains("Bitte gib dein altes Passwort ein.", app.Do("dialog OK"));
			Assert.Contains("OAUTH_INVALID_PASSWORD", app.Do("dialog OK", "tap signUpButton", "type input_dialog_text falsch", "dialog OK"));
			Assert.IsType<AccountSettingsFragment>(app.Screen);
			Assert.Equal(name, GameData.user.name);
		}

		[Fact]
		public void Facebook_saves_without_password_and_sound_off_is_silent()
		{
			using var app = new App(f);
			app.Do("tap login_facebook", "type input_dialog_text Fb" + App.NewName(), "dialog OK");
			app.Do(account);
			Assert.Contains("\"Ton aus\"", app.Do("tap sound_toggle"));
			app.device.Run(() => AudioManager.StartPlayer(AudioManager.RICHTIG));
			Assert.Empty(app.device.Sounds);

			string name = App.NewName();
			app.Do("tap sound_toggle", "type signUpEmailEditText " + name, "type signUpPasswordEditText a", "type signup_repeat_password_edit_text b");
			Assert.Contains("Gespeichert", app.Do("tap signUpButton"));
			Assert.Equal(name, GameData.user.name);
			app.device.Run(() => AudioManager.StartPlayer(AudioManager.RICHTIG));
			Assert.Single(app.device.Sounds);
		}

		[Fact]
		public void Avatar_from_a_picked_png_and_the_guest_popup()
		{
			using (var guest = new App(f))
			{
				guest.Do("tap login_guest");
				Assert.Contains("Gastzugang", guest.Do("tap Actionbar_backButton", "tap 1007"));
				Assert.IsType<OverviewFragment>(guest.Screen);
			}
			using var app = new App(f);
			app.Register(App.NewName());
			string png = Path.Combine(app.dataDir, "a.png");
			File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 144, 0, 0, 1, 44 });
			app.Do("tap Actionbar_backButton", "tap 1007", "tap avatar_pick");
			Assert.Equal(Permission.Denied, ContextCompat.CheckSelfPermission(MainActivity.activity, Android.Manifest.Permission.ReadExternalStorage));
			app.Do("pick " + png);

			var shown = (BitmapDrawable)app.device.Run(() => app.Screen.View.FindViewById<AvatarView>(Resource.Id.avatar_image).Drawable);
			Assert.Equal((200, 150), (shown.Bitmap.Width, shown.Bitmap.Height));
		}
	}
}
