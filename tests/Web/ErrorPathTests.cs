// The error paths the clients rest on: a partner error's code, a reply without its "users" array, a server that never answers.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SharedCodeBase.Web;
using Xunit;
using static GamesMedia.Tests.Web.Account;

namespace GamesMedia.Tests.Web
{
	[Collection("web")]
	public class ErrorPathTests
	{
		[Fact]
		public async Task WrongPartnerPasswordGivesItsCode()
		{
			var a = await Register();
			Assert.Equal(ErrorCode.OAUTH_INVALID_PASSWORD, await Code(() => AuthenticationClient.login(a.user.name, "wrong")));
			var token = await AuthenticationClient.antenneLogin(a.user.name, "pw");
			Assert.Equal(ErrorCode.OAUTH_INVALID_PASSWORD, await Code(() => AuthenticationClient.antenneChangePW(token, "wrong", "new")));
		}

		[Fact]
		public async Task MissingUsersArrayThrowsNullReference()
		{
			await OnFakeServer("{\"users\":null}", () => Assert.ThrowsAsync<NullReferenceException>(() => UserClient.findUsers("x")));
		}

		[Fact]
		public async Task SilentServerGivesTimeout()
		{
			BaseClient.Instance.Timeout = TimeSpan.FromSeconds(1);
			try {
				await OnFakeServer(null, async () => Assert.Equal(ErrorCode.TIMEOUT, await Code(() => GameClient.getGames())));
			} finally {
				BaseClient.Instance.Timeout = TimeSpan.FromSeconds(30);
			}
		}

		/// <summary>Runs the check against a local socket that answers one request with the reply, or never when it is null.</summary>
		static async Task OnFakeServer(string reply, Func<Task> check)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var server = BaseClient.Instance.ServerURL;
			BaseClient.Instance.ServerURL = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
			var answer = Task.Run(async () => {
				using (var client = await listener.AcceptTcpClientAsync()) {
					var stream = client.GetStream();
					var request = new StringBuilder();
					var buffer = new byte[4096];
					while (!request.ToString().Contains("\r\n\r\n"))
						request.Append(Encoding.ASCII.GetString(buffer, 0, await stream.ReadAsync(buffer)));
					if (reply == null)
						await Task.Delay(TimeSpan.FromSeconds(5));
					else
						await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nConnection: close\r\nContent-Length: " + reply.Length + "\r\n\r\n" + reply));
				}
			});
			try {
				await check();
			} finally {
				BaseClient.Instance.ServerURL = server;
				listener.Stop();
			}
		}
	}
}
