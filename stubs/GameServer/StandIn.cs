// Stand-in of the game server and the partner (Antenne) sign-in service, in memory: hosting and request dispatch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using SharedCodeBase.Web;

namespace GameServer
{
	/// <summary>
	/// Form-encoded (or JSON) POSTs to "ws/..." and "antenne/..." answered with JSON; an error is
	/// HTTP 400 with {"error": {"code": ErrorCode, "message": text}}. Images are served by GET "images/ID.png".
	/// </summary>
	public partial class StandIn : IDisposable
	{
		readonly WebApplication app;
		readonly Dictionary<string, Func<Call, object>> routes = new Dictionary<string, Func<Call, object>> ();

		/// <summary>The ws/... calls that need no auth_token; every other one answers AUTH_INVALID_TOKEN without a valid one.</summary>
		static readonly HashSet<string> open = new HashSet<string> {
			"ws/register", "ws/login_antenne", "ws/guest_login", "ws/login_facebook", "ws/password_reset", "ws/game/practice"
		};

		/// <summary>Base address of the ws/... calls, ending in "/".</summary>
		public string ServerURL { get; private set; }

		/// <summary>Base address of the partner calls, ending in "/".</summary>
		public string AuthServer { get; private set; }

		StandIn (WebApplication app)
		{
			this.app = app;
			accounts ();
			groupRoutes ();
			gameRoutes ();
			userRoutes ();
		}

		public static async Task<StandIn> StartAsync (int port = 0)
		{
			var builder = WebApplication.CreateSlimBuilder ();
			builder.Logging.ClearProviders ();
			builder.WebHost.ConfigureKestrel (k => k.Listen (IPAddress.Loopback, port));
			var server = new StandIn (builder.Build ());
			server.app.Run (server.handle);
			await server.app.StartAsync ();
			server.ServerURL = server.app.Urls.First () + "/";
			server.AuthServer = server.ServerURL + "antenne/";
			return server;
		}

		public Task StopAsync ()
		{
			return app.StopAsync ();
		}

		public Task WaitForShutdownAsync ()
		{
			return app.WaitForShutdownAsync ();
		}

		public void Dispose ()
		{
			app.DisposeAsync ().AsTask ().GetAwaiter ().GetResult ();
		}

		void on (string path, Func<Call, object> handler)
		{
			routes [path] = handler;
		}

		/// <summary>A call that only changes the server's state answers {}.</summary>
		void on (string path, Action<Call> handler)
		{
			routes [path] = c => { handler (c); return new { }; };
		}

		async Task handle (HttpContext ctx)
		{
			var req = ctx.Request;
			var path = req.Path.Value.TrimStart ('/');
			byte[] image = null;
			if (HttpMethods.IsGet (req.Method))
				lock (routes)
					images.TryGetValue (path, out image);
			if (image != null) {
				ctx.Response.ContentType = "image/png";
				await ctx.Response.Body.WriteAsync (image);
				return;
			}
			var call = new Call { server = this };
			foreach (var q in req.Query)
				call.args [q.Key] = q.Value;
			var auth = (string)req.Headers.Authorization;
			if (auth != null && auth.StartsWith ("Bearer "))
				call.bearer = auth.Substring (7);
			if (req.HasFormContentType) {
				foreach (var f in await req.ReadFormAsync ())
					call.args [f.Key] = f.Value;
			} else if (req.HasJsonContentType ()) {
				call.body = (await JsonDocument.ParseAsync (req.Body)).RootElement;
				foreach (var p in call.body.EnumerateObject ())
					if (p.Value.ValueKind == JsonValueKind.String)
						call.args [p.Name] = p.Value.GetString ();
			}
			object reply;
			try {
				Func<Call, object> route;
				if (!routes.TryGetValue (path, out route))
					throw new Fail (0, "unknown path " + path);
				lock (routes) {
					if (path.StartsWith ("ws/") && !open.Contains (path))
						_ = call.Me;
					reply = route (call);
				}
			} catch (Fail f) {
				ctx.Response.StatusCode = f.code == 0 ? 404 : 400;
				reply = new { error = new { code = (int)f.code, message = f.Message } };
			}
			ctx.Response.ContentType = "application/json";
			await ctx.Response.WriteAsync (JsonSerializer.Serialize (reply));
		}

		/// <summary>An error reply with its ErrorCode.</summary>
		class Fail : Exception
		{
			public readonly ErrorCode code;

			public Fail (ErrorCode code, string message = null) : base (message ?? code.ToString ())
			{
				this.code = code;
			}
		}

		/// <summary>One request: its arguments (form, query or JSON body), the partner token, the caller.</summary>
		class Call
		{
			public StandIn server;
			public Dictionary<string, string> args = new Dictionary<string, string> ();
			public JsonElement body;
			public string bearer;
			Player me;

			public string this [string key] {
				get { string v; return args.TryGetValue (key, out v) && v != null ? v : ""; }
			}

			public int number (string key, int fallback)
			{
				int n;
				return int.TryParse (this [key], out n) ? n : fallback;
			}

			/// <summary>The player whose auth_token came with the call.</summary>
			public Player Me {
				get {
					if (me == null && !server.sessions.TryGetValue (this ["auth_token"], out me))
						throw new Fail (ErrorCode.AUTH_INVALID_TOKEN);
					return me;
				}
			}
		}
	}
}
