// Starts the app on the Android stand-in against one game server stand-in; helpers to drive it.
using System;
using System.IO;
using System.Threading.Tasks;
using System.Text.Json;
using Android.OS;
using AndroidInterface;
using AndroidStandIn;
using GameServer;
using SharedCodeBase.Auth;
using SharedCodeBase.Model;
using SharedCodeBase.Web;
using Xunit;

namespace GamesMedia.Tests.App
{
	public class ServerFixture : IDisposable
	{
		public readonly StandIn server = StandIn.StartAsync().GetAwaiter().GetResult();
		public ServerFixture()
		{
			BaseClient.Instance.ServerURL = server.ServerURL;
			BaseClient.Instance.AuthServer = server.AuthServer;
		}
		public void Dispose() => server.Dispose();
	}

	[CollectionDefinition("app")]
	public class AppCollection : ICollectionFixture<ServerFixture> { }

	/// <summary>One device with a fresh data folder, the app launched on it.</summary>
	public sealed class App : IDisposable
	{
		public readonly Device device;
		public readonly string dataDir = Path.Combine(Path.GetTempPath(), "gamesmedia-app-" + Guid.NewGuid().ToString("N"));

		public App(ServerFixture f, Bundle extras = null, string dir = null)
		{
			dataDir = dir ?? dataDir;
			Directory.CreateDirectory(dataDir);
			string settings = Path.Combine(dataDir, "dalriren-settings.json");
			File.WriteAllText(settings, JsonSerializer.Serialize(new { f.server.ServerURL, f.server.AuthServer }));
			Environment.SetEnvironmentVariable("DALRIREN_SETTINGS", settings);
			device = Device.Launch(typeof(MainActivity).Assembly, dataDir, extras);
		}

		public string Do(params string[] commands)
		{
			string screen = null;
			foreach (string c in commands)
				screen = device.Execute(c);
			return screen;
		}

		public BaseFragment Screen => device.Run(() => MainActivity.activity.getCurrentFragment());

		/// <summary>Registers a new account through the register screen and lands on the overview.</summary>
		public string Register(string name, string password = "geheim")
		{
			Do("tap login_register", "type register_email " + name + "@example.org", "type register_name " + name,
				"type register_password " + password, "type register_repeat " + password, "type register_plz 80331");
			return Do("tap register_button");
		}

		/// <summary>Registers another player, runs calls as him and gives the app its session back.</summary>
		public static T AsOther<T>(Func<User, Task<T>> calls)
		{
			var a = Authentication.Instance;
			var saved = (a.userId, a.authToken, a.email, a.plz, a.authSite);
			try
			{
				return Task.Run(async () =>
				{
					string name = NewName();
					return await calls(await AuthenticationClient.register(name + "@example.org", name, "geheim", "80331"));
				}).GetAwaiter().GetResult();
			}
			finally
			{
				(a.userId, a.authToken, a.email, a.plz, a.authSite) = saved;
			}
		}

		public static string NewName() => "n" + Guid.NewGuid().ToString("N").Substring(0, 7);

		public void Dispose() => device.Dispose();
	}
}
