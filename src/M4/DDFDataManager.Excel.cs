/*
 * Fills in the selection controls for a trading symbol and handles a few Excel and window chores.
 * When a trading symbol is chosen, the exchange and symbol are mapped to a token, and the token to
 * a contract. The contract's expiry, strike and option type are then copied into the matching
 * combo boxes. Other members read Excel's version from the registry, end running Excel processes,
 * and open the symbol search window.
 */
namespace M4
{
    using M4.DataFeed;
    using M4.Forms;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Windows.Forms;

    public partial class DDFDataManager : DataManager
    {
        public string excelVersion()
        {
            string exlCurVer;
            string subKey = "Excel.Application\\CurVer";
            // The key is opened read-only; if it is missing, the method returns null.
            RegistryKey rKCurVer = Registry.ClassesRoot.OpenSubKey(subKey, false);
            if (rKCurVer != null)
            {
                exlCurVer = (string)rKCurVer.GetValue(String.Empty);
                // Keeps the text after the last dot, so "Excel.Application.16" gives "16"; a value
                // with no dot is returned whole.
                return exlCurVer.Substring(exlCurVer.LastIndexOf(".") + 1);
            }

            return null;
        }

        private void closeExcel()
        {
            foreach (Process p in Process.GetProcessesByName("Excel"))
            {
                if (!string.IsNullOrEmpty(p.ProcessName))
                {
                    try
                    {
                        // A failed kill is ignored, so the loop goes on to the remaining
                        // processes.
                        p.Kill();
                    }
                    catch { }
                }
            }
        }


        private void btnSearch_Click(object sender, EventArgs e)
        {
            FrmFindSymbol frm = FrmFindSymbol.GetInstance(this, m_frmMain);
            if (frm == null)
                return;

            // A saved position is applied only when one was recorded.
            if (!Properties.Settings.Default.LastLocationFindSymbol.IsEmpty)
                frm.Location = Properties.Settings.Default.LastLocationFindSymbol;

            frm.Show();

        }

        private void cboTrdSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both the exchange and the symbol must be keys in the map, or the indexer throws.
            string token = m_frmMain.TradingSymbolTokenMapDictionary[cboExng.Text][cboTrdSymbol.Text];
            string exchange = cboExng.Text;


            Contract objContract = null;
            if (m_frmMain.ContractDictionary.ContainsKey(exchange) && m_frmMain.ContractDictionary[exchange].ContainsKey(token))
            {
                objContract = m_frmMain.ContractDictionary[exchange][token];
            }

            if (objContract == null)
                return;

            string instName = cboInstName.Text;
            // Only futures and options instruments go on to fill the expiry and other fields.
            if (!instName.Contains("FUT") && !instName.Contains("OPT"))
                return;

            // Each combo is set only when the value is already in its item list; otherwise it
            // keeps its current text.
            if (cboExpiry.Items.Contains(objContract.StrExpiryDate))
                cboExpiry.Text = objContract.StrExpiryDate;

            // Strike and option type apply only to option series.
            if (!objContract.StrSeries.Contains("OPT"))
                return;

            string strikePrice = objContract.StrikePrice;
            if (cboStrike.Items.Contains(strikePrice))
                cboStrike.Text = strikePrice.ToString();

            string optionType = objContract.StrOptionType;
            if (cboType.Items.Contains(optionType))
                cboType.Text = optionType;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
