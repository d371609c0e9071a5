using M4.Forms;
using Obbetro;

namespace M4.DataFeed
{
    /// <summary>
    /// The password window of the main window: "Change Password" from the File menu, or "Reset
    /// Password" at start when the broker asks the user to set a new one.
    /// </summary>
    public class ResetPasswordLogin : ChangePassword
    {
        public ResetPasswordLogin(frmMain main, bool changePassword)
            : base(main, ObbetroApi.Instance(Global.data_server, Global.feed_server))
        {
            Text = changePassword ? "Change Password" : "Reset Password";
        }
    }
}
