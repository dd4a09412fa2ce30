/*
 * Wraps the server's login, registration, logout and push-token endpoints as static async calls on
 * the shared BaseClient instance, and copies each successful result into the Authentication and
 * Settings singletons. login works in two stages: antenneLogin posts the credentials to the
 * antenne service and stores the returned token, and login then exchanges that token at
 * ws/login_antenne for a user and an auth token. The login, guest, Facebook and register calls
 * parse response["user"] with User.createFromInfo, set the premium flag, and record userId,
 * authToken, email, plz and auth site. auth and registerGuest go through postAuthed and refresh
 * only email, plz and auth site.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedCodeBase.Model;
using SharedCodeBase.Auth;
using SharedCodeBase.Utilities;
using System.Json;

namespace SharedCodeBase.Web
{
	/// <summary>
	/// All members are static and reach the network through BaseClient.Instance or Instance; the
	/// constructor does nothing.
	/// </summary>
	public class AuthenticationClient: BaseClient
	{
		public AuthenticationClient ()
		{
		}

		/// <summary>
		/// The token is written to Authentication.Instance.antenneToken before it is returned, so
		/// it stays stored even if the caller's next request fails.
		/// </summary>
		public static async Task<String> antenneLogin(String emailOrName, String password) {
			Dictionary<String, String> args = new Dictionary<String, String> ();
			args.Add ("name", emailOrName);
			args.Add ("password", password);
			Console.WriteLine (args);
			JsonValue json = await Instance.postAntenne ("login", args);

			var token = json ["token"];

			Authentication.Instance.antenneToken = token;
			return token;
		}

		/// <summary>
		/// Unlike the ws/ calls, the antenne token is passed in explicitly rather than read from
		/// Authentication.
		/// </summary>
		public static async Task antenneChangePW(String token, String oldPassword, String newPassword) {
			Dictionary<String, String> args = new Dictionary<String, String> ();
			args.Add ("oldpw", oldPassword);
			args.Add ("newpw", newPassword);
			await Instance.putAntenne ("user/password", token, args);
		}

		public static async Task antenneSendIMEI(String token, String imei) {
			Dictionary<String, String> args = new Dictionary<String, String> ();
			args.Add ("user[imei]", imei);
			await Instance.putAntenne ("user", token, args);
		}

		/// <summary>
		/// The response is discarded; the method only awaits the request.
		/// </summary>
		public static async Task validateBonus (string bonus_code)
		{
			Dictionary<String, String> args = 
				new Dictionary<String, String> { {"promo_code", bonus_code} };
			await BaseClient.Instance.postAuthed ("ws/promo_codes/validate", args);
		}

		/// <summary>
		/// If antenneLogin throws, the second request to ws/login_antenne is never sent and
		/// Authentication is left unchanged.
		/// </summary>
		public static async Task<User>  login (string emailOrName, string password)
		{
			String antenneToken = await antenneLogin (emailOrName, password);

			Dictionary<String, String> args = 
				new Dictionary<String, String> { { "antenne_token", antenneToken} };

			JsonValue response = await BaseClient.Instance.post ("ws/login_antenne", args);

			User user = User.createFromInfo (response ["user"]);
			// The flag is set in both branches, so a premium flag from an earlier account cannot
			// carry over to a non-premium one.
			if(user.premium) Settings.Instance.accountPremium = true;
			else Settings.Instance.accountPremium = false;

			Authentication.Instance.userId = user.userId;
			Authentication.Instance.authToken = response ["auth_token"];
			Authentication.Instance.email = response["user"]["email"];
			Authentication.Instance.plz = response["user"]["plz"];
			// auth_site arrives as a number and is cast straight to the enum; C# does not check
			// the value, so a number with no matching member is stored as is.
			Authentication.Instance.authSite = (AuthenticationSite)(int)response["user"]["auth_site"];
			return user; 
		}


		public static async Task<User>  guestLogin()
		{
			// Every guest login sends a fresh random identifier, so the server creates a new guest
			// each time.
			Dictionary<String, String> args =  new Dictionary<String, String> { { "identifier", Guid.NewGuid ().ToString ()} };
			JsonValue response = await BaseClient.Instance.post ("ws/guest_login", args);

			User user = User.createFromInfo (response ["user"]);
			if(user.premium) Settings.Instance.accountPremium = true;
			else Settings.Instance.accountPremium = false;

			Authentication.Instance.userId = user.userId;
			Authentication.Instance.authToken = response ["auth_token"];
			Authentication.Instance.email = response["user"]["email"];
			Authentication.Instance.plz = response["user"]["plz"];
			Authentication.Instance.authSite = (AuthenticationSite)(int)response["user"]["auth_site"];
			return user; 
		}

		/// <summary>
		/// Passing null keeps the "name" key in the request with a null value.
		/// </summary>
		public static async Task<User> loginFacebook (String oauthToken) {
			return await loginFacebook (oauthToken, null);
		}

		public static async Task<User>  loginFacebook (String oauthToken, String name)
		{
			Dictionary<String, String> args = new Dictionary<String, String> {
				{ "token", oauthToken },
				{ "name", name }
			};

			JsonValue response = await BaseClient.Instance.post ("ws/login_facebook", args);

			User user = User.createFromInfo (response ["user"]);
			if(user.premium) Settings.Instance.accountPremium = true;
			else Settings.Instance.accountPremium = false;

			Authentication.Instance.userId = user.userId;
			Authentication.Instance.authToken = response ["auth_token"];
			Authentication.Instance.email = response["user"]["email"];
			Authentication.Instance.plz = response["user"]["plz"];
			Authentication.Instance.authSite = (AuthenticationSite)(int)response["user"]["auth_site"];

			return user; 
		}

		/// <summary>
		/// Only profile fields are refreshed here; userId and authToken keep whatever the earlier
		/// login stored.
		/// </summary>
		public static async Task <User>  auth ()
		{
			JsonValue response = await BaseClient.Instance.postAuthed ("ws/auth", null);

			User user = User.createFromInfo (response ["user"]);
			if(user.premium) Settings.Instance.accountPremium = true;
			else Settings.Instance.accountPremium = false;
		

			Authentication.Instance.email = response["user"]["email"];
			Authentication.Instance.plz = response["user"]["plz"];
			Authentication.Instance.authSite = (AuthenticationSite)(int)response["user"]["auth_site"];
			return user;
		}


		/// <summary>
		/// When both tokens are given, only the iOS one is sent; when both are null, the request
		/// carries an empty argument set.
		/// </summary>
		public static async Task  logout (String iOSToken, String andToken)
		{
			Dictionary<String, String> args = new Dictionary<String, String> ();
			if (iOSToken != null) {
				args = new Dictionary<String, String> {
					{ "ios_token", iOSToken }
				};
			} else if (andToken != null) {
				args = new Dictionary<String, String> {
					{ "gcm_token", andToken }
				};
			}

			await BaseClient.Instance.postAuthed ("ws/logout", args);
			// Fields are reset to empty strings, not null, and only after the server call has
			// returned; antenneToken is not touched here.
			Authentication.Instance.authToken = "";
			Authentication.Instance.userId = "";
			Authentication.Instance.email = "";
			Authentication.Instance.plz = "";

			Authentication.Instance.authSite = AuthenticationSite.Guest;
		}

		public static async Task iOS_PushToken (string token_value)
		{
			Dictionary<String, String> args = 
				new Dictionary<String, String> { {"token_value", token_value} };
			await BaseClient.Instance.postAuthed ("ws/connect_ios_push", args);
		}

		/// <summary>
		/// testing.ToString() sends "True" or "False", and a version of 3 is sent as "3".
		/// </summary>
		public static async Task GCM_PushToken (string token_value, bool testing, int version)
		{
			Dictionary<String, String> args = new Dictionary<String, String> {
				{ "token_value", token_value },
				{ "testing", testing.ToString () },
				{ "version", version.ToString () }
			};
			await BaseClient.Instance.postAuthed ("ws/connect_gcm_push", args);
		}


		public static async Task<User>  register (string email, string name, string password, string plz)
		{
			Dictionary<String, String> args = new Dictionary<String, String> {
				{ "name", name },
				{ "email", email },
				{ "password", password },
				{ "plz", plz }
			};

			JsonValue response = await BaseClient.Instance.post ("ws/register", args);

			User user = User.createFromInfo (response ["user"]);
			if(user.premium) Settings.Instance.accountPremium = true;
			else Settings.Instance.accountPremium = false;

			Authentication.Instance.userId = user.userId;
			Authentication.Instance.authToken = response ["auth_token"];
			Authentication.Instance.email = response["user"]["email"];
			Authentication.Instance.plz = response["user"]["plz"];
			Authentication.Instance.authSite = (AuthenticationSite)(int)response["user"]["auth_site"];
			return user; 
		}




		/// <summary>
		/// Posts through postAuthed to migrate the current session's guest; like auth, it leaves
		/// userId and authToken as they were.
		/// </summary>
		public static async Task<User>  registerGuest (string email, string name, string password, string plz)
		{
			Dictionary<String, String> args = new Dictionary<String, String> {
				{ "name", name },
				{ "email", email },
				{ "password", password },
				{ "plz", plz }
			};

			JsonValue response = await BaseClient.Instance.postAuthed("ws/migrate_guest", args);

			User user = User.createFromInfo (response ["user"]);
			if(user.premium) Settings.Instance.accountPremium = true;
			else Settings.Instance.accountPremium = false;

			Authentication.Instance.email = response["user"]["email"];
			Authentication.Instance.plz = response["user"]["plz"];
			Authentication.Instance.authSite = (AuthenticationSite)(int)response["user"]["auth_site"];
			return user; 
		}
}
}
