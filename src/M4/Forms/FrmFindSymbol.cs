using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    /// <summary>
    /// Finds contracts by the start of their trading symbol or symbol name and adds the chosen one
    /// to the market watch through its symbol bar (DDFDataManager.AddToGridViewFromFindSymbol);
    /// a symbol that matches no contract is refused.
    /// </summary>
    public class FrmFindSymbol : Form
    {
        private const int MaxResults = 200;
        /// <summary>
        /// There is one find window. It is rebuilt once the previous one has been disposed.
        /// </summary>
        private static FrmFindSymbol _instance;

        private DDFDataManager _data;
        private readonly frmMain _main;

        internal ComboBox cboExchange;
        internal TextBox txtSymbol;
        internal NDataGridView dgvResults;
        internal NButton btnAdd;
        internal NButton btnClose;
        internal Label lblStatus;

        private FrmFindSymbol(frmMain main)
        {
            _main = main;
            InitializeComponent();
            if (File.Exists(Global.IconPath))
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            cboExchange.Items.Add("All");
            // "All" sits at index 0 and means no exchange filter. Find and btnAdd_Click both test
            // SelectedIndex > 0 for this.
            cboExchange.Items.AddRange(main.ContractDictionary.Keys.OrderBy(k => k).Cast<object>().ToArray());
            cboExchange.SelectedIndex = 0;
        }

        /// <summary>The one find window, adding to the given market watch; null without one.</summary>
        public static FrmFindSymbol GetInstance(DDFDataManager data, frmMain main)
        {
            if (data == null || main == null)
                return null;
            if (_instance == null || _instance.IsDisposed)
                _instance = new FrmFindSymbol(main);
            // The data manager is replaced on every call, so symbols go to the manager last passed
            // in.
            _instance._data = data;
            return _instance;
        }

        /// <summary>Contracts of the chosen exchange whose trading symbol or symbol name starts with the text.</summary>
        internal List<Contract> Find(string text)
        {
            // Empty or blank text gives no results rather than every contract.
            text = (text ?? "").Trim();
            if (text.Length == 0)
                return new List<Contract>();
            string exchange = cboExchange.SelectedIndex > 0 ? cboExchange.Text : null;
            return _main.ContractDictionary
                .Where(e => exchange == null || e.Key == exchange)
                .SelectMany(e => e.Value.Values)
                .Where(c => (c.StrTrdSymbol ?? "").StartsWith(text, StringComparison.OrdinalIgnoreCase) || (c.StrSymbolName ?? "").StartsWith(text, StringComparison.OrdinalIgnoreCase))
                .OrderBy(c => !string.Equals(c.StrTrdSymbol, text, StringComparison.OrdinalIgnoreCase))
                .ThenBy(c => c.StrTrdSymbol)
                .Take(MaxResults)
                .ToList();
        }

        /// <summary>Adds the contract of the exchange and trading symbol to the market watch; false (and a notice) when there is none.</summary>
        internal bool AddSymbol(string exchange, string tradingSymbol)
        {
            Contract c = _data.ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
            if (c == null)
            {
                lblStatus.Text = "Symbol not found: " + tradingSymbol;
                return false;
            }
            // the symbol bar lists instruments by series on NSE and CDS, by instrument type elsewhere
            bool bySeries = (c.Exchange == "NSE" || c.Exchange == "CDS") && !string.IsNullOrWhiteSpace(c.StrSeries) && c.StrSeries.Trim() != "XX";
            // The expiry is held in seconds from a base time: BSE counts from Global.UnixBaseTime,
            // other exchanges from Global.NseBaseTime. It is written as ddMMMyy in upper case.
            // Zero or less means no expiry and gives "".
            string expiry = c.LExpiryDate <= 0 ? "" : (c.Exchange == "BSE" ? Global.UnixBaseTime : Global.NseBaseTime).AddSeconds(c.LExpiryDate).ToString("ddMMMyy").ToUpper();
            // and strikes in rupees (on BSE as given)
            string strike = c.Exchange == "BSE" ? c.StrikePrice : c.DStrikePrice.ToString(CultureInfo.InvariantCulture);
            // Series is passed only in the by-series case and is "" otherwise.
            _data.AddToGridViewFromFindSymbol(c.Exchange, "NORMAL", bySeries ? c.StrSeries : "", c.StrSymbolName, expiry, c.StrOptionType, strike,
                c.StrTrdSymbol, c.StrInstType);
            lblStatus.Text = c.StrTrdSymbol + " added";
            return true;
        }

        private void txtSymbol_TextChanged(object sender, EventArgs e)
        {
            // The grid is rebuilt from scratch on each keystroke and also on an exchange change,
            // which is wired to this same handler.
            dgvResults.Rows.Clear();
            foreach (Contract c in Find(txtSymbol.Text))
                dgvResults.Rows.Add(c.Exchange, c.StrTrdSymbol, c.StrSymbolName, c.StrSeries, c.StrExpiryDate);
            // "Symbol not found" shows only when something was typed and nothing matched.
            lblStatus.Text = txtSymbol.Text.Trim().Length > 0 && dgvResults.Rows.Count == 0 ? "Symbol not found" : "";
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A selected row wins. Without one, the typed text is tried as an exact trading symbol
            // on the chosen exchange, or with "" when "All" is chosen.
            DataGridViewRow row = dgvResults.SelectedRows.Count > 0 ? dgvResults.SelectedRows[0] : null;
            if (row != null)
                AddSymbol(Convert.ToString(row.Cells["Exchange"].Value), Convert.ToString(row.Cells["TradingSymbol"].Value));
            else
                AddSymbol(cboExchange.SelectedIndex > 0 ? cboExchange.Text : "", txtSymbol.Text.Trim().ToUpper());
        }

        private void txtSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter is consumed here, so it only adds the symbol and goes no further as a key
                // press.
                e.SuppressKeyPress = true;
                btnAdd.PerformClick();
            }
            else if (e.KeyCode == Keys.Down && dgvResults.Rows.Count > 0)
            {
                // Down moves focus into the results, so the arrow keys can then pick a row.
                dgvResults.Focus();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The position is written to the settings object only. Nothing here saves the
            // settings.
            Properties.Settings.Default.LastLocationFindSymbol = Location;
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            cboExchange = new ComboBox();
            txtSymbol = new TextBox();
            dgvResults = new NDataGridView();
            btnAdd = new NButton();
            btnClose = new NButton();
            lblStatus = new Label();
            ((System.ComponentModel.ISupportInitialize)dgvResults).BeginInit();
            SuspendLayout();
            // 
            // cboExchange
            // 
            cboExchange.DropDownStyle = ComboBoxStyle.DropDownList;
            cboExchange.Location = new Point(10, 10);
            cboExchange.Name = "cboExchange";
            cboExchange.Size = new Size(70, 21);
            cboExchange.TabIndex = 0;
            cboExchange.SelectedIndexChanged += txtSymbol_TextChanged;
            // 
            // txtSymbol
            // 
            txtSymbol.CharacterCasing = CharacterCasing.Upper;
            txtSymbol.Location = new Point(86, 10);
            txtSymbol.Name = "txtSymbol";
            txtSymbol.Size = new Size(220, 20);
            txtSymbol.TabIndex = 1;
            txtSymbol.TextChanged += txtSymbol_TextChanged;
            txtSymbol.KeyDown += txtSymbol_KeyDown;
            // 
            // btnAdd, btnClose
            // 
            btnAdd.Location = new Point(312, 9);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(60, 23);
            btnAdd.TabIndex = 2;
            btnAdd.Text = "Add";
            btnAdd.Click += btnAdd_Click;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(378, 9);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(60, 23);
            btnClose.TabIndex = 3;
            btnClose.Text = "Close";
            btnClose.Click += (s, e) => Close();
            // 
            // dgvResults
            // 
            dgvResults.AllowUserToAddRows = false;
            dgvResults.AllowUserToDeleteRows = false;
            dgvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvResults.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvResults.Columns.Add("Exchange", "Exchange");
            dgvResults.Columns.Add("TradingSymbol", "Trading Symbol");
            dgvResults.Columns.Add("Symbol", "Symbol");
            dgvResults.Columns.Add("Series", "Series");
            dgvResults.Columns.Add("Expiry", "Expiry");
            dgvResults.Location = new Point(10, 38);
            dgvResults.MultiSelect = false;
            dgvResults.Name = "dgvResults";
            dgvResults.ReadOnly = true;
            dgvResults.RowHeadersVisible = false;
            dgvResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvResults.Size = new Size(428, 220);
            dgvResults.TabIndex = 4;
            dgvResults.CellDoubleClick += (s, e) => btnAdd.PerformClick();
            // 
            // lblStatus
            // 
            lblStatus.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblStatus.AutoSize = true;
            lblStatus.Location = new Point(10, 264);
            lblStatus.Name = "lblStatus";
            // 
            // FrmFindSymbol
            // 
            CancelButton = btnClose;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(448, 284);
            Controls.AddRange(new Control[] { cboExchange, txtSymbol, btnAdd, btnClose, dgvResults, lblStatus });
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmFindSymbol";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Find Symbol";
            ((System.ComponentModel.ISupportInitialize)dgvResults).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
