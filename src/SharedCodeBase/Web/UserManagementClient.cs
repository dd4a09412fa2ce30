// Web client of the signed-in player's own data: profile, avatar, position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using SharedCodeBase.Model;

namespace SharedCodeBase.Web
{
	public class UserManagementClient
	{
		// antenneToken is the fresh partner token when the partner password changes, "" otherwise.
		public static async Task updateUserData (string email, string name, string password, string postcode, string antenneToken)
		{
			var args = new Dictionary<string, string> {
				{ "email", email }, { "name", name }, { "password", password }, { "plz", postcode }, { "antenne_token", antenneToken }
			};
			await BaseClient.Instance.postAuthed ("ws/user/update", args);
		}

		// The whole PNG goes base64-encoded in the "avatar" field.
		public static async Task<User> uploadAvatar (MemoryStream png)
		{
			var args = new Dictionary<string, string> { { "avatar", Convert.ToBase64String (png.ToArray ()) } };
			var resp = await BaseClient.Instance.postAuthed ("ws/user/avatar", args);
			return User.createFromInfo (resp ["user"]);
		}

		public static async Task updatePosition (double latitude, double longitude)
		{
			var args = new Dictionary<string, string> {
				{ "latitude", latitude.ToString (CultureInfo.InvariantCulture) },
				{ "longitude", longitude.ToString (CultureInfo.InvariantCulture) }
			};
			await BaseClient.Instance.postAuthed ("ws/user/position", args);
		}
	}
}
