using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    /// <summary>
    /// The expert advisors of the user and the public ones. In apply mode the checked ones run on
    /// the chart (Apply adds and removes them); in edit mode one can be written, saved and deleted
    /// through ExpertAdvisorIO.
    /// </summary>
    public class frmExpertAdvisors : Form
    {
        private readonly Dictionary<string, ExpertAdvisor> _expertAdvisors;
        private readonly ctlChart _client;
        private bool _editMode;

        /// <summary>True when the dialog was left with Close (not Apply).</summary>
        public bool Iscancelled { get; private set; }

        /// <summary>True once an expert advisor was saved or deleted.</summary>
        public bool FormSaveFlag { get; private set; }

        internal CheckedListBox lstExpertAdvisors;
        internal TextBox txtName;
        internal TextBox txtDescription;
        internal TextBox txtBuyScript;
        internal TextBox txtSellScript;
        internal TextBox txtMessage;
        internal CheckBox chkPublic;
        private Label lblName;
        private Label lblDescription;
        private Label lblBuyScript;
        private Label lblSellScript;
        private Label lblMessage;
        internal NButton btnNew;
        internal NButton btnSave;
        internal NButton btnDelete;
        internal NButton btnApply;
        internal NButton btnClose;

        public frmExpertAdvisors(Dictionary<string, ExpertAdvisor> expertAdvisors, bool editMode, ctlChart client)
        {
            _client = client;
            // A dictionary that is passed in is used as it is, so saves and deletes change the
            // caller's dictionary. A null one is replaced by one loaded from storage. If that load
            // fails, the list is left empty and no notice is shown.
            _expertAdvisors = expertAdvisors ?? new Dictionary<string, ExpertAdvisor>();
            if (expertAdvisors == null)
            {
                try
                {
                    foreach (var ea in new ExpertAdvisorIO().LoadExpertAdvisors())
                        _expertAdvisors[ea.Key] = ea.Value;
                }
                catch (ExpertAdvisorIOException)
                {
                }
            }
            InitializeComponent();
            if (File.Exists(Global.IconPath))
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            FillList();
            SetEditMode(editMode);
        }

        /// <summary>Edit mode writes expert advisors; otherwise they are applied to the chart.</summary>
        public void SetEditMode(bool edit)
        {
            _editMode = edit;
            foreach (TextBox box in new[] { txtName, txtDescription, txtBuyScript, txtSellScript, txtMessage })
                box.ReadOnly = !edit;
            chkPublic.Enabled = edit;
            btnNew.Visible = btnSave.Visible = btnDelete.Visible = edit;
            btnApply.Visible = !edit;
            // Apply is off when there is no chart to apply to.
            btnApply.Enabled = _client != null;
            Text = edit ? "Expert Advisors" : "Apply Expert Advisors";
        }

        private void FillList()
        {
            lstExpertAdvisors.Items.Clear();
            foreach (string name in _expertAdvisors.Keys.OrderBy(n => n))
                lstExpertAdvisors.Items.Add(name, _client != null && _client.FindExpertAdvisor(name));
        }

        /// <summary>The selected expert advisor with its scripts fetched; null if none or not fetched.</summary>
        private ExpertAdvisor Selected()
        {
            ExpertAdvisor ea;
            string name = lstExpertAdvisors.SelectedItem as string;
            if (name == null || !_expertAdvisors.TryGetValue(name, out ea))
                return null;
            try
            {
                return new ExpertAdvisorIO().LoadExpertAdvisor(ea);
            }
            catch (ExpertAdvisorIOException ex)
            {
                MessageBox.Show(ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        private void lstExpertAdvisors_SelectedIndexChanged(object sender, EventArgs e)
        {
            ExpertAdvisor ea = Selected();
            // If the fetch fails, the fields keep what they showed before.
            if (ea == null)
                return;
            txtName.Text = ea.Name;
            txtDescription.Text = ea.Description;
            txtBuyScript.Text = ea.BuyScript;
            txtSellScript.Text = ea.SellScript;
            txtMessage.Text = ea.Message;
            chkPublic.Checked = ea.IsPublic;
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            lstExpertAdvisors.ClearSelected();
            foreach (TextBox box in new[] { txtName, txtDescription, txtBuyScript, txtSellScript, txtMessage })
                box.Clear();
            chkPublic.Checked = false;
            txtName.Focus();
        }

        /// <summary>Checks the scripts and saves the expert advisor under its name.</summary>
        internal bool SaveExpertAdvisor()
        {
            string name = txtName.Text.Trim();
            // Saving needs a name and at least one non-blank script.
            if (name.Length == 0 || (txtBuyScript.Text.Trim().Length == 0 && txtSellScript.Text.Trim().Length == 0))
            {
                MessageBox.Show("Please enter a name and a buy or sell script.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            try
            {
                // A public advisor is owned by "Public", any other by the license key.
                var ea = new ExpertAdvisor(name, txtDescription.Text, txtBuyScript.Text.Trim(), txtSellScript.Text.Trim(), txtMessage.Text, chkPublic.Checked ? "Public" : frmMain.LicenseKey, chkPublic.Checked);
                // Each script is run once on a single default bar before saving. A script that
                // throws there stops the save, and nothing is stored.
                var oneBar = new List<DataManager.BarData> { new DataManager.BarData() };
                ea.IsSignal(ExpertAdvisor.BuyOrSell.Buy, oneBar, 0);
                ea.IsSignal(ExpertAdvisor.BuyOrSell.Sell, oneBar, 0);
                new ExpertAdvisorIO().SaveExpertAdvisor(ea);
                ea.Loaded = true;
                // Saving under an existing name replaces that entry.
                _expertAdvisors[name] = ea;
            }
            catch (Exception ex)
            {
                MessageBox.Show("The expert advisor was not saved: " + ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            FormSaveFlag = true;
            // Rebuilding the list resets the ticks to what runs on the chart, so ticks not yet
            // applied are lost.
            FillList();
            // Reselecting raises SelectedIndexChanged, which fetches the saved advisor again into
            // the fields.
            lstExpertAdvisors.SelectedItem = name;
            return true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveExpertAdvisor();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            ExpertAdvisor ea = Selected();
            if (ea == null)
                return;
            if (MessageBox.Show("Delete the expert advisor '" + ea.Name + "'?", Global.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            try
            {
                // The advisor is deleted from storage first. The list and the chart change only
                // after that succeeds.
                new ExpertAdvisorIO().DeleteExpertAdvisor(ea);
            }
            catch (ExpertAdvisorIOException ex)
            {
                MessageBox.Show(ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            _expertAdvisors.Remove(ea.Name);
            if (_client != null)
                _client.RemoveExpertAdvisor(ea);
            FormSaveFlag = true;
            FillList();
            // This clears the fields for a new entry.
            btnNew_Click(sender, e);
        }

        /// <summary>Runs the checked expert advisors on the chart and stops the unchecked ones.</summary>
        internal void ApplyToChart()
        {
            if (_client == null)
                return;
            for (int i = 0; i < lstExpertAdvisors.Items.Count; i++)
            {
                string name = (string)lstExpertAdvisors.Items[i];
                // Every list item is a key of _expertAdvisors, because FillList builds the list
                // from them.
                ExpertAdvisor ea = _expertAdvisors[name];
                bool running = _client.FindExpertAdvisor(name);
                // Only changes are applied: a checked advisor not yet running is added, an
                // unchecked running one is removed, and all others are left alone.
                if (lstExpertAdvisors.GetItemChecked(i) && !running)
                    _client.AddExpertAdvisor(ea);
                else if (!lstExpertAdvisors.GetItemChecked(i) && running)
                    _client.RemoveExpertAdvisor(ea);
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplyToChart();
            // Setting DialogResult closes a modal dialog. Because it is OK, OnFormClosing leaves
            // Iscancelled false.
            DialogResult = DialogResult.OK;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Iscancelled = true;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Any close other than Apply, including the title-bar close, counts as cancelled.
            if (DialogResult != DialogResult.OK)
                Iscancelled = true;
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            lstExpertAdvisors = new CheckedListBox();
            txtName = new TextBox();
            txtDescription = new TextBox();
            txtBuyScript = new TextBox();
            txtSellScript = new TextBox();
            txtMessage = new TextBox();
            chkPublic = new CheckBox();
            lblName = new Label();
            lblDescription = new Label();
            lblBuyScript = new Label();
            lblSellScript = new Label();
            lblMessage = new Label();
            btnNew = new NButton();
            btnSave = new NButton();
            btnDelete = new NButton();
            btnApply = new NButton();
            btnClose = new NButton();
            SuspendLayout();
            // 
            // lstExpertAdvisors
            // 
            lstExpertAdvisors.CheckOnClick = true;
            lstExpertAdvisors.Location = new Point(10, 10);
            lstExpertAdvisors.Name = "lstExpertAdvisors";
            lstExpertAdvisors.Size = new Size(180, 334);
            lstExpertAdvisors.TabIndex = 0;
            lstExpertAdvisors.SelectedIndexChanged += lstExpertAdvisors_SelectedIndexChanged;
            // 
            // labels and fields
            // 
            int y = 10;
            foreach (var pair in new[]
            {
                Tuple.Create(lblName, txtName, "Name", 20),
                Tuple.Create(lblDescription, txtDescription, "Description", 20),
                Tuple.Create(lblBuyScript, txtBuyScript, "Buy script", 80),
                Tuple.Create(lblSellScript, txtSellScript, "Sell script", 80),
                Tuple.Create(lblMessage, txtMessage, "Message [buy|sell]", 20)
            })
            {
                pair.Item1.AutoSize = true;
                pair.Item1.Location = new Point(200, y + 3);
                pair.Item1.Text = pair.Item3;
                pair.Item2.Location = new Point(310, y);
                pair.Item2.Size = new Size(330, pair.Item4);
                pair.Item2.Multiline = pair.Item4 > 20;
                pair.Item2.ScrollBars = pair.Item4 > 20 ? ScrollBars.Vertical : ScrollBars.None;
                y += pair.Item4 + 10;
            }
            txtName.Name = "txtName";
            txtDescription.Name = "txtDescription";
            txtBuyScript.Name = "txtBuyScript";
            txtSellScript.Name = "txtSellScript";
            txtMessage.Name = "txtMessage";
            chkPublic.AutoSize = true;
            chkPublic.Location = new Point(310, y);
            chkPublic.Name = "chkPublic";
            chkPublic.Text = "Share with all users";
            // 
            // buttons
            // 
            foreach (var button in new[] { Tuple.Create(btnNew, "New", 240), Tuple.Create(btnSave, "Save", 320), Tuple.Create(btnDelete, "Delete", 400),
                Tuple.Create(btnApply, "Apply", 480), Tuple.Create(btnClose, "Close", 565) })
            {
                button.Item1.Location = new Point(button.Item3, 320);
                button.Item1.Size = new Size(75, 23);
                button.Item1.Text = button.Item2;
                button.Item1.Name = "btn" + button.Item2;
            }
            btnNew.Click += btnNew_Click;
            btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click;
            btnApply.Click += btnApply_Click;
            btnClose.Click += btnClose_Click;
            // 
            // frmExpertAdvisors
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(650, 355);
            Controls.AddRange(new Control[] { lstExpertAdvisors, lblName, txtName, lblDescription, txtDescription, lblBuyScript, txtBuyScript,
                lblSellScript, txtSellScript, lblMessage, txtMessage, chkPublic, btnNew, btnSave, btnDelete, btnApply, btnClose });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmExpertAdvisors";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
