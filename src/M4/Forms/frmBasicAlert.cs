using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using M4.DataFeed;

namespace M4.Forms
{
    /// <summary>
    /// Sets a price alert with the broker on the contract selected in a market watch, starting
    /// from its last price.
    /// </summary>
    public class frmBasicAlert : Form
    {
        private readonly frmMain m_frmMain;
        private Contract m_Contract;
        private Label lblContract;
        private ComboBox cboCondition;
        private TextBox txtPrice;
        private TextBox txtName;
        private Button btnSet;
        private Button btnCancel;

        public frmBasicAlert(Contract contract, frmMain main, string ltp)
        {
            m_frmMain = main;
            InitializeComponent();
            if (new FileInfo(Global.IconPath).Exists)
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            // The setter also writes the label, so the contract must not be null.
            ContractData = contract;
            // The price starts as the last-price text exactly as passed in. It is not parsed here.
            txtPrice.Text = ltp;
            txtName.Text = contract.StrTrdSymbol;
        }

        /// <summary>The contract the alert is set on.</summary>
        public Contract ContractData
        {
            get { return m_Contract; }
            set
            {
                m_Contract = value;
                lblContract.Text = value.Exchange + " " + value.StrTrdSymbol;
            }
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // A blank name falls back to the trading symbol.
            string name = txtName.Text.Trim() == "" ? m_Contract.StrTrdSymbol : txtName.Text.Trim();
            // The form closes only when SendAlert returns true. Otherwise it stays open so the
            // input can be corrected.
            if (ctlAlert.SendAlert(m_frmMain, m_Contract, cboCondition.Text, txtPrice.Text, name))
                Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            lblContract = new Label();
            cboCondition = new ComboBox();
            txtPrice = new TextBox();
            txtName = new TextBox();
            btnSet = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblContract.Name = "lblContract";
            lblContract.SetBounds(12, 12, 260, 20);
            Controls.Add(new Label { Text = "Last price", Location = new Point(12, 43), AutoSize = true });
            cboCondition.Name = "cboCondition";
            cboCondition.DropDownStyle = ComboBoxStyle.DropDownList;
            cboCondition.Items.AddRange(new object[] { ">=", "<=" });
            cboCondition.SelectedIndex = 0;
            cboCondition.SetBounds(90, 40, 50, 23);
            txtPrice.Name = "txtPrice";
            txtPrice.SetBounds(146, 40, 126, 23);
            Controls.Add(new Label { Text = "Name", Location = new Point(12, 73), AutoSize = true });
            txtName.Name = "txtName";
            txtName.SetBounds(90, 70, 182, 23);
            btnSet.Name = "btnSet";
            btnSet.Text = "Set Alert";
            btnSet.SetBounds(116, 104, 75, 25);
            btnSet.Click += btnSet_Click;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.SetBounds(197, 104, 75, 25);
            btnCancel.Click += btnCancel_Click;
            Controls.AddRange(new Control[] { lblContract, cboCondition, txtPrice, txtName, btnSet, btnCancel });
            AcceptButton = btnSet;
            CancelButton = btnCancel;
            ClientSize = new Size(284, 141);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "frmBasicAlert";
            Text = "Set Alert";
            ResumeLayout(false);
        }
    }
}
