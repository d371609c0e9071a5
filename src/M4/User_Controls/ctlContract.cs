/*
 * Keeps ContractObj in step with two combo boxes, an exchange list and a trading-symbol list. The
 * exchange list is filled on load from UserProfile.Exchanges. Picking an exchange refills the
 * symbol list from the main window's map for that exchange, and every symbol text change looks the
 * contract up again. SetContract and Clear write the boxes first and then overwrite ContractObj,
 * because the box events would otherwise replace it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;

namespace M4.User_Controls
{
    /// <summary>
    /// Picks the contract of one leg of a two- or three-leg order: an exchange of the user and a
    /// trading symbol of that exchange. The order window reads the chosen contract as ContractObj.
    /// </summary>
    public class ctlContract : UserControl
    {
        private readonly ComboBox cboExchange = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(0, 0), Width = 70 };
        /// <summary>
        /// Editable with autocomplete, so the text can name no listed symbol; ContractObj is then
        /// null.
        /// </summary>
        private readonly ComboBox cboTrdSymbol = new ComboBox { Location = new Point(74, 0), Width = 170, AutoCompleteMode = AutoCompleteMode.SuggestAppend, AutoCompleteSource = AutoCompleteSource.ListItems };

        /// <summary>
        /// The contract named by the two boxes, or null when they name none.
        /// </summary>
        public Contract ContractObj { get; private set; }

        public ctlContract()
        {
            Size = new Size(246, 23);
            Controls.Add(cboExchange);
            Controls.Add(cboTrdSymbol);
            cboExchange.SelectedIndexChanged += cboExchange_SelectedIndexChanged;
            // Also fires on text set by SetContract and Clear, which is why both assign
            // ContractObj after changing the text.
            cboTrdSymbol.TextChanged += (sender, e) => ContractObj = FindContract(cboExchange.Text, cboTrdSymbol.Text);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The guard stops a second load from adding the exchanges again.
            if (cboExchange.Items.Count == 0)
            {
                cboExchange.Items.AddRange(UserProfile.Exchanges.ToArray<object>());
            }
        }

        /// <summary>
        /// Shows the given contract; null clears the leg.
        /// </summary>
        public void SetContract(Contract contract)
        {
            if (contract == null)
            {
                Clear();
                return;
            }
            if (!cboExchange.Items.Contains(contract.Exchange))
            {
                cboExchange.Items.Add(contract.Exchange);
            }
            // Changing the selection raises SelectedIndexChanged, which refills the symbol list
            // for this exchange before the symbol text is set.
            cboExchange.SelectedItem = contract.Exchange;
            cboTrdSymbol.Text = contract.StrTrdSymbol;
            // Must follow the text assignment: the TextChanged lookup has already set ContractObj,
            // and the given object replaces that result.
            ContractObj = contract;
        }

        public void Clear()
        {
            // The TextChanged lookup runs here; the next line forces null whatever it found. The
            // exchange stays selected.
            cboTrdSymbol.Text = "";
            ContractObj = null;
        }

        private void cboExchange_SelectedIndexChanged(object sender, EventArgs e)
        {
            cboTrdSymbol.Items.Clear();
            var main = frmMain.GInstance;
            if (main != null && main.TradingSymbolTokenMapDictionary.ContainsKey(cboExchange.Text))
            {
                cboTrdSymbol.Items.AddRange(main.TradingSymbolTokenMapDictionary[cboExchange.Text].Keys.OrderBy(s => s).ToArray<object>());
            }
            // The current symbol text may also exist on the new exchange, so it is resolved again.
            ContractObj = FindContract(cboExchange.Text, cboTrdSymbol.Text);
        }

        private static Contract FindContract(string exchange, string trdSymbol)
        {
            var main = frmMain.GInstance;
            string token;
            // Two lookups: trading symbol to token in the exchange's map, then token to contract
            // in ContractDictionary. A miss at any step gives null.
            if (main == null || !main.TradingSymbolTokenMapDictionary.ContainsKey(exchange) || !main.TradingSymbolTokenMapDictionary[exchange].TryGetValue(trdSymbol, out token))
            {
                return null;
            }
            Contract contract;
            return main.ContractDictionary.ContainsKey(exchange) && main.ContractDictionary[exchange].TryGetValue(token, out contract) ? contract : null;
        }
    }
}
