/*
 * Asks for a market watch name, checks it, and passes the trimmed name to the main form through
 * ClientAddedMktWatchName before closing. Enter runs the same check as the button, and Escape
 * closes the form without setting a name.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    public partial class FrmNameYourMktWatch : NForm
    {
        /// <summary>
        /// The main form that receives the accepted name. It is set once in the constructor.
        /// </summary>
        private readonly frmMain _main;

        public FrmNameYourMktWatch(frmMain main)
        {
            InitializeComponent();
            if (new System.IO.FileInfo(Global.IconPath).Exists)
                Icon = System.Drawing.Icon.ExtractAssociatedIcon(Global.IconPath);

            _main = main;
            // KeyPreview lets the form see Enter and Escape before the text box handles them.
            KeyPreview = true;
            KeyDown += FrmNameYourMktWatch_KeyDown;
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            // The text is trimmed first, so a name made only of spaces counts as empty.
            if (string.IsNullOrEmpty(nameYourMWTextBox.Text.Trim()))
            {
                MessageBox.Show(@"Please provide a name before opening a new market watch.", Global.AppName,
            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Split() with no arguments splits on whitespace, so "Tech 5" gives "Tech" and "5",
            // and both pass; "A-B" fails. Empty pieces from repeated spaces match the pattern
            // because of the "*".
            var nm = nameYourMWTextBox.Text.Split();
            var rgx = new Regex("^[0-9a-zA-Z]*$");
            if (nm.Select(symb => !rgx.IsMatch(symb))
                                     .Where(match => match == true)
                                     .Any())
            {
                MessageBox.Show(@"Invalid name, please give another name to continue.", Global.AppName,
                 MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                nameYourMWTextBox.Clear();
                nameYourMWTextBox.SelectAll();
                return;
            }
            _main.ClientAddedMktWatchName = nameYourMWTextBox.Text.Trim();
            Close();
        }

        private void FrmNameYourMktWatch_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    openButton.PerformClick();
                    // SuppressKeyPress stops the key from also reaching the focused text box.
                    e.SuppressKeyPress = true;
                    break;
                case Keys.Escape:
                    Close();
                    e.SuppressKeyPress = true;
                    break;
            }
        }
    }
}
