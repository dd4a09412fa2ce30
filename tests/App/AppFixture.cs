// Each app test launches the app on the Android stand-in with a fresh data folder; helpers to drive it.
using System;
using System.IO;
using System.Linq;
using AndroidInterface;
using AndroidStandIn;
using Xunit;
using static GamesMedia.Tests.Account;

namespace GamesMedia.Tests.App;

[Collection("server")]
public abstract class AppTest : IDisposable
{
	protected Device device;
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "gamesmedia-app-" + Guid.NewGuid().ToString("N"));

	protected AppTest() => Launch();
	// Starts the app (again) on the same data folder.
	protected void Launch() => device = Device.Launch(typeof(MainActivity).Assembly, dataDir);
	public void Dispose() => device.Dispose();

	// Runs console commands, failing on any the device refuses; returns the last screen.
	protected string Do(params string[] commands)
	{
		string screen = null;
		foreach (string c in commands)
			Assert.False((screen = device.Execute(c)).StartsWith("?? "), c + ": " + screen);
		return screen;
	}
	// Opens a side menu entry, then runs the commands.
	protected string Menu(int entry, params string[] then) => Do(then.Prepend("tap " + entry).Prepend("tap Actionbar_backButton").ToArray());
	protected string Logout() => Menu(1004, "tap settings_logout", "tap logout_button");
	protected BaseFragment Screen => device.Run(() => MainActivity.activity.getCurrentFragment());

	// Registers a new account through the register screen, landing on the overview; returns its name.
	protected string Register()
	{
		string name = NewName();
		Do("tap login_register", "type register_email " + name + "@example.org", "type register_name " + name,
			"type register_password geheim", "type register_repeat geheim", "type register_plz 80331", "tap register_button");
		return name;
	}
}
