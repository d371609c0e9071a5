using System;
using System.Windows.Forms;
using M4.Zenberix;

namespace M4
{
    internal static class Program
    {
        /// <summary>
        /// Shows the login window and, once the user is logged in, the main window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Global.SetClientVariables("lordavel");
            using (var login = new frmDataZenberixLogin(false))
            {
                if (login.ShowDialog() != DialogResult.OK)
                    return;
            }
            SplashScreenHelper.Show();
            Application.Run(new frmMain());
        }
    }
}
