// The web client's transport: form-encoded (or JSON) POSTs to ServerURL / AuthServer, JSON replies, errors as ClientException.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SharedCodeBase.Auth;

namespace SharedCodeBase.Web
{
	public class BaseClient
	{
		/// <summary>
		/// One HttpClient serves every call and has no timeout of its own. Each request's limit
		/// comes from Timeout, applied through a cancellation token in send.
		/// </summary>
		static readonly HttpClient http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		public static BaseClient Instance { get; } = new BaseClient ();

		// Base address of the game server's ws/... calls, ending in "/".
		public string ServerURL { get; set; }

		// Base address of the partner (Antenne) sign-in service, ending in "/".
		public string AuthServer { get; set; }

		/// <summary>
		/// Covers both sending the request and reading the whole reply body.
		/// </summary>
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds (30);

		public BaseClient ()
		{
		}

		public Task<JsonValue> post (string path, Dictionary<string, string> args)
		{
			// Builds the address from Instance.ServerURL, not from this object's property, so
			// every BaseClient posts to the shared instance's server. A null args sends an empty
			// form.
			return send (HttpMethod.Post, Instance.ServerURL + path, new FormUrlEncodedContent (args ?? new Dictionary<string, string> ()), null);
		}

		public Task<JsonValue> postAuthed (string path, Dictionary<string, string> args)
		{
			// The arguments are copied so the caller's dictionary stays unchanged; auth_token
			// overwrites any entry of that name.
			var all = args == null ? new Dictionary<string, string> () : new Dictionary<string, string> (args);
			all ["auth_token"] = Authentication.Instance.authToken;
			return post (path, all);
		}

		public Task<JsonValue> postJSONAuthed (string path, JsonObject body)
		{
			// Parsing the serialized body yields a separate copy, so adding auth_token leaves the
			// caller's object untouched.
			var all = (JsonObject)JsonValue.Parse (body.ToString ());
			all ["auth_token"] = Authentication.Instance.authToken;
			return send (HttpMethod.Post, Instance.ServerURL + path, new StringContent (all.ToString (), Encoding.UTF8, "application/json"), null);
		}

		public Task<JsonValue> postAntenne (string path, Dictionary<string, string> args)
		{
			return send (HttpMethod.Post, Instance.AuthServer + path, new FormUrlEncodedContent (args), null);
		}

		// The partner token goes in the Authorization header as a bearer token.
		public Task<JsonValue> putAntenne (string path, string token, Dictionary<string, string> args)
		{
			return send (HttpMethod.Put, Instance.AuthServer + path, new FormUrlEncodedContent (args), token);
		}

		async Task<JsonValue> send (HttpMethod method, string url, HttpContent content, string bearer)
		{
			var request = new HttpRequestMessage (method, url) { Content = content };
			if (bearer != null)
				request.Headers.Authorization = new AuthenticationHeaderValue ("Bearer", bearer);
			string text;
			HttpResponseMessage response;
			// When the limit passes, the token cancels, and the cancellation surfaces as a
			// ClientException with TIMEOUT. Other transport errors pass up unchanged.
			using (var cts = new CancellationTokenSource (Instance.Timeout)) {
				try {
					response = await http.SendAsync (request, cts.Token);
					text = await response.Content.ReadAsStringAsync (cts.Token);
				} catch (OperationCanceledException) {
					throw new ClientException ("The server did not answer in time", (int)ErrorCode.TIMEOUT);
				}
			}
			JsonValue json = null;
			// If the body is not JSON, a failing HTTP status is reported first. Only with a
			// success status is the parse error itself rethrown.
			try {
				json = JsonValue.Parse (text);
			} catch (Exception) {
				response.EnsureSuccessStatusCode ();
				throw;
			}
			// An error object in the body takes precedence over the HTTP status. For example, a
			// 400 reply whose body is {"error":{"message":"m","code":5}} throws a ClientException
			// with "m" and 5. An error field that is not an object is ignored.
			var error = json is JsonObject && json.ContainsKey ("error") ? json ["error"] : null;
			if (error is JsonObject)
				throw new ClientException (error ["message"], error ["code"]);
			// A JSON body without an error object still fails here if the status is not a success.
			response.EnsureSuccessStatusCode ();
			return json;
		}
	}
}
