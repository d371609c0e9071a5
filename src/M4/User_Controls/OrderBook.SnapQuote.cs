/*
 * Opens a quote window for the pending order selected in the order book. It reads the trading
 * symbol and exchange from the first selected grid row, resolves them to a contract, and shows a
 * non-modal quote form at the last saved position if one exists.
 */
#region

using System;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

#endregion

namespace M4.User_Controls
{
    public partial class OrderBook : UserControl
    {
        #region Event Handler

        private void openSnapQuote()
        {
            if (dgvPending.Rows.Count > 0)
            {
                // Both values come from the same first selected row. If rows exist but none is
                // selected, each value is null and is still passed to the lookup.
                var trdsymbol =
                    dgvPending.SelectedRows.Cast<DataGridViewRow>()
                        .Select(row => Convert.ToString(row.Cells["PTradingSymbol"].Value))
                        .FirstOrDefault();
                var exchange =
                    dgvPending.SelectedRows.Cast<DataGridViewRow>()
                        .Select(row => Convert.ToString(row.Cells["PExchange"].Value))
                        .FirstOrDefault();

                var ct = _main.m_ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdsymbol);

                var frm = new Forms.frmSnapQuote(_main.m_ctlData, ct,_main);
                frm.Text = "SnapQuote: " + Global.ExchangeMap[ct.Exchange] + ", " + trdsymbol;
                frm.ContractData = ct;

                // A saved point of (0,0) counts as empty, so the form keeps its default start
                // position.
                if (!Properties.Settings.Default.LastPositionSnapQuote.IsEmpty)
                {
                    frm.StartPosition = FormStartPosition.Manual;
                    frm.Location = Properties.Settings.Default.LastPositionSnapQuote;
                }

                frm.Show();
                frm.cboSymbol.Focus();
            }
        }

        #endregion
    }
}
