// [host]: the app starts through StarterActivity on the login screen; back offers to exit.
using AndroidInterface;
using SharedCodeBase.Web;
using Xunit;

namespace GamesMedia.Tests.App
{
	[Collection("app")]
	public class HostTests
	{
		readonly ServerFixture f;
		public HostTests(ServerFixture f) { this.f = f; }

		[Fact]
		public void Starts_on_login_with_settings_loaded_and_shop_connected()
		{
			using var app = new App(f);
			Assert.IsType<MainActivity>(app.device.CurrentActivity);
			Assert.Equal(f.server.ServerURL, BaseClient.Instance.ServerURL);
			Assert.Equal(f.server.AuthServer, BaseClient.Instance.AuthServer);
			Assert.IsType<LoginFragment>(app.Screen);
			Assert.True(app.device.Run(() => MainActivity.shop != null && MainActivity.shop.available()));
		}

		[Fact]
		public void Back_on_login_shows_exit_popup_and_ok_finishes()
		{
			using var app = new App(f);
			Assert.Contains("Möchtest du die App wirklich beenden?", app.Do("back"));
			app.Do("dialog OK");
			Assert.True(app.device.Finished);
		}
	}
}
