using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using M4.DataFeed;
using Nevron.UI.WinForm.Controls;
using Newtonsoft.Json.Linq;

namespace M4.User_Controls
{
    /// <summary>
    /// The fund view: the broker's funds of the login, one column per FundViewData field.
    /// </summary>
    public class CashPosition : UserControl
    {
        private static CashPosition _instance;
        // Category and ClientId first, then the amounts.
        private static readonly FieldInfo[] FundFields = typeof(FundViewData).GetFields().OrderBy(f => f.FieldType != typeof(string)).ToArray();
        private readonly frmMain _main;

        internal NDataGridView dgvFundView;

        /// <summary>
        /// Builds the grid only: no funds are fetched and _main stays null.
        /// </summary>
        public CashPosition()
        {
            InitializeComponent();
        }

        private CashPosition(frmMain main) : this()
        {
            _main = main;
            FetchFunds();
        }

        /// <summary>
        /// Single shared view; a new one is built once the old one is disposed.
        /// </summary>
        public static CashPosition GetInstance(frmMain main, DDFDataManager ctlData)
        {
            // Funds are fetched only when a new view is built; a live instance is returned as it
            // is.
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new CashPosition(main);
            }
            return _instance;
        }

        private async void FetchFunds()
        {
            JObject reply = JObject.Parse(await _main.api1.FundsAsync(UserProfile.LoginId));
            if ((string)reply["status"] != "success")
            {
                MessageBox.Show("Funds not fetched. Error reason : " + reply["message"], Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Cleared only after a success reply, so a failed fetch leaves the previous row
            // showing.
            dgvFundView.Rows.Clear();
            if (reply["data"] is JObject data)
            {
                FundViewData fund = data.ToObject<FundViewData>();
                // One row, its values in FundFields order to match the columns.
                dgvFundView.Rows.Add(FundFields.Select(f => f.GetValue(fund)).ToArray());
            }
        }

        private void InitializeComponent()
        {
            this.dgvFundView = new NDataGridView();
            this.SuspendLayout();
            // 
            // dgvFundView
            // 
            this.dgvFundView.AllowUserToAddRows = false;
            this.dgvFundView.AllowUserToDeleteRows = false;
            this.dgvFundView.AllowUserToOrderColumns = true;
            this.dgvFundView.AllowUserToResizeRows = false;
            this.dgvFundView.Dock = DockStyle.Fill;
            this.dgvFundView.Name = "dgvFundView";
            this.dgvFundView.ReadOnly = true;
            this.dgvFundView.RowHeadersVisible = false;
            this.dgvFundView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            foreach (FieldInfo field in FundFields)
            {
                // e.g. SpanMargin -> column fv_SpanMargin, header "Span Margin".
                var column = new DataGridViewTextBoxColumn { Name = "fv_" + field.Name, HeaderText = Regex.Replace(field.Name, @"\B([A-Z])", " $1") };
                column.DefaultCellStyle.Format = field.FieldType == typeof(double) ? "0.00" : "";
                this.dgvFundView.Columns.Add(column);
            }
            // 
            // CashPosition
            // 
            this.Controls.Add(this.dgvFundView);
            this.Name = "CashPosition";
            this.Size = new System.Drawing.Size(800, 400);
            this.ResumeLayout(false);
        }
    }
}
