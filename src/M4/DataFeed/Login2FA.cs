/*
 * Callback receiving a whole LoginResponse struct, which is passed by value as a copy.
 */
namespace M4.DataFeed
{
	public delegate void Login2FA(LoginResponse res);
}
