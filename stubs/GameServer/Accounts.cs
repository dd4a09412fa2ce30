// Stand-in of the game server and the partner (Antenne) sign-in service, in memory: accounts, sessions, partner calls.
using System;
using System.Linq;
using SharedCodeBase.Auth;
using static SharedCodeBase.Web.ErrorCode;
namespace GameServer;

public partial class StandIn
{
	Player newPlayer (string name, AuthenticationSite site)
	{
		var p = new Player { id = nextId (""), name = name, site = site, guest = site == AuthenticationSite.Guest };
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

	static bool same (string a, string b) => string.Equals (a, b, StringComparison.OrdinalIgnoreCase);

	void checkName (string name, Player self)
	{
		failIf (name == "", VALIDATION_NEEDS_NAME);
		failIf (players.Any (p => p != self && same (p.name, name)), VALIDATION_NICKNAME_EXISTS);
	}

	// Name, mail and password of a new partner account (or of the guest it upgrades), checked and stored.
	Player partnerAccount (Call c, Player p)
	{
		checkName (c ["name"], p);
		failIf (c ["email"] == "", VALIDATION_NEEDS_MAIL);
		failIf (c ["password"] == "", VALIDATION_NEEDS_PASSWORD);
		failIf (players.Any (o => o != p && same (o.email, c ["email"])), VALIDATION_EMAIL_EXISTS);
		p ??= newPlayer (c ["name"], AuthenticationSite.Antenne);
		(p.name, p.email, p.password, p.plz, p.site, p.guest) = (c ["name"], c ["email"], c ["password"], c ["plz"], AuthenticationSite.Antenne, false);
		return p;
	}

	Player partner (string token) => token != null && partnerTokens.TryGetValue (token, out var p) ? p : throw new Fail (OAUTH_INVALID_TOKEN);

	void accounts ()
	{
		on ("ws/register", c => session (partnerAccount (c, null)));
		on ("ws/migrate_guest", c => new { user = user (partnerAccount (c, c.Me), c.Me) });
		on ("ws/login_antenne", c => session (partner (c ["antenne_token"])));
		on ("ws/guest_login", c => session (guests.TryGetValue (c ["identifier"], out var p) ? p
			: guests [c ["identifier"]] = newPlayer ("Gast" + (lastId + 1), AuthenticationSite.Guest)));
		on ("ws/login_facebook", c => {
			failIf (c ["token"] == "", OAUTH_INVALID_TOKEN);
			var p = players.FirstOrDefault (o => o.facebookId == c ["token"]);
			if (p == null) {
				failIf (c ["name"] == "", OAUTH_NEEDS_NICKNAME);
				checkName (c ["name"], null);
				p = newPlayer (c ["name"], AuthenticationSite.Facebook);
				p.facebookId = c ["token"];
			}
			return session (p);
		});
		on ("ws/auth", c => new { user = user (c.Me, c.Me) });
		on ("ws/logout", c => { sessions.Remove (c ["auth_token"]); });
		on ("ws/password_reset", c => failIf (!players.Any (p => same (p.email, c ["email"])), AUTH_USER_NOT_FOUND));
		// Push tokens are not kept: the stand-in sends no pushes.
		on ("ws/connect_gcm_push", c => { });
		on ("ws/connect_ios_push", c => failIf (c ["token_value"] == "", PUSH_EMPTY_IOS_TOKEN));
		on ("ws/promo_codes/validate", c => throw new Fail (PROMO_INVALID_CODE));
		on ("ws/user/update", c => {
			var me = c.Me;
			failIf (c ["antenne_token"] != "" && partner (c ["antenne_token"]) != me, OAUTH_INVALID_TOKEN);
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
			var p = players.FirstOrDefault (o => o.password != null && (o.name == c ["name"] || o.email == c ["name"])) ?? throw new Fail (OAUTH_UNKNOWN_USER);
			failIf (p.password != c ["password"], OAUTH_INVALID_PASSWORD);
			var token = Guid.NewGuid ().ToString ("N");
			partnerTokens [token] = p;
			return new { token };
		});
		on ("antenne/user/password", c => {
			var p = partner (c.bearer);
			failIf (p.password != c ["oldpw"], OAUTH_INVALID_PASSWORD);
			failIf (c ["newpw"] == "", VALIDATION_NEEDS_PASSWORD);
			p.password = c ["newpw"];
		});
		on ("antenne/user", c => { partner (c.bearer); });
	}
}
