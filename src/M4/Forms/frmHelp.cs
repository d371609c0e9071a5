using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace M4.Forms
{
    /// <summary>
    /// The About box: the application's name, version and release date.
    /// </summary>
    public class frmHelp : Form
    {
        private Label lblAbout;
        private Button btnOK;

        public frmHelp()
        {
            InitializeComponent();
            if (new FileInfo(Global.IconPath).Exists)
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            Text = "About " + Global.AppName;
            lblAbout.Text = Global.AppName + "\r\n" + Global.AboutText + "\r\n" + Global.versiondate + "\r\n" + Global.REG_DETAILS;
        }

        private void InitializeComponent()
        {
            lblAbout = new Label();
            btnOK = new Button();
            SuspendLayout();
            lblAbout.Name = "lblAbout";
            lblAbout.SetBounds(12, 12, 296, 90);
            lblAbout.TextAlign = ContentAlignment.MiddleCenter;
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(122, 110, 75, 25);
            Controls.Add(lblAbout);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
            ClientSize = new Size(320, 147);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmHelp";
            ResumeLayout(false);
        }
    }
}
