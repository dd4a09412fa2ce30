/*
 * Sign-in sources an account can use, numbered one to four.
 */
namespace SharedCodeBase.Auth{
	public enum AuthenticationSite{
        Facebook = 1,
        Native = 2,
        Guest = 3,
        Antenne = 4
	}
}
