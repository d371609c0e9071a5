using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// Calls frmMain.SplashMaximize on the splash form's own thread.
    /// </summary>
    public delegate void MaximizeSplashCall(Form form, bool splashmax);
}
