// [host]: the app starts through StarterActivity on the login screen; back offers to exit.
using AndroidInterface;
using SharedCodeBase.Web;
using Xunit;
namespace GamesMedia.Tests.App;

public class HostTests : AppTest
{
	[Fact]
	public void Starts_on_login_with_settings_loaded_and_shop_connected()
	{
		// The URLs are blanked so that the relaunch has to set them again; the next assertion
		// checks they match the test server.
		BaseClient.Instance.ServerURL = BaseClient.Instance.AuthServer = "";
		Launch();
		Assert.IsType<MainActivity>(device.CurrentActivity);
		Assert.Equal((ServerFixture.server.ServerURL, ServerFixture.server.AuthServer), (BaseClient.Instance.ServerURL, BaseClient.Instance.AuthServer));
		Assert.IsType<LoginFragment>(Screen);
		Assert.True(device.Run(() => MainActivity.shop != null && MainActivity.shop.available()));
	}

	[Fact]
	public void Back_on_login_shows_exit_popup_and_ok_finishes()
	{
		// Back on the login screen asks before exiting, and OK finishes the activity.
		Assert.Contains("Möchtest du die App wirklich beenden?", Do("back"));
		Do("dialog OK");
		Assert.True(device.Finished);
	}
}
