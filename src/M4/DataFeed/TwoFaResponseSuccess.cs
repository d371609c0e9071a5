/*
 * Holds an auth token plus two reset flags, both defaulting to false.
 */
namespace M4.DataFeed
{
	public struct TwoFaResponseSuccess
	{
		public string auth_token;

		public bool reset_password;

		public bool reset_two_fa;
	}
}
