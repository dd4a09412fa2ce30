// The signed-in session (user id, auth token, profile, partner token), kept across starts.
using System;
using SharedCodeBase.Utilities;

namespace SharedCodeBase.Auth
{
	public class Authentication : StoredValues
	{
		/// <summary>
		/// Lazy creates the single instance on first access, which reads auth.json once.
		/// </summary>
		static readonly Lazy<Authentication> instance = new Lazy<Authentication> (() => new Authentication ());

		public static Authentication Instance { get { return instance.Value; } }

		Authentication () : base ("auth.json")
		{
		}

		/// <summary>
		/// Each property is stored under its own name as the key, taken by StoredValues through the
		/// caller-name parameter. Renaming a property therefore loses the value stored under the
		/// old name, and every set rewrites the whole file.
		/// </summary>
		public string userId { get { return get<string> (); } set { set (value); } }
		public string authToken { get { return get<string> (); } set { set (value); } }
		public string email { get { return get<string> (); } set { set (value); } }
		public string plz { get { return get<string> (); } set { set (value); } }
		public AuthenticationSite authSite { get { return get<AuthenticationSite> (); } set { set (value); } }
		public string antenneToken { get { return get<string> (); } set { set (value); } }
	}
}
