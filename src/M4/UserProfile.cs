using System.Collections.Generic;

namespace M4
{
    /// <summary>
    /// The logged-in user's profile, filled by the login and read by every window.
    /// </summary>
    internal static class UserProfile
    {
        public static string LoginId = "";
        public static string Name = "";
        public static string BrokerName = "";
        public static string PanNumber = "";
        public static string EmailId = "";
        public static bool Reset_password;

        /// <summary>Exchanges the user is subscribed to, e.g. NSE, NFO, MCX.</summary>
        public static List<string> Exchanges = new List<string>();
    }
}
