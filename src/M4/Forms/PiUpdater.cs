using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    /// <summary>
    /// Offers a new version: Yes starts the updater at the given path and ends the program; No
    /// closes the offer, or ends the program when it reads "Exit" (a critical update).
    /// </summary>
    public partial class PiUpdater : NForm
    {
        private readonly string _updaterPath;
        internal Label PiupdaterText1;
        internal Label PiupdaterText2;
        internal NButton piupdaterYes;
        internal NButton piupdaterNo;

        public PiUpdater(string updaterPath)
        {
            _updaterPath = updaterPath;
            InitializeComponent();
        }

        private void piupdaterYes_Click(object sender, EventArgs e)
        {
            try
            {
                // If the updater cannot be started, a notice is shown and the program keeps
                // running.
                Process.Start(_updaterPath);
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Unable to start the update, please try later!", Global.AppName);
                return;
            }
            // The program ends only after the updater has started. Environment.Exit ends the
            // process at once rather than closing the forms one by one.
            Environment.Exit(0);
        }

        private void piupdaterNo_Click(object sender, EventArgs e)
        {
            // The caller sets this button's text. Text starting with "Exit" makes this choice end
            // the program instead of closing the offer.
            if (piupdaterNo.Text.StartsWith("Exit"))
                Environment.Exit(0);
            Close();
        }

        private void InitializeComponent()
        {
            PiupdaterText1 = new Label();
            PiupdaterText2 = new Label();
            piupdaterYes = new NButton();
            piupdaterNo = new NButton();
            SuspendLayout();
            PiupdaterText1.Location = new Point(12, 14);
            PiupdaterText1.Name = "PiupdaterText1";
            PiupdaterText1.Size = new Size(300, 20);
            PiupdaterText2.Location = new Point(12, 38);
            PiupdaterText2.Name = "PiupdaterText2";
            PiupdaterText2.Size = new Size(300, 20);
            piupdaterYes.Location = new Point(110, 72);
            piupdaterYes.Name = "piupdaterYes";
            piupdaterYes.Size = new Size(90, 26);
            piupdaterYes.Text = "Download";
            piupdaterYes.Click += new EventHandler(piupdaterYes_Click);
            piupdaterNo.Location = new Point(206, 72);
            piupdaterNo.Name = "piupdaterNo";
            piupdaterNo.Size = new Size(106, 26);
            piupdaterNo.Text = "Later";
            piupdaterNo.Click += new EventHandler(piupdaterNo_Click);
            ClientSize = new Size(324, 110);
            ControlBox = false;
            Controls.Add(PiupdaterText1);
            Controls.Add(PiupdaterText2);
            Controls.Add(piupdaterYes);
            Controls.Add(piupdaterNo);
            Name = "PiUpdater";
            Text = Global.AppName + " Update";
            ResumeLayout(false);
        }
    }
}
