using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using M4.DataFeed;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    /// <summary>
    /// Asks what a new chart shows: the contract (picked in a ContractSearch, starting from the row
    /// selected in the market watch), the periodicity, the bar size and the days (months for daily
    /// and longer bars).
    /// </summary>
    public class frmSelectChart : Form
    {
        private readonly DDFDataManager _data;
        private readonly Contract _gridContract;

        internal ContractSearch contractSearch;
        internal ComboBox cboPeriodicity;
        internal NumericUpDown numInterval;
        internal NumericUpDown numDays;
        private Label lblPeriodicity;
        private Label lblInterval;
        private Label lblDays;
        private NButton btnOK;
        private NButton btnCancel;

        public frmSelectChart(DDFDataManager data)
        {
            _data = data;
            InitializeComponent();
            if (File.Exists(Global.IconPath))
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            foreach (DataManager.Periodicity p in new[] { DataManager.Periodicity.Minutely, DataManager.Periodicity.Hourly, DataManager.Periodicity.Daily, DataManager.Periodicity.Weekly, DataManager.Periodicity.Monthly })
                cboPeriodicity.Items.Add(p);
            // The periodicity handler is already attached, so this enables numInterval and labels
            // the count "Days".
            cboPeriodicity.SelectedItem = DataManager.Periodicity.Minutely;
            // NumericUpDown throws if Value is outside Minimum..Maximum, so the saved interval is
            // clamped to 1..240 (300 gives 240, 0 gives 1).
            numInterval.Value = Math.Max(1, Math.Min(Global.IntervalIntraday, (int)numInterval.Maximum));

            contractSearch.Init(data.m_frmMain);
            _gridContract = data.ReturnContractGivenExcgAndTrdSymbol(data.GetSelectedExchangeFromGrid(), data.GetSelectedTrdSymbolFromGrid());
            // The search is prefilled only when it lists the row's exchange; otherwise it starts
            // empty, and Selection still falls back to the row's contract.
            if (_gridContract != null && contractSearch.cboExng.Items.Contains(_gridContract.Exchange))
            {
                // down to the row's contract itself, named as the lists name it (as FrmFindSymbol does)
                Contract c = _gridContract;
                // NSE and CDS contracts with a real series (not blank or "XX") are listed by
                // series; all others are listed by instrument type.
                bool bySeries = (c.Exchange == "NSE" || c.Exchange == "CDS") && !string.IsNullOrWhiteSpace(c.StrSeries) && c.StrSeries.Trim() != "XX";
                contractSearch.TxExchange = c.Exchange;
                contractSearch.TxSeriesInstrument = bySeries ? c.StrSeries : c.StrInstType;
                contractSearch.TxSymbol = c.StrSymbolName;
                contractSearch.TxExpiry = c.StrExpiryDate;
                // BSE takes the strike string as it is; the others format the numeric strike
                // invariantly, so the decimal separator is always '.'.
                contractSearch.TxStrike = c.Exchange == "BSE" ? c.StrikePrice : c.DStrikePrice.ToString(CultureInfo.InvariantCulture);
                contractSearch.TxOptionType = c.StrOptionType;
            }
        }

        /// <summary>Shows the dialog; an empty selection (no Symbol) when it is cancelled.</summary>
        public ChartSelection GetChartSelection()
        {
            // The form is disposed once the dialog returns, after the selection has been read, so
            // an instance can be shown only once.
            using (this)
                return ShowDialog() == DialogResult.OK ? Selection() : new ChartSelection();
        }

        /// <summary>The selection the controls hold: the searched contract, else the market watch row.</summary>
        internal ChartSelection Selection()
        {
            Contract contract = contractSearch.Contract ?? _gridContract;
            var periodicity = (DataManager.Periodicity)cboPeriodicity.SelectedItem;
            bool intraday = periodicity == DataManager.Periodicity.Minutely || periodicity == DataManager.Periodicity.Hourly;
            return new ChartSelection
            {
                Symbol = contract == null ? "" : contract.StrTrdSymbol,
                Exchange = contract == null ? "" : contract.Exchange,
                Periodicity = periodicity,
                Interval = intraday ? (int)numInterval.Value : 1,
                Days = (int)numDays.Value
            };
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Without a symbol DialogResult stays unset, so the modal dialog stays open.
            if (string.IsNullOrEmpty(Selection().Symbol))
            {
                MessageBox.Show("Please select a symbol.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void cboPeriodicity_SelectedIndexChanged(object sender, EventArgs e)
        {
            var periodicity = (DataManager.Periodicity)cboPeriodicity.SelectedItem;
            bool intraday = periodicity == DataManager.Periodicity.Minutely || periodicity == DataManager.Periodicity.Hourly;
            numInterval.Enabled = intraday;
            lblDays.Text = intraday ? "Days" : "Months";
        }

        private void InitializeComponent()
        {
            contractSearch = new ContractSearch();
            cboPeriodicity = new ComboBox();
            numInterval = new NumericUpDown();
            numDays = new NumericUpDown();
            lblPeriodicity = new Label();
            lblInterval = new Label();
            lblDays = new Label();
            btnOK = new NButton();
            btnCancel = new NButton();
            ((System.ComponentModel.ISupportInitialize)numInterval).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numDays).BeginInit();
            SuspendLayout();
            // 
            // contractSearch
            // 
            contractSearch.Location = new Point(10, 12);
            contractSearch.Name = "contractSearch";
            contractSearch.TabIndex = 0;
            // 
            // lblPeriodicity, cboPeriodicity
            // 
            lblPeriodicity.AutoSize = true;
            lblPeriodicity.Location = new Point(10, 49);
            lblPeriodicity.Text = "Periodicity";
            cboPeriodicity.DropDownStyle = ComboBoxStyle.DropDownList;
            cboPeriodicity.Location = new Point(75, 45);
            cboPeriodicity.Name = "cboPeriodicity";
            cboPeriodicity.Size = new Size(100, 21);
            cboPeriodicity.TabIndex = 1;
            cboPeriodicity.SelectedIndexChanged += cboPeriodicity_SelectedIndexChanged;
            // 
            // lblInterval, numInterval
            // 
            lblInterval.AutoSize = true;
            lblInterval.Location = new Point(190, 49);
            lblInterval.Text = "Interval";
            numInterval.Location = new Point(240, 45);
            numInterval.Minimum = 1;
            numInterval.Maximum = 240;
            numInterval.Name = "numInterval";
            numInterval.Size = new Size(55, 20);
            numInterval.TabIndex = 2;
            // 
            // lblDays, numDays
            // 
            lblDays.AutoSize = true;
            lblDays.Location = new Point(310, 49);
            lblDays.Text = "Days";
            numDays.Location = new Point(360, 45);
            numDays.Maximum = 365;
            numDays.Name = "numDays";
            numDays.Size = new Size(55, 20);
            numDays.TabIndex = 3;
            // 
            // btnOK, btnCancel
            // 
            btnOK.Location = new Point(614, 44);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 4;
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(695, 44);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            // 
            // frmSelectChart
            // 
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(790, 80);
            Controls.Add(contractSearch);
            Controls.Add(lblPeriodicity);
            Controls.Add(cboPeriodicity);
            Controls.Add(lblInterval);
            Controls.Add(numInterval);
            Controls.Add(lblDays);
            Controls.Add(numDays);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSelectChart";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "New Chart";
            ((System.ComponentModel.ISupportInitialize)numInterval).EndInit();
            ((System.ComponentModel.ISupportInitialize)numDays).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
