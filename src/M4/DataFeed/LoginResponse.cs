/*
 * Holds a login reply; the questions dictionary is a reference, so copies of the struct share it.
 */
using System.Collections.Generic;

namespace M4.DataFeed
{
	public struct LoginResponse
	{
		public string alert;

		public string auth_token;

		public Dictionary<int, string> questions;

		public bool reset_password;

		public bool reset_two_fa;

		public bool twofa_enabled;

		public string twofa_token;

		public string type;
	}
}
