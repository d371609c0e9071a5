/*
 * Holds three strings: a login id, a 2FA type and a pin.
 */
namespace M4.DataFeed
{
	public struct _2FAPin
	{
		public string login_id;

		public string twofa_type;

		public string pin;
	}
}
