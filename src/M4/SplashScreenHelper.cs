using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// Keeps the start-up splash screen, which shows what the program is loading.
    /// </summary>
    public static class SplashScreenHelper
    {
        private static SplashScreen _splash;

        /// <summary>
        /// The splash screen as a status reporter; created on first use, shown by Show.
        /// </summary>
        public static IBootTimeInformer BootTimeInformer
        {
            get
            {
                // A disposed splash is replaced, so BootTimeInformer can be used again after the
                // window was closed.
                if (_splash == null || _splash.IsDisposed)
                    _splash = new SplashScreen();
                return _splash;
            }
        }

        public static void Show()
        {
            // Goes through the getter, so Show creates the window if there is none yet.
            BootTimeInformer.SetVisible(true);
        }

        public static void Hide()
        {
            // Reads the field directly, so hiding never builds a window only to hide it.
            if (_splash != null && !_splash.IsDisposed)
                _splash.SetVisible(false);
        }

        /// <summary>
        /// A borderless window with the broker's splash picture (else the program's name) and a
        /// status line.
        /// </summary>
        private sealed class SplashScreen : Form, IBootTimeInformer
        {
            private readonly Label lblStatus = new Label();

            public SplashScreen()
            {
                Name = "SplashScreen";
                Text = Global.AppName;
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.CenterScreen;
                ShowInTaskbar = false;
                ClientSize = new Size(480, 280);
                BackColor = Color.FromArgb(34, 34, 34);
                lblStatus.Dock = DockStyle.Bottom;
                lblStatus.Height = 24;
                lblStatus.ForeColor = Color.White;
                lblStatus.TextAlign = ContentAlignment.MiddleLeft;
                Controls.Add(lblStatus);
                // Without the picture file, the program's name is shown in its place.
                if (File.Exists(Global.Splash))
                    Controls.Add(new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, Image = Image.FromFile(Global.Splash) });
                else
                    Controls.Add(new Label { Dock = DockStyle.Fill, Text = Global.AppName, ForeColor = Color.White, Font = new Font(FontFamily.GenericSansSerif, 24f), TextAlign = ContentAlignment.MiddleCenter });
            }

            public void SetStatus(string text)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new MethodInvoker(() => SetStatus(text)));
                    return;
                }
                lblStatus.Text = text;
                // Refresh paints at once rather than waiting for a paint message, which a UI
                // thread busy with loading would not handle.
                if (Visible)
                    lblStatus.Refresh();
            }

            public void SetVisible(bool visible)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new MethodInvoker(() => SetVisible(visible)));
                    return;
                }
                // The same thread rule as SetStatus, so loader threads may show or hide the
                // window.
                Visible = visible;
                if (visible)
                    Refresh();
            }
        }
    }
}
