// Stand-in of the game server and the partner (Antenne) sign-in service, in memory: accounts, sessions, partner calls.
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;

namespace GameServer
{
	public partial class StandIn
	{
		readonly Dictionary<string, Player> guests = new Dictionary<string, Player> ();

		Player newPlayer (string name, AuthenticationSite site)
		{
			var p = new Player { id = nextId ("u"), name = name, site = site };
			players.Add (p);
			bayern.members.Add (p);
			return p;
		}

		object session (Player p)
		{
			var token = Guid.NewGuid ().ToString ("N");
			sessions [token] = p;
			return new { auth_token = token, user = user (p, p) };
		}

		void checkName (string name, Player self)
		{
			if (name == "")
				throw new Fail (ErrorCode.VALIDATION_NEEDS_NAME);
			if (players.Any (p => p != self && string.Equals (p.name, name, StringComparison.OrdinalIgnoreCase)))
				throw new Fail (ErrorCode.VALIDATION_NICKNAME_EXISTS);
		}

		/// <summary>Name, mail and password of a new partner account, checked and stored.</summary>
		Player partnerAccount (Call c, Player p)
		{
			checkName (c ["name"], p);
			if (c ["email"] == "")
				throw new Fail (ErrorCode.VALIDATION_NEEDS_MAIL);
			if (c ["password"] == "")
				throw new Fail (ErrorCode.VALIDATION_NEEDS_PASSWORD);
			if (players.Any (o => o != p && string.Equals (o.email, c ["email"], StringComparison.OrdinalIgnoreCase)))
				throw new Fail (ErrorCode.VALIDATION_EMAIL_EXISTS);
			p = p ?? newPlayer (c ["name"], AuthenticationSite.Antenne);
			p.name = c ["name"];
			p.email = c ["email"];
			p.password = c ["password"];
			p.plz = c ["plz"];
			p.site = AuthenticationSite.Antenne;
			p.guest = false;
			return p;
		}

		/// <summary>The partner account whose token came as the bearer token.</summary>
		Player partner (Call c)
		{
			Player p;
			if (c.bearer == null || !partnerTokens.TryGetValue (c.bearer, out p))
				throw new Fail (ErrorCode.OAUTH_INVALID_TOKEN);
			return p;
		}

		void accounts ()
		{
			on ("ws/register", c => session (partnerAccount (c, null)));
			on ("ws/migrate_guest", c => new { user = user (partnerAccount (c, c.Me), c.Me) });
			on ("ws/login_antenne", c => {
				Player p;
				if (!partnerTokens.TryGetValue (c ["antenne_token"], out p))
					throw new Fail (ErrorCode.OAUTH_INVALID_TOKEN);
				return session (p);
			});
			on ("ws/guest_login", c => {
				Player p;
				if (!guests.TryGetValue (c ["identifier"], out p)) {
					p = guests [c ["identifier"]] = newPlayer ("Gast" + (lastId + 1), AuthenticationSite.Guest);
					p.guest = true;
				}
				return session (p);
			});
			on ("ws/login_facebook", c => {
				if (c ["token"] == "")
					throw new Fail (ErrorCode.OAUTH_INVALID_TOKEN);
				var p = players.FirstOrDefault (o => o.facebookId == c ["token"]);
				if (p == null) {
					if (c ["name"] == "")
						throw new Fail (ErrorCode.OAUTH_NEEDS_NICKNAME);
					checkName (c ["name"], null);
					p = newPlayer (c ["name"], AuthenticationSite.Facebook);
					p.facebookId = c ["token"];
				}
				return session (p);
			});
			on ("ws/auth", c => new { user = user (c.Me, c.Me) });
			on ("ws/logout", c => {
				var me = c.Me;
				sessions.Remove (c ["auth_token"]);
				if (c ["gcm_token"] == me.gcmToken)
					me.gcmToken = null;
				if (c ["ios_token"] == me.iosToken)
					me.iosToken = null;
			});
			on ("ws/password_reset", c => {
				if (!players.Any (p => string.Equals (p.email, c ["email"], StringComparison.OrdinalIgnoreCase)))
					throw new Fail (ErrorCode.AUTH_USER_NOT_FOUND);
			});
			on ("ws/connect_gcm_push", c => {
				c.Me.gcmToken = c ["token_value"];
				c.Me.pushVersion = c ["version"];
			});
			on ("ws/connect_ios_push", c => {
				if (c ["token_value"] == "")
					throw new Fail (ErrorCode.PUSH_EMPTY_IOS_TOKEN);
				c.Me.iosToken = c ["token_value"];
			});
			on ("ws/promo_codes/validate", c => throw new Fail (ErrorCode.PROMO_INVALID_CODE));
			on ("ws/user/update", c => {
				var me = c.Me;
				Player owner;
				if (c ["antenne_token"] != "" && (!partnerTokens.TryGetValue (c ["antenne_token"], out owner) || owner != me))
					throw new Fail (ErrorCode.OAUTH_INVALID_TOKEN);
				if (c ["name"] != "") {
					checkName (c ["name"], me);
					me.name = c ["name"];
				}
				if (c ["email"] != "")
					me.email = c ["email"];
				if (c ["plz"] != "")
					me.plz = c ["plz"];
				return new { user = user (me, me) };
			});

			on ("antenne/login", c => {
				var p = players.FirstOrDefault (o => o.password != null && (o.name == c ["name"] || o.email == c ["name"]));
				if (p == null)
					throw new Fail (ErrorCode.OAUTH_UNKNOWN_USER);
				if (p.password != c ["password"])
					throw new Fail (ErrorCode.OAUTH_INVALID_PASSWORD);
				var token = Guid.NewGuid ().ToString ("N");
				partnerTokens [token] = p;
				return new { token = token };
			});
			on ("antenne/user/password", c => {
				var p = partner (c);
				if (p.password != c ["oldpw"])
					throw new Fail (ErrorCode.OAUTH_INVALID_PASSWORD);
				if (c ["newpw"] == "")
					throw new Fail (ErrorCode.VALIDATION_NEEDS_PASSWORD);
				p.password = c ["newpw"];
			});
			on ("antenne/user", c => {
				partner (c).imei = c ["user[imei]"];
			});
		}
	}
}
