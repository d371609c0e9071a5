/*
 * Drives the order form's cascading instrument pickers and the keyboard and field behaviour around
 * them. Choosing an exchange fills instrument names, an instrument fills symbols, a symbol fills
 * trading symbols and expiries, and an expiry fills strikes. Each level clears and disables the
 * levels below it, then fills its own list from a dictionary on main, keyed by texts joined with
 * "_NORMAL_" and "_". Setting SelectedIndex in code fires the next handler at once, so one
 * exchange change can run the whole chain. Each resolved trading symbol goes through
 * SetContractFromControl into the shared ContractObj, which the multi-leg helpers, price and
 * quantity stepping, and cover-order range code then read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Obbetro;
using Nevron.UI.WinForm.Controls;
using M4.DataFeed;
namespace M4.Forms
{
    public partial class frmOrder : NForm
    {
        #region COMBO SELECTION CHANGED
        /// <summary>
        /// Every order type first offers DAY and IOC validity. SL and SLM then narrow validity to
        /// DAY alone. MARKET and SLM force the price to zero and lock the field, and the other
        /// types re-enable it and reload the price through SetPrice. SP, 2L and 3L switch the leg
        /// radio buttons, but only when the matching one is not already checked, so a repeated
        /// selection does not reset the leg combo to its first entry.
        /// </summary>
        private void cboOrderType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The validity list is rebuilt on every change, so any validity the user chose earlier
            // is dropped and index 0 (DAY) is selected.
            this.cboValidity.Items.Clear();
            this.cboValidity.Items.Add("DAY");
            this.cboValidity.Items.Add("IOC");
            this.cboValidity.SelectedIndex = 0; 
            if (this.cboOrderType.Text == "MARKET" || this.cboOrderType.Text == "SLM")
            {
                this.txtPrice.Text = "0";
                this.txtPrice.Enabled = false;
            }
            else
            {
                this.txtPrice.Enabled = true;
                if (this.cboOrderType.SelectedText != "MARKET")
                {
                    SetPrice();
                }
            }
            // Trigger price is editable only for the two stop-loss types. These types also replace
            // the DAY/IOC list built above with DAY alone.
            if (this.cboOrderType.Text == "SL" || this.cboOrderType.Text == "SLM")
            {
                this.txtTriggerPrice.Enabled = true;
                this.cboValidity.Items.Clear();
                this.cboValidity.Items.Add("DAY");
                this.cboValidity.SelectedIndex = 0;
            }
            else
            {
                this.txtTriggerPrice.Enabled = false;
            }
            if (this.cboOrderType.Text == "SP" || this.cboOrderType.Text == "2L")
            {
                if (!this.rbo2lOrder.Checked)
                {
                    this.rbo2lOrder.Checked = true;
                    this.cbo2lOrder.SelectedIndex = 0;
                }
            }
            else if (this.cboOrderType.Text == "3L")
            {
                if (!this.rbo3lOrder.Checked)
                {
                    this.rbo3lOrder.Checked = true;
                    this.cbo3lOrder.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Shows a product hint as a tooltip on the product combo. A negative index means nothing
        /// is selected, for example while the list is being cleared, and the handler then does
        /// nothing. CO switches the form to the cover-order radio, resetting the 2-leg combo only
        /// when that radio was not already on. Products without a hint, including CO, get an empty
        /// tooltip text.
        /// </summary>
        private void cboProduct_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cboProduct.SelectedIndex < 0)
                return;

            string message = "";

            if (this.cboProduct.Text == "NRML")
                message = "Carry forward order type for futrue and options stock.";
            else if (this.cboProduct.Text == "MIS")
                message = "Margin Order, It will be squared off till 3:30 pm today.";
            else if (this.cboProduct.Text == "CNC")
                message = "Delivery Order for equity stocks only.";
            else if (this.cboProduct.Text == "CO")
            {
                if (!this.rboCoverOrder.Checked)
                {
                    this.rboCoverOrder.Checked = true;
                    this.cbo2lOrder.SelectedIndex = 0;
                }
            }

            // A new ToolTip object is created on each selection change and given the current
            // message.
            System.Windows.Forms.ToolTip tlt = new ToolTip();

            tlt.SetToolTip(this.cboProduct, message);
        }

        /// <summary>
        /// "Spread" puts the second leg on the side opposite the main Buy/Sell choice: a main buy
        /// gives a sell second leg. It then loads the matching futures contract into the second-leg
        /// control. GetSpreadContract returns null for non-futures or non-"_fo" exchanges, and in
        /// that case the second-leg control keeps its previous contract.
        /// </summary>
        private void cbo2lOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cbo2lOrder.Text == "Spread")
            {

                if (this.rboBuy.Checked)
                    this.rboSell2lOrder.Checked = true;
                else
                    this.rboBuy2lOrder.Checked = true;

                Contract spreadContract = GetSpreadContract();
                if (spreadContract != null)
                {
                    this.ctlContract2Leg.SetContract(spreadContract);
                }
            }
        }

        /// <summary>
        /// Fills legs two and three for the 3-leg strategies. Both cases act only when the main
        /// contract is an option, judged by a series starting with "OPT". Any other text in the
        /// combo changes nothing.
        /// </summary>
        private void cbo3lOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.cbo3lOrder.Text)
            {
                case "Butterfly":
                    // Butterfly puts both wings on the side opposite the main leg. It uses the
                    // same option type with the nearest lower strike on leg two and the nearest
                    // higher strike on leg three. Example: with strikes 100, 105 and 110 and the
                    // main leg at 105, leg two gets 100 and leg three gets 110.
                    if (ContractObj != null && ContractObj.StrSeries.StartsWith("OPT"))
                    {
                        if (this.rboBuy.Checked)
                        {
                            rboSell2lOrder.Checked = true;
                            rboSell3lOrder.Checked = true;
                        }
                        else
                        {
                            rboBuy2lOrder.Checked = true;
                            rboBuy3lOrder.Checked = true;
                        }
                        // An option type containing "C" in any case is treated as a call, and
                        // anything else as a put.
                        if (ContractObj.StrOptionType.ToUpper().Contains("C"))
                        {
                            this.ctlContract2Leg.SetContract(GetLowerStrikeContract("C"));
                            this.ctlContract3Leg.SetContract(GetHigherStrikeContract("C"));
                        }
                        else
                        {
                            this.ctlContract2Leg.SetContract(GetLowerStrikeContract("P"));
                            this.ctlContract3Leg.SetContract(GetHigherStrikeContract("P"));
                        }
                    }
                    break;

                case "Conrev":
                    // Conrev puts the opposite option type at the same strike on leg two and the
                    // same-expiry future on leg three. The leg sides depend on both the main side
                    // and the option type. Buy call gives sell/sell, sell call gives buy/buy, and
                    // buy put gives sell/buy. The final else gives buy/sell, which covers sell put
                    // and any other combination.
                    if (ContractObj != null && ContractObj.StrSeries.StartsWith("OPT"))
                    {
                        Contract contractOption = null;
                        if (this.rboBuy.Checked && ContractObj.StrOptionType.ToUpper().Contains("C"))
                        {
                            rboSell2lOrder.Checked = true;
                            rboSell3lOrder.Checked = true;
                            contractOption = GetCounterCallPutOfSameStrike("C");
                        }
                        else if (this.rboSell.Checked && ContractObj.StrOptionType.ToUpper().Contains("C"))
                        {
                            rboBuy2lOrder.Checked = true;
                            rboBuy3lOrder.Checked = true;
                            contractOption = GetCounterCallPutOfSameStrike("C");
                        }
                        else if (this.rboBuy.Checked && ContractObj.StrOptionType.ToUpper().Contains("P"))
                        {
                            rboSell2lOrder.Checked = true;
                            rboBuy3lOrder.Checked = true;
                            contractOption = GetCounterCallPutOfSameStrike("P");
                        }
                        else
                        {
                            rboBuy2lOrder.Checked = true;
                            rboSell3lOrder.Checked = true;
                            contractOption = GetCounterCallPutOfSameStrike("P");
                        }
                        this.ctlContract2Leg.SetContract(contractOption);
                        this.ctlContract3Leg.SetContract(GetFutureWithSameExpiry());
                    }
                    break;

            }
        }

        /// <summary>
        /// Finds a future of the same symbol whose expiry text contains the main contract's expiry
        /// text. It scans every contract of that exchange in _contractDictionary. When several
        /// match, the last one enumerated is returned. It returns null when there is no contract or
        /// the exchange name lacks "_fo".
        /// </summary>
        private Contract GetFutureWithSameExpiry()
        {
            if (ContractObj == null || ContractObj.Exchange.Contains("_fo") == false)
            {
                return null;
            }
            Contract contractReturnFuture = null;

            foreach (KeyValuePair<string, Contract> item2 in _contractDictionary[ContractObj.Exchange])
            {
                if (item2.Value.StrSymbolName == ContractObj.StrSymbolName && item2.Value.StrSeries.StartsWith("FUT") && item2.Value.StrExpiryDate.Contains(ContractObj.StrExpiryDate))
                {
                    contractReturnFuture = item2.Value;
                }
            }

            return contractReturnFuture;
        }

        #endregion

        /// <summary>
        /// Refills strikes from main.Strike, using the exchange, instrument, symbol and expiry key,
        /// and selects the first strike. It does nothing when no symbol is chosen. A missing key
        /// leaves the list empty with its text reset.
        /// </summary>
        private void PopulateStrikePrice()
        {
            if (cboSymbol.Text == "")
                return;

            cboStrike.Items.Clear();

            if (main.Strike.ContainsKey(cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text) == true)
            {
                this.cboStrike.Items.AddRange(main.Strike[cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text].ToArray());
            }

            cboStrike.ResetText();
            if (cboStrike.Items.Count > 0)
            {
                cboStrike.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Refills the expiry list for the current exchange, instrument and symbol, and selects the
        /// first expiry. Selecting it fires cboExpiry_SelectedIndexChanged. An empty symbol leaves
        /// the existing list untouched.
        /// </summary>
        private void PopulateExpiry()
        {

            if (cboSymbol.Text == "")
                return;

            cboExpiry.Items.Clear();

            String key = cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text;

            if (main.Expiry.ContainsKey(key) == true)
            {
                this.cboExpiry.Items.AddRange(main.Expiry[cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text].ToArray());
            }

            cboExpiry.ResetText();

            if (cboExpiry.Items.Count > 0)
                cboExpiry.SelectedIndex = 0;

        }

        /// <summary>
        /// Resets the picker chain for the current exchange. Instrument and symbol are enabled,
        /// while type, strike and expiry are disabled until an instrument calls for them. The type
        /// text is preset to "CE". NSE and BSE try to select "EQ", and other exchanges take the
        /// first instrument when one exists.
        /// </summary>
        private void PopulateInstrumentComboboxBasedOnExchange()
        {
            this.cboInstName.Enabled = true;
            this.cboSymbol.Enabled = true;
            this.cboType.Enabled = false;
            this.cboStrike.Enabled = false;
            this.cboExpiry.Enabled = false;

            this.cboType.ResetText();
            this.cboType.SelectedText = "CE";

            this.cboInstName.Items.Clear();
            this.cboSymbol.Items.Clear();

            if (main.InstName.ContainsKey(this.cboExng.Text + "_NORMAL") == true)
            {
                this.cboInstName.Items.AddRange(main.InstName[this.cboExng.Text + "_NORMAL"].ToArray());
            }

            if (this.cboExng.Text == "NSE" || this.cboExng.Text == "BSE")
            {
                this.cboInstName.SelectedItem = "EQ";
            }

            else if (this.cboInstName.Items.Count > 0)
                this.cboInstName.SelectedIndex = 0;

        }

        /// <summary>
        /// Restarts the chain when the exchange changes. Everything below the exchange is cleared
        /// and disabled first. If main is not yet available, the form is left in that cleared
        /// state.
        /// </summary>
        private void cboExng_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.cboExng.Text))
                return;

            
            ClearAndDisablecbs();
            if ((object)main == null)
                return;
            // This indexes main.InstName directly, without the ContainsKey check that
            // PopulateInstrumentComboboxBasedOnExchange uses, so an exchange without an "_NORMAL"
            // entry raises KeyNotFoundException here.
            this.cboInstName.Items.AddRange(main.InstName[this.cboExng.Text + "_NORMAL"].ToArray());

            if (this.cboInstName.Items.Count > 0)
            {
                cboInstName.Enabled = true;
                // For BSE, "EQ" is preferred and nothing is selected when it is absent. Other
                // exchanges take index 0, which fires cboInstName_SelectedIndexChanged.
                if (this.cboExng.Text == Obbetro.Exchange.BSE.ToString())
                {
                    if (cboInstName.Items.Contains("EQ"))
                        cboInstName.Text = "EQ";
                }
                else
                {
                    cboInstName.SelectedIndex = 0;
                }

            }
        }
        /// <summary>
        /// Clears every list below the exchange, including the cached trading symbols, and disables
        /// those combos. The type combo keeps its items and is only disabled.
        /// </summary>
        private void ClearAndDisablecbs()
        {
            this.cboInstName.Items.Clear();
            this.cboSymbol.Items.Clear();
            this.cboExpiry.Items.Clear();
            this.cboStrike.Items.Clear();
            this._tradingSymbolList.Clear();

            this.cboInstName.Enabled = false;
            this.cboSymbol.Enabled = false;
            this.cboExpiry.Enabled = false;
            this.cboType.Enabled = false;
            this.cboStrike.Enabled = false;

        }

        /// <summary>
        /// Refills symbols for the chosen instrument and decides which pickers apply, using
        /// substrings of the instrument name. Setting the symbol index to 0 runs
        /// cboSymbol_SelectedIndexChanged before the checks below, so ContractObj is already
        /// updated when the quantity is set at the end.
        /// </summary>
        private void cboInstName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.cboInstName.Text))
                return;

            this.cboSymbol.Items.Clear();
            this.cboExpiry.Items.Clear();
            this.cboStrike.Items.Clear();

            this.cboExpiry.Enabled = false;
            this.cboStrike.Enabled = false;
            this.cboType.Enabled = false;
            
            if (main.Symbols.ContainsKey(this.cboExng.Text + "_NORMAL_" + cboInstName.Text) == true)
            {
                this.cboSymbol.Items.AddRange(main.Symbols[this.cboExng.Text + "_NORMAL_" + cboInstName.Text].ToArray());

                if (cboSymbol.Items.Count > 0)
                {
                    this.cboSymbol.Enabled = true;
                    this.cboSymbol.SelectedIndex = 0;
                }
            }

            // Option-like names contain "OPT", "IO" or "SO" and enable strike, type and expiry.
            // "AUCSO" contains "SO" but is excluded and falls through to the later checks.
            // Future-like names enable only expiry, and "INDICES" or "UND" names disable all
            // three. The order of the checks matters, because a name matching several substrings
            // takes the first branch.
            if ((this.cboInstName.Text.Contains("OPT") || this.cboInstName.Text.Contains("IO") || this.cboInstName.Text.Contains("SO")) && !(this.cboInstName.Text.Contains("AUCSO")))
            {
                this.cboStrike.Enabled = true;
                this.cboType.Enabled = true;
                this.cboExpiry.Enabled = true;
                this.cboType.SelectedIndex = 0;
            }
            else if (this.cboInstName.Text.Contains("FUT") || this.cboInstName.Text.Contains("IF") || this.cboInstName.Text.Contains("SF"))
            {
                this.cboStrike.Enabled = false;
                this.cboType.Enabled = false;
                this.cboExpiry.Enabled = true;
            }
            else if (this.cboInstName.Text.Contains("INDICES"))
            {
                this.cboStrike.Enabled = false;
                this.cboExpiry.Enabled = false;
                this.cboType.Enabled = false;
            }
            else if (this.cboInstName.Text.Contains("UND"))
            {
                this.cboStrike.Enabled = false;
                this.cboType.Enabled = false;
                this.cboExpiry.Enabled = false;
            }


            // The default quantity becomes one lot of the contract resolved by the symbol step.
            this.txtQty.Text = ContractObj.LLotSize.ToString();
        }

        /// <summary>
        /// Loads the trading symbols for the chosen symbol, takes the first as the current
        /// TradingSymbol and resolves ContractObj from it. Expiries are listed only when the
        /// instrument name contains "OPT" or "FUT". Selecting the first expiry then runs
        /// cboExpiry_SelectedIndexChanged, which may pick a more specific trading symbol.
        /// </summary>
        private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.cboSymbol.Text))
                return;


            this._tradingSymbolList.Clear();
            this.cboExpiry.Items.Clear();
            this.cboStrike.Items.Clear();

            String key = this.cboExng.Text + "_NORMAL_" + this.cboInstName.Text + "_" + this.cboSymbol.Text;

            if (main.TrdSymbols.ContainsKey(key) == true)
            {
                _tradingSymbolList.AddRange(main.TrdSymbols[key].ToArray());
            }

            if (this._tradingSymbolList.Count > 0)
            {
                this.TradingSymbol = _tradingSymbolList[0];
                SetContractFromControl();
            }

            if (main.Expiry.ContainsKey(key) == true)
            {
                if (cboInstName.Text.Contains("OPT") || cboInstName.Text.Contains("FUT"))
                {
                    this.cboExpiry.Items.AddRange(main.Expiry[key].ToArray());
                    if (cboExpiry.Items.Count > 0)
                    {
                        this.cboExpiry.Enabled = true;
                        this.cboExpiry.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves ContractObj in two lookups: trading symbol to token through
        /// TradingSymbolTokenMapDictionary, then token to contract through ContractDictionary, both
        /// per exchange. An unknown trading symbol sets ContractObj to null. A known token without
        /// a stored contract leaves ContractObj as it was. The exchange entry in the token map is
        /// indexed directly, so an exchange missing from it throws.
        /// </summary>
        public void SetContractFromControl()
        {
            if (string.IsNullOrEmpty(cboExng.Text))
                return;
            string excg = cboExng.Text;
            if (main.TradingSymbolTokenMapDictionary[excg].ContainsKey(TradingSymbol))
            {
                string token = main.TradingSymbolTokenMapDictionary[excg][TradingSymbol];
                if (main.ContractDictionary.ContainsKey(excg) && main.ContractDictionary[excg].ContainsKey(token))
                    ContractObj = main.ContractDictionary[excg][token];
            }
            else
                ContractObj = null;
        }

        /// <summary>
        /// For options, reloads strikes for the chosen expiry and resets the type to its first
        /// entry. Both selections fire their handlers, which look up the exact option trading
        /// symbol. For futures, it builds the trading symbol from parts of the expiry text and uses
        /// it only when that name is in the cached list.
        /// </summary>
        private void cboExpiry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.cboExpiry.Text))
                return;

            if (cboInstName.Text.Contains("OPT"))
            {
                this.cboStrike.Items.Clear();

                string key = this.cboExng.Text + "_NORMAL_" + this.cboInstName.Text + "_" + this.cboSymbol.Text + "_" + this.cboExpiry.Text;
                // main.Strike is indexed without a ContainsKey check, unlike PopulateStrikePrice.
                this.cboStrike.Items.AddRange(main.Strike[key].ToArray());

                if (cboStrike.Items.Count > 0)
                {
                    cboStrike.Enabled = true;
                    this.cboStrike.SelectedIndex = 0;
                }
                this.cboType.SelectedIndex = 0;
                this.cboType.Enabled = true;
            }

            // Takes three characters from index 2 and two from index 5 of the expiry text. For the
            // text "ABCDEFG" these are "CDE" and "FG", and symbol "X" then builds "XFGCDEFUT".
            // Text shorter than seven characters makes Substring throw
            // ArgumentOutOfRangeException.
            string strnewdate = this.cboExpiry.Text.Substring(2, 3);
            string naughtyear = this.cboExpiry.Text.Substring(5, 2);

            if (cboInstName.Text.Contains("FUT"))
            {
                string tempStr = cboSymbol.Text + naughtyear + strnewdate + "FUT";
                tempStr = tempStr.ToUpper();
                if (_tradingSymbolList.Contains(tempStr))
                {
                    this.TradingSymbol = tempStr;
                    SetContractFromControl();
                }
            }
            this.Expiry = cboExpiry.Text;
        }
        /// <summary>
        /// Looks up the trading symbol for the full option key, which is exchange, instrument,
        /// symbol, expiry, strike and type, and takes its first entry. The loop compares each key
        /// of main.TrdSymbols for equality, so at most one entry matches. Any exception is
        /// swallowed, and in that case Strike is not updated.
        /// </summary>
        private void cboStrike_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string key = this.cboExng.Text + "_NORMAL_" + this.cboInstName.Text + "_" + this.cboSymbol.Text + "_" + this.cboExpiry.Text + "_" + this.cboStrike.Text + "_" + this.cboType.Text;
                Dictionary<string, List<string>> trdSymdicTemp = main.TrdSymbols;
                foreach (string trdsykey in trdSymdicTemp.Keys)
                {
                    if (trdsykey == key)
                    {
                        TradingSymbol = trdSymdicTemp[key].ToArray()[0];
                        SetContractFromControl();
                    }
                }
                this.Strike = cboStrike.Text;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same lookup as the strike handler, run when the call/put type changes. The resulting
        /// trading symbol therefore reflects both the strike and the type chosen. OptType is stored
        /// only when no exception occurs.
        /// </summary>
        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string key = this.cboExng.Text + "_NORMAL_" + this.cboInstName.Text + "_" + this.cboSymbol.Text + "_" + this.cboExpiry.Text + "_" + this.cboStrike.Text + "_" + this.cboType.Text;
                Dictionary<string, List<string>> trdSymdicTemp = main.TrdSymbols; ;
                foreach (string trdsykey in trdSymdicTemp.Keys)
                {
                    if (trdsykey == key)
                    {
                        TradingSymbol = trdSymdicTemp[key].ToArray()[0];
                        SetContractFromControl();
                    }
                }
                this.OptType = cboType.Text;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Changing between normal and spread selection rebuilds the instrument list for the
        /// current exchange.
        /// </summary>
        private void cboNormOrSpread_SelectedIndexChanged(object sender, EventArgs e)
        {
            PopulateInstrumentComboboxBasedOnExchange();
        }

        /// <summary>
        /// Stores a copy of the given contract, built through the Contract copy constructor, as
        /// ContractObj. Null input is ignored. When the high price, low price or tick size is zero,
        /// a scrip-info request is started for that exchange and token. The call is not awaited, so
        /// this method returns before any reply arrives.
        /// </summary>
        private void SetContractObj(Contract contract)
        {
            if (contract == null)
            {
                return;
            }

            ContractObj = new Contract(contract);

            if (contract.Hpr == 0.0 || contract.Lpr == 0.0 || contract.LTickSize == 0.0)
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(contract.Exchange, contract.Token);
            }
        }

        /// <summary>
        /// Reloads the trading symbols for the current symbol. The contract is replaced only when
        /// exactly one trading symbol exists, so with zero or several the previous ContractObj
        /// stays. The quantity is reset to one lot, and the price field follows the same order-type
        /// rules as cboOrderType_SelectedIndexChanged.
        /// </summary>
        private void FillTradingSymbol()
        {
            if (this.cboSymbol.Text == null || this.cboSymbol.Text.Trim() == "")
            {
                return;
            }
            this._tradingSymbolList.Clear();

            String key = cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text;
            if (main.TrdSymbols.ContainsKey(key) == true)
            {
                _tradingSymbolList.AddRange(main.TrdSymbols[key].ToArray());
            }
            if (_tradingSymbolList.Count == 1)
            {
                Contract cs = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(cboExng.Text, _tradingSymbolList.LastOrDefault());
                SetContractObj(cs);
            }

            txtQty.Text = ContractObj.LLotSize.ToString(CultureInfo.InvariantCulture);
            if (this.cboOrderType.Text == "MARKET" || this.cboOrderType.Text == "SLM")
            {
                this.txtPrice.Text = "0";
                this.txtPrice.Enabled = false;
            }
            else
            {
                this.txtPrice.Enabled = true;
                if (this.cboOrderType.SelectedText != "MARKET")
                {
                    SetPrice();
                }
            }
        }

        #region  private methods for special order
        /// <summary>
        /// Returns the option of the same symbol, expiry text and type whose strike is the smallest
        /// one strictly above the main contract's. The strict comparison keeps the first contract
        /// found when two share that distance. It returns null when none is higher or when the
        /// exchange lacks "_fo".
        /// </summary>
        private Contract GetHigherStrikeContract(string optype)
        {
            if (ContractObj == null || ContractObj.Exchange.Contains("_fo") == false)
            {
                return null;
            }

            Contract contractReturnOption = null;
            // The starting distance is a large sentinel, so the first qualifying strike always
            // replaces it.
            double strikeDiff = 10000000000;
            foreach (KeyValuePair<string, Contract> item2 in _contractDictionary[ContractObj.Exchange])
            {
                if (item2.Value.StrSymbolName == ContractObj.StrSymbolName && item2.Value.StrSeries.StartsWith("OPT") && item2.Value.StrExpiryDate.Contains(ContractObj.StrExpiryDate) && item2.Value.StrOptionType.ToUpper().Contains(optype.ToUpper()) && item2.Value.DStrikePrice > ContractObj.DStrikePrice)
                {
                    if (strikeDiff > item2.Value.DStrikePrice - ContractObj.DStrikePrice)
                    {
                        strikeDiff = item2.Value.DStrikePrice - ContractObj.DStrikePrice;
                        contractReturnOption = item2.Value;
                    }
                }
            }

            return contractReturnOption;
        }

        /// <summary>
        /// Mirror of GetHigherStrikeContract. It returns the option with the largest strike
        /// strictly below the main contract's. For example, with strikes 90, 95 and 100 and the
        /// main contract at 100, it picks 95.
        /// </summary>
        private Contract GetLowerStrikeContract(string optype)
        {
            if (ContractObj == null || ContractObj.Exchange.Contains("_fo") == false)
            {
                return null;
            }

            Contract contractReturnOption = null;
            double strikeDiff = 10000000000;
            foreach (KeyValuePair<string, Contract> item2 in _contractDictionary[ContractObj.Exchange])
            {
                if (item2.Value.StrSymbolName == ContractObj.StrSymbolName && item2.Value.StrSeries.StartsWith("OPT") && item2.Value.StrExpiryDate.Contains(ContractObj.StrExpiryDate) && item2.Value.StrOptionType.ToUpper().Contains(optype.ToUpper()) && item2.Value.DStrikePrice < ContractObj.DStrikePrice)
                {
                    if (strikeDiff > ContractObj.DStrikePrice - item2.Value.DStrikePrice)
                    {
                        strikeDiff = ContractObj.DStrikePrice - item2.Value.DStrikePrice;
                        contractReturnOption = item2.Value;
                    }
                }
            }

            return contractReturnOption;
        }

        /// <summary>
        /// Returns the opposite option type, put for "C" and call otherwise, with the same symbol
        /// and expiry. The strike must equal the main strike within 0.001, so small floating-point
        /// differences in stored strikes still match. When several match, the last one enumerated
        /// is returned.
        /// </summary>
        private Contract GetCounterCallPutOfSameStrike(string optype)
        {
            if (ContractObj == null || ContractObj.Exchange.Contains("_fo") == false)
            {
                return null;
            }

            Contract contractReturnOption = null;

            // The incoming type is the main leg's own type; the search needs the other one.
            string pairOptType = optype == "C" ? "P" : "C";

            foreach (KeyValuePair<string, Contract> item2 in _contractDictionary[ContractObj.Exchange])
            {
                if (item2.Value.StrSymbolName == ContractObj.StrSymbolName && item2.Value.StrSeries.StartsWith("OPT") && item2.Value.StrExpiryDate.Contains(ContractObj.StrExpiryDate) && item2.Value.StrOptionType.ToUpper().Contains(pairOptType) && Math.Abs(item2.Value.DStrikePrice - ContractObj.DStrikePrice) < 0.001)
                {
                    contractReturnOption = item2.Value;
                }
            }

            return contractReturnOption;
        }

        /// <summary>
        /// Returns a futures contract of the same symbol whose trading symbol contains the three
        /// characters that sit just before the last three of the main trading symbol. For
        /// "ABCDEFGHI" that part is "DEF". The search also requires a token with no spaces and
        /// stops at the first match. It needs a futures main contract on an "_fo" exchange.
        /// </summary>
        private Contract GetSpreadContract()
        {
            if (ContractObj == null || ContractObj.Exchange.Contains("_fo") == false)
            {
                return null;
            }

            if (ContractObj.StrSeries.StartsWith("FUT") == false)
            {
                return null;
            }
            Contract contractReturn = null;
            string strExct = ContractObj.StrTrdSymbol.Substring(ContractObj.StrTrdSymbol.Length - 6, 3);

            foreach (KeyValuePair<string, Contract> item2 in _contractDictionary[ContractObj.Exchange])
            {
                if (item2.Value.StrSymbolName == ContractObj.StrSymbolName && item2.Value.StrSeries.StartsWith("FUT") && item2.Value.StrTrdSymbol.Contains(strExct) && item2.Value.Token.Split(' ').Length == 1)
                {
                    contractReturn = item2.Value;
                    break;
                }
            }

            return contractReturn;
        }
        #endregion

        /// <summary>
        /// Turns a "low-high" trigger range text into two prices snapped to the tick grid. The
        /// lower value is rounded up to a tick and the higher value rounded down, so both stay
        /// inside the range. The text is then written back lowest first whichever order it arrived
        /// in. Example: with tick 5, both precisions 2 and multiplier 1, the step is 0.05, and
        /// "105.07-100.02" becomes "100.05-105.05". Input without a '-' throws when index 1 is
        /// read.
        /// </summary>
        private void FormatCoPriceRange(string readerValue)
        {
            string[] CoPriceRange = readerValue.Split('-');

            double stopLossFirst;
            double stopLossSecond;

            // A non-positive multiplier is replaced by 1 so the step divides by at least one.
            int multiplier = ContractObj.LMultiplier > 0 ? ContractObj.LMultiplier : 1;

            stopLossFirst = Math.Round(Convert.ToDouble(CoPriceRange[0]), PriceObj.Precision);
            stopLossSecond = Math.Round(Convert.ToDouble(CoPriceRange[1]), PriceObj.Precision);

            if (stopLossFirst < stopLossSecond)
            {
                // The divisor scales the tick by PriceObj.Precision while the multiplier step
                // scales it by ContractObj.LPrecision. When the two precisions differ, the result
                // is a different multiple of the tick.
                double stopLossFirstUpperlimit = Math.Ceiling(stopLossFirst / ((ContractObj.LTickSize * Math.Pow(10, -1 * PriceObj.Precision)) / multiplier)) * ((ContractObj.LTickSize * Math.Pow(10, -1 * ContractObj.LPrecision)) / multiplier);
                double stopLossFirstLowerlimit = Math.Floor(stopLossSecond / ((ContractObj.LTickSize * Math.Pow(10, -1 * PriceObj.Precision)) / multiplier)) * ((ContractObj.LTickSize * Math.Pow(10, -1 * ContractObj.LPrecision)) / multiplier);

                this.txtTriggerPriceRange.Text = stopLossFirstUpperlimit + "-" + stopLossFirstLowerlimit;
            }
            else
            {
                double stopLossSecondUpperlimit = Math.Ceiling(stopLossSecond / ((ContractObj.LTickSize * Math.Pow(10, -1 * PriceObj.Precision)) / multiplier)) * ((ContractObj.LTickSize * Math.Pow(10, -1 * ContractObj.LPrecision)) / multiplier);
                double stopLossSecondLowerlimit = Math.Floor(stopLossFirst / ((ContractObj.LTickSize * Math.Pow(10, -1 * PriceObj.Precision)) / multiplier)) * ((ContractObj.LTickSize * Math.Pow(10, -1 * ContractObj.LPrecision)) / multiplier);

                this.txtTriggerPriceRange.Text = stopLossSecondUpperlimit + "-" + stopLossSecondLowerlimit;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.rboCoverOrder.Checked)
            {
                if (ContractObj == null) { return; }
            }
        }

        /// <summary>
        /// Keyboard shortcuts for the order form. In a normal order whose product is neither BO nor
        /// CO, "?" selects the second order type and "|" selects the third. Cover and normal orders
        /// map F1 or keypad plus to buy and F2 or keypad minus to sell, and those keys also zero
        /// the price for cover orders. Bracket orders use F3 and F4 instead. Enter clicks whichever
        /// of Submit and Modify is visible, and Escape closes the form.
        /// </summary>
        private void frmOrder_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.rboNormalOrder.Checked && cboProduct.SelectedItem.ToString() != "BO" && cboProduct.SelectedItem.ToString() != "CO")
            {
                switch (e.KeyCode)
                {
                    case Keys.OemQuestion:
                        cboOrderType.Refresh();
                        cboOrderType.SelectedIndex = 1;
                        break;
                    case Keys.OemPipe:
                        cboOrderType.Refresh();
                        cboOrderType.SelectedIndex = 2;
                        break;
                }
            }

            if (this.rboCoverOrder.Checked || this.rboNormalOrder.Checked)
            {
                switch (e.KeyCode)
                {
                    case Keys.Separator:
                        break;

                    case Keys.Decimal:
                        break;

                    case Keys.Divide:
                        break;

                    case Keys.F1:
                    case Keys.Add:
                        if (this.buysellPanel.Enabled)
                            this.rboBuy.Checked = true;
                        if (this.rboCoverOrder.Checked)
                            this.txtPrice.Text = "0";
                        break;

                    case Keys.F2:
                    case Keys.Subtract:
                        if (this.buysellPanel.Enabled)
                            this.rboSell.Checked = true;
                        if (this.rboCoverOrder.Checked)
                            this.txtPrice.Text = "0";
                        break;

                    case Keys.Enter:
                        if (this.btnSubmit.Visible)
                            btnSubmit.PerformClick();
                        if (this.btnModify.Visible)
                        {
                            btnModify.PerformClick();
                        }
                        break;

                    case Keys.Escape:
                        this.Close();
                        // After closing, focus returns to an open snap-quote window if one exists.
                        frmSnapQuote frmSanapQuote = frmSnapQuote.GetInstanceIfExisting();
                        if (frmSanapQuote != null)
                        {
                            frmSanapQuote.Focus();
                        }
                        break;

                    default:
                        break;

                }
            }
            else if (this.rboBracketOrder.Checked)
            {
                switch (e.KeyCode)
                {
                    case Keys.F3:
                        if (this.buysellPanel.Enabled)
                            this.rboBuy.Checked = true;
                        break;

                    case Keys.F4:
                        if (this.buysellPanel.Enabled)
                            this.rboSell.Checked = true;
                        break;

                    case Keys.Enter:
                        if (this.btnSubmit.Visible)
                            btnSubmit.PerformClick();
                        if (this.btnModify.Visible)
                        {
                            btnModify.PerformClick();
                        }
                        break;

                    case Keys.Escape:
                        this.Close();
                        break;

                    default:
                        break;
                }
            }
            else if (this.rboAfterMarketOrder.Checked)
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        if (this.btnSubmit.Visible)
                            btnSubmit.PerformClick();
                        if (this.btnModify.Visible)
                        {
                            btnModify.PerformClick();
                        }
                        break;

                    case Keys.Escape:
                        this.Close();
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Lets only digits, backspace (character 8) and '.' change the box. For any other key, the
        /// box is made read-only for that keystroke, so the character is not inserted. The next
        /// keystroke resets ReadOnly first, so the box does not stay locked.
        /// </summary>
        private void txtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }
            txt.ReadOnly = false;
            if (!Char.IsDigit(e.KeyChar) && (e.KeyChar != 8) && (e.KeyChar != '.'))
            {
                txt.ReadOnly = true;
            }
        }

        private void comboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(sender is ComboBox))
            {
                return;
            }
            AutoSearch(sender as ComboBox, e, false);
        }

        /// <summary>
        /// Type-ahead matching for combos. The text before the caret plus the new character is
        /// searched as a prefix. On a match, that item is selected and the completed tail is
        /// highlighted so further typing replaces it. Every non-backspace key is marked handled, so
        /// characters that match nothing are dropped. Backspace at or before the second position
        /// clears the text. blnLimitToList is not read here.
        /// </summary>
        public void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
            string strFindStr = "";
            if (e.KeyChar == '\b')
            {
                if (xcb.SelectionStart <= 1)
                {
                    xcb.Text = "";
                    return;
                }
            }
            else
            {
                // A caret position outside the text leaves the keystroke to the default handling.
                if (xcb.Text.Length < xcb.SelectionStart || xcb.SelectionStart < 0)
                    return;
                if (xcb.SelectionLength == 0)
                    strFindStr = xcb.Text + e.KeyChar.ToString();
                else
                    strFindStr = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar.ToString();


                int intIdx = -1;

                intIdx = xcb.FindString(strFindStr);

                if (intIdx != -1)
                {
                    xcb.SelectedText = "";
                    xcb.SelectedIndex = intIdx;
                    xcb.SelectionStart = strFindStr.Length;
                    xcb.SelectionLength = xcb.Text.Length;
                    e.Handled = true;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Unchecking trailing stop-loss clears the tick count. The box is enabled only while the
        /// check box is on.
        /// </summary>
        private void TrailingStopLossChkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!TrailingStopLossChkBox.Checked)
            {
                trailingTicksTextBox.Text = "";
            }
            trailingTicksTextBox.Enabled = TrailingStopLossChkBox.Checked;

        }

        /// <summary>
        /// Disclosed quantity is forced to zero and locked for the NFO exchange or IOC validity. In
        /// every other case it is editable, and its current value is kept.
        /// </summary>
        private void cboValidity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboExng.Text == "NFO")
            {
                txtDiscQty.Text = "0";
                txtDiscQty.Enabled = false;
            }
            else if (cboValidity.Text == "IOC")
            {
                txtDiscQty.Text = "0";
                txtDiscQty.Enabled = false;
            }
            else
            {
                txtDiscQty.Enabled = true;
            }
        }

        /// <summary>
        /// Arrow keys step the price by the contract's tick. ContractObj is first refreshed from
        /// main.ContractDictionary, so the latest tick size is used. Off-grid prices snap first.
        /// With tick 0.05, Up turns 100.03 into 100.05, and Down turns 100.03 into 100.00 and
        /// 100.05 into 100.00. Down leaves 0 unchanged. Unparsable text or a zero tick throws, and
        /// the empty catch leaves the box as it was.
        /// </summary>
        private void txtPrice_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = (sender as TextBox);

            if (tb == null)
                return;
            try
            {
                ContractObj = main.ContractDictionary[ContractObj.Exchange][ContractObj.Token];

                decimal txtprice = Convert.ToDecimal(tb.Text.Trim());
                double tickSize = Math.Round(ContractObj.LTickSize, ContractObj.LPrecision);
                decimal tick = (decimal)tickSize;
                decimal remain = txtprice % tick;

                switch (e.KeyCode)
                {
                    case Keys.Up:

                        if ((txtprice % (decimal)tickSize) != 0)
                            txtprice -= remain;

                        txtprice += (decimal)tickSize;
                        tb.Text = txtprice.ToString();
                        break;

                    case Keys.Down:
                        if (txtprice > 0)
                        {
                            if ((txtprice % (decimal)tickSize) != 0)
                            {
                                txtprice = txtprice - remain;
                                tb.Text = txtprice.ToString();
                                break;
                            }
                            txtprice = txtprice - (decimal)tickSize;
                        }
                        tb.Text = txtprice.ToString();
                        break;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Arrow keys step the quantity by whole lots, except on exchanges whose name contains
        /// "MCX", which step by 1. An off-lot value snaps to the lot below before moving. With lot
        /// 50, Up turns 120 into 150, and Down turns 120 into 100 and 100 into 50. Down stops at 0.
        /// Parse errors or a zero lot size are swallowed and the text is left unchanged.
        /// </summary>
        private void txtQty_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;

            int qty = 0;

            if (txt == null)
                return;
            try
            {
                qty = Convert.ToInt32(txt.Text);
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        if (!ContractObj.Exchange.Contains("MCX"))
                        {
                            if ((qty % ContractObj.LLotSize) != 0)
                                qty -= (qty % ContractObj.LLotSize);
                            qty += ContractObj.LLotSize;
                        }
                        else
                            qty += 1;
                        break;

                    case Keys.Down:
                        if (!ContractObj.Exchange.Contains("MCX"))
                        {
                            if (qty > 0)
                            {
                                if ((qty % ContractObj.LLotSize) != 0)
                                    qty -= (qty % ContractObj.LLotSize);
                                else
                                    qty -= ContractObj.LLotSize;
                            }
                        }
                        else
                        {
                            if (qty > 0)
                                qty -= 1;
                        }
                        break;
                }
                txt.Text = qty.ToString();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Stores the absolute square-off choice in the default user settings. This method only
        /// sets the in-memory value and does not call Save.
        /// </summary>
        private void AbsoluteRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            if (AbsoluteSqOffRadioBtn.Checked)
                Properties.Settings.Default.BOAbsSqOffRadioBtn = true;
            else
                Properties.Settings.Default.BOAbsSqOffRadioBtn = false;
        }
    }
}
