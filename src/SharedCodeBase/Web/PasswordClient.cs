// Web client that asks the server to send a password reset to a mail address.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SharedCodeBase.Web
{
	public class PasswordClient
	{
		public static async Task requestReset (string email)
		{
			await BaseClient.Instance.post ("ws/password_reset", new Dictionary<string, string> { { "email", email } });
		}
	}
}
