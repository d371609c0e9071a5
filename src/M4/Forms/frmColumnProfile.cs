using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    /// <summary>
    /// Choose columns: ticks a grid's columns (by header text) and shows only the ticked ones on OK.
    /// </summary>
    public class frmColumnProfile : NForm
    {
        private readonly DataGridView _grid;
        private CheckedListBox lstColumns;
        private NButton btnOK;
        private NButton btnCancel;

        public frmColumnProfile(DataGridView grid, Dictionary<string, bool> columnVisibility)
        {
            _grid = grid;
            InitializeComponent();
            // Each item is a header text ticked as given. The list follows the dictionary's order.
            foreach (var column in columnVisibility)
            {
                lstColumns.Items.Add(column.Key, column.Value);
            }
        }

        private void InitializeComponent()
        {
            lstColumns = new CheckedListBox();
            btnOK = new NButton();
            btnCancel = new NButton();
            SuspendLayout();
            lstColumns.CheckOnClick = true;
            lstColumns.Location = new System.Drawing.Point(12, 12);
            lstColumns.Name = "lstColumns";
            lstColumns.Size = new System.Drawing.Size(220, 300);
            btnOK.Location = new System.Drawing.Point(76, 322);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 25);
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(157, 322);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 25);
            btnCancel.Text = "Cancel";
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(244, 357);
            Controls.Add(lstColumns);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmColumnProfile";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Choose Columns";
            ResumeLayout(false);
        }

        /// <summary>
        /// Shows the ticked columns, hides the others, and closes.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewColumn column in _grid.Columns)
            {
                // Columns are matched by header text. A column whose header is not listed keeps
                // its visibility, and columns sharing a header share one tick.
                var index = lstColumns.Items.IndexOf(column.HeaderText);
                if (index >= 0)
                {
                    column.Visible = lstColumns.GetItemChecked(index);
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
