/*
 * Builds a one-row cascading picker of eight combo boxes that narrows a tradable contract from
 * exchange down to trading symbol. Init must run first: it stores the owning frmMain and fills the
 * exchange list from DDFDataManager.SubscribedExchangeList. Each later combo's items come from a
 * dictionary on frmMain, looked up by a key that joins the earlier combos' texts with underscores.
 * Setting SelectedIndex to 0 inside a handler fires the next combo's handler, so one choice
 * ripples to the end. The last step maps the trading symbol to a token and then to a Contract.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using M4.DataFeed;
using Obbetro;
namespace M4.User_Controls
{
    /// <summary>
    /// All eight combos share one KeyPress handler that does prefix search. The public string
    /// fields are updated as each handler finishes.
    /// </summary>
    public class ContractSearch : System.Windows.Forms.UserControl 
    {
        #region Members
        /// <summary>
        /// Set in cboTradeSymbol_SelectedIndexChanged from frmMain.ContractDictionary. It is null
        /// when the exchange or token has no entry.
        /// </summary>
        public Contract Contract;
        private frmMain _main;
        /// <summary>
        /// These strings copy combo text when a handler finishes. ClearAndDisablecbs does not reset
        /// them, so after a partial reselection they can still hold values from an earlier pick.
        /// </summary>
        public string Exng;
        public string NormOrSpread;
        public string Instrument;
        public string Symbol;
        public string Expiry;
        public string Strike;
        public string OptType;
        public string TradingSymbol;
        #endregion
        /// <summary>
        /// Every combo starts disabled; only Init enables the exchange combo.
        /// </summary>
        public ContractSearch()
        {
            InitializeComponent();
            cboExng.Enabled = false;
            cboNormOrSpd.Enabled = false;
            cboInstName.Enabled = false;
            cboSymbol.Enabled = false;
            cboExpiry.Enabled = false;
            cboOpType.Enabled = false;
            cboStrike.Enabled = false;
            cboTradeSymbol.Enabled = false;
        }

        # region Init Cascading
        /// <summary>
        /// Initialises the Cascading combos
        /// </summary>
        /// <param name="cgvParent"></param>calls functions to fill cbos
        public void Init(frmMain cgvParent)
        {
            cboExng.Enabled = true;
            // _main must be set before any selection handler runs; most handlers dereference it
            // without a null check.
            _main = cgvParent;
            // Items are appended without clearing first, so a second Init call lists each exchange
            // twice.
            Populatecbos(DDFDataManager.SubscribedExchangeList);
        }

        private void Populatecbos(List<string> exchangeList)
        {
            foreach (var item in exchangeList)
            {
               
                    cboExng.Items.Add(item.ToString());
            }
            cboNormOrSpd.Enabled = false;
        }

        /// <summary>
        /// Empties and disables everything below the normal/spread combo. cboOpType is only
        /// disabled, not cleared, because its CE/PE items are fixed in InitializeComponent.
        /// </summary>
        public void ClearAndDisablecbs()
        {
            cboInstName.Items.Clear();
            cboSymbol.Items.Clear();
            cboExpiry.Items.Clear();
            cboStrike.Items.Clear();
            cboTradeSymbol.Items.Clear();
            cboInstName.Enabled = false;
            cboSymbol.Enabled = false;
            cboExpiry.Enabled = false;
            cboOpType.Enabled = false;
            cboStrike.Enabled = false;
            cboTradeSymbol.Enabled = false;
        }
        #endregion
        #region Combo events
        /// <summary>
        /// Wired to the KeyPress of all eight combos, not just cboSymbol.
        /// </summary>
        private void cboSymbol_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(sender is ComboBox)) return;
            AutoSearch((ComboBox)sender, e, false);
        }

        /// <summary>
        /// Non-backspace keys jump to the first item starting with the typed prefix and highlight
        /// the rest. Example: text "NIF", caret 3, no selection, key 'T' gives "NIFT"; if "NIFTY"
        /// is found it is selected with caret at 4. Each non-backspace key is marked handled, so a
        /// key with no matching item is discarded.
        /// </summary>
        private static void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
            //Check for a backspace
            if (e.KeyChar == '\b')
            {
                // Backspace with the caret at or before the first character wipes the whole text;
                // any other backspace falls through to default editing.
                if ((xcb.SelectionStart <= 1))
                {
                    xcb.Text = "";
                    return;
                }
            }
            else
            {
                // Bails out when the caret position is outside the current text.
                if (xcb.Text.Length < xcb.SelectionStart || xcb.SelectionStart < 0) return;
                string strSearch;
                if (xcb.SelectionLength == 0)
                    //when no text selected append new character
                    strSearch = xcb.Text + e.KeyChar;
                else
                    //when text in combo is selected, remove selected portion of string before appending new character
                    strSearch = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar;
                int intIndex = xcb.FindString(strSearch);
                if (intIndex != -1)
                {
                    // Removes the highlighted tail before changing the index so the new item's
                    // text replaces it cleanly.
                    xcb.SelectedText = "";
                    xcb.SelectedIndex = intIndex;
                    xcb.SelectionStart = strSearch.Length;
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
        /// Fills the normal/spread CBO on-change of exchange cbo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboExng_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The normal/spread list is reset before the lookup. An exchange with no entry
            // therefore leaves it empty, with Exng unchanged.
            if (string.IsNullOrEmpty(cboExng.Text)) return;
            cboNormOrSpd.Items.Clear();
            ClearAndDisablecbs();
            // Guards against selection before Init has supplied _main.
            if (_main == null) return;
            if (!_main.NormOrSpread.ContainsKey(cboExng.Text)) return;
            cboNormOrSpd.Items.AddRange(_main.NormOrSpread[cboExng.Text].ToArray());
            if (cboNormOrSpd.Items.Count > 0)
            {
                cboNormOrSpd.Enabled = true;
                // Moving from -1 to 0 fires cboNormOrSpd_SelectedIndexChanged, which continues the
                // cascade.
                cboNormOrSpd.SelectedIndex = 0;
            }
            Exng = cboExng.Text;
        }

        /// <summary>
        /// Fills the instName CBO on-change of normal/spread cbo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboNormOrSpd_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboExng.Text)) return;
            ClearAndDisablecbs();
            // Key is exchange and normal/spread joined by "_", e.g. "MCX_NORMAL".
            if (_main.InstName.ContainsKey(cboExng.Text + "_" + cboNormOrSpd.Text))
            {
                foreach (var item in _main.InstName[cboExng.Text + "_" + cboNormOrSpd.Text].ToArray())
                {
                    // "INDEX" entries are never listed. For MCX with NORMAL, only names starting
                    // with FUT or OPT are kept.
                    if (!item.Equals("INDEX"))
                    {
                        if ((cboExng.Text).Equals("MCX") && cboNormOrSpd.Text.Equals("NORMAL"))
                        {
                                if (item.StartsWith("FUT") || item.StartsWith("OPT"))
                                     cboInstName.Items.Add(item);
                        }
                        else
                        cboInstName.Items.Add(item);
                    }
                }
                if (cboInstName.Items.Count > 0)
                {
                    cboInstName.Enabled = true;
                    // For NSE, "EQ" is preselected by text if present and nothing otherwise. Other
                    // exchanges take item 0, which is alphabetical because cboInstName is Sorted.
                    if (cboExng.Text == Exchange.NSE.ToString())
                    {
                        if (cboInstName.Items.Contains("EQ")) cboInstName.Text = "EQ";
                    }
                    else
                    cboInstName.SelectedIndex = 0;
                }
            }
            NormOrSpread = cboNormOrSpd.Text;
        }

        /// <summary>
        /// Fills the symbol cbo on-change of instName cbo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboInstName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboInstName.Text)) return;
            cboSymbol.Items.Clear();
            cboExpiry.Items.Clear();
            cboStrike.Items.Clear();
            cboExpiry.Enabled = false;
            cboStrike.Enabled = false;
            cboOpType.Enabled = false;
            // Three-part key: exchange, normal/spread and instrument name.
            string srExInstrument = cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboInstName.Text;
            if (_main.Symbols.ContainsKey(srExInstrument))
            {
                cboSymbol.Items.AddRange(_main.Symbols[srExInstrument].ToArray());
                if (cboSymbol.Items.Count > 0)
                {
                    cboSymbol.Enabled = true;
                    // Fires the symbol handler, which may in turn fill expiry and trade symbol,
                    // before the enable rules below run.
                    cboSymbol.SelectedIndex = 0;
                }
            }
            Instrument = cboInstName.Text;
            // Substring tests are checked in order and the first match wins. OPT/IO/SO enable
            // strike, option type and expiry. FUT/IF/SF enable only expiry. INDICES and UND
            // disable all three. Any other name keeps the disabled state set above.
            if (cboInstName.Text.Contains("OPT") || cboInstName.Text.Contains("IO") || cboInstName.Text.Contains("SO"))
            {
                cboStrike.Enabled = true;
                cboOpType.Enabled = true;
                cboExpiry.Enabled = true;
                // Has no effect if cboOpType is already at index 0, because SelectedIndexChanged
                // then does not fire.
                cboOpType.SelectedIndex = 0;
            }
            else if (cboInstName.Text.Contains("FUT") || cboInstName.Text.Contains("IF") || cboInstName.Text.Contains("SF"))
            {
                cboStrike.Enabled = false;
                cboOpType.Enabled = false;
                cboExpiry.Enabled = true;
            }
            else if (cboInstName.Text.Contains("INDICES"))
            {
                cboStrike.Enabled = false;
                cboExpiry.Enabled = false;
                cboOpType.Enabled = false;
            }
            else if (cboInstName.Text.Contains("UND"))
            {
                cboStrike.Enabled = false;
                cboOpType.Enabled = false;
                cboExpiry.Enabled = false;
            }

        }

        /// <summary>
        /// Fills the trade symbol and expiry cbo on-change of symbol cbo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboSymbol.Text)) return;
            cboTradeSymbol.Items.Clear();
            cboExpiry.Items.Clear();
            cboStrike.Items.Clear();
            // Four-part key used for both the trade symbol and expiry dictionaries.
            string srExInstSYm = cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text;
            if (_main.TrdSymbols.ContainsKey(srExInstSYm))
                cboTradeSymbol.Items.AddRange(_main.TrdSymbols[srExInstSYm].ToArray());
            if (cboTradeSymbol.Items.Count > 0)
            {
                cboTradeSymbol.Enabled = true;
                // Selecting the first trade symbol fires its handler, which resolves Contract for
                // that symbol.
                cboTradeSymbol.SelectedIndex = 0;
                TradingSymbol = cboTradeSymbol.Text;
            }
            if (_main.Expiry.ContainsKey(srExInstSYm))
            {
                // Expiries are loaded only for instrument names containing OPT or FUT. Names
                // matched only by IO, SO, IF or SF get none here.
                if (cboInstName.Text.Contains("OPT") || cboInstName.Text.Contains("FUT"))
                {
                    cboExpiry.Items.AddRange(_main.Expiry[srExInstSYm].ToArray());
                    if (cboExpiry.Items.Count > 0)
                    {
                        cboExpiry.Enabled = true;
                        cboExpiry.SelectedIndex = 0;
                    }
                }
            }
            Symbol = cboSymbol.Text;
        }

        /// <summary>
        /// Fills the Strike and optionType cbo on-schange of Expiry cbo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboExpiry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboExpiry.Text)) return;
            string mm, yy;
            if (cboInstName.Text.Contains("OPT"))
            {
                cboStrike.Items.Clear();
                string strExComSerSymExp = cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text;
                // Uses the indexer directly, so a missing five-part key throws
                // KeyNotFoundException out of this handler.
                cboStrike.Items.AddRange(_main.Strike[strExComSerSymExp].ToArray());
                if (cboStrike.Items.Count > 0)
                {
                    cboStrike.Enabled = true;
                    cboStrike.SelectedIndex = 0;
                }
                cboOpType.SelectedIndex = 0;
                cboOpType.Enabled = true;
            }
            // Requires expiry text of at least seven characters, or Substring throws. For text
            // "abCDEfg", mm is "CDE" and yy is "fg".
            mm = cboExpiry.Text.Substring(2, 3);
            yy = cboExpiry.Text.Substring(5, 2);
            if (cboInstName.Text.Contains("FUT"))
            {
                // Builds symbol + yy + mm + "FUT" in upper case and applies it only if the sorted
                // trade symbol list already contains it.
                string srTradeSymbol = cboSymbol.Text + yy + mm + "FUT";
                srTradeSymbol = srTradeSymbol.ToUpper();
                if (cboTradeSymbol.Items.Contains(srTradeSymbol))
                {
                    cboTradeSymbol.Text = srTradeSymbol;
                    TradingSymbol = srTradeSymbol;
                }
            }
            Expiry = cboExpiry.Text;
        }

        /// <summary>
        /// Fills the Trade symbol cbo
        /// </summary>
        private void cboOpType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any exception while rebuilding is swallowed, leaving the trade symbol list as far as
            // it got.
            try
            {
                // Seven-part key: exchange, normal/spread, instrument, symbol, expiry, strike and
                // option type.
                string strExComSerSymExpStrVal =
                    cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text + "_" + cboStrike.Text + "_" + cboOpType.Text;
                cboTradeSymbol.Items.Clear();
                Dictionary<string, List<string>> dic = _main.TrdSymbols;
                foreach (var key in dic.Keys)
                {
                    // Adds items only when a key equals the built string exactly, so at most one
                    // list is added.
                    if (key == strExComSerSymExpStrVal) cboTradeSymbol.Items.AddRange(dic[strExComSerSymExpStrVal].ToArray());
                }
                if (cboTradeSymbol.Items.Count > 0)
                cboTradeSymbol.SelectedIndex = 0;
                TradingSymbol = cboTradeSymbol.Text.Trim();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same rebuild as the option type handler, so a change to strike or option type recomputes
        /// the trade symbol list.
        /// </summary>
        private void cboStrike_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string strExComSerSymExpStrVal =
                    cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text + "_" + cboStrike.Text + "_" + cboOpType.Text;
                cboTradeSymbol.Items.Clear();
                Dictionary<string, List<string>> dic = _main.TrdSymbols;
                foreach (var key in dic.Keys)
                {
                    if (key == strExComSerSymExpStrVal) cboTradeSymbol.Items.AddRange(dic[strExComSerSymExpStrVal].ToArray());
                }
                if (cboTradeSymbol.Items.Count > 0)
                    cboTradeSymbol.SelectedIndex = 0;
                TradingSymbol = cboTradeSymbol.Text.Trim();

            }
            catch (Exception)
            {
            }
        }
        private void cboTradeSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Double indexer with no guard: an exchange or trade symbol missing from the token map
            // throws KeyNotFoundException.
            string strToken = _main.TradingSymbolTokenMapDictionary[cboExng.Text][cboTradeSymbol.Text];
            string srEx = cboExng.Text;
            if (_main.ContractDictionary.ContainsKey(srEx) && _main.ContractDictionary[srEx].ContainsKey(strToken))
                Contract = _main.ContractDictionary[srEx][strToken];
            else
                Contract = null;
            // When the token has no contract, Contract is cleared.
            if (Contract == null)
                return;
            // Pushes the contract's expiry, strike and option type back into their combos. Setting
            // Text to a listed item can fire those combos' handlers again.
            if (cboInstName.Text.Contains("FUT") || cboInstName.Text.Contains("OPT"))
            {
                if (cboExpiry.Items.Contains(Contract.StrExpiryDate))
                    cboExpiry.Text = Contract.StrExpiryDate;
                if (Contract.StrSeries.Contains("OPT"))
                {
                    // The strike is matched as the string Convert.ToString produces, so it must
                    // equal the item text exactly.
                    string strStrikes = Convert.ToString(Contract.StrikePrice);
                    if (cboStrike.Items.Contains(strStrikes))
                        cboStrike.Text = Convert.ToString(strStrikes);
                    if (cboOpType.Items.Contains(Contract.StrOptionType))
                        cboOpType.Text = Contract.StrOptionType;
                }
            }
        }
        #endregion
        #region Accessors
        /// <summary>
        /// Setting any of these Tx properties to a listed item can fire the matching selection
        /// handler and the cascade below it.
        /// </summary>
        public string TxExchange
        {
            get { return cboExng.Text; }
            set { cboExng.Text = value; }
        }

        public string TxNormalSpread
        {
            get { return cboNormOrSpd.Text; }
            set { cboNormOrSpd.Text = value; }
        }

        public string TxSeriesInstrument
        {
            get { return cboInstName.Text; }
            set { cboInstName.Text = value; }
        }

        public string TxSymbol
        {
            get { return cboSymbol.Text; }
            set { cboSymbol.Text = value; }
        }

        public string TxExpiry
        {
            get { return cboExpiry.Text; }
            set
            {
                // The value is ignored while the combo is disabled, e.g. expiry for INDICES or UND
                // instruments.
                if (cboExpiry.Enabled) cboExpiry.Text = value;
            }
        }
        public string TxStrike
        {
            get { return cboStrike.Text; }
            set
            {
                if (cboStrike.Enabled) cboStrike.Text = value;
            }
        }
        public string TxOptionType
        {
            get { return cboOpType.Text; }
            set
            {
                if (cboOpType.Enabled) cboOpType.Text = value;
            }
        }

        #endregion

       

      

      

        #region Designer code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal; base.Dispose releases the child combos.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboTradeSymbol = new System.Windows.Forms.ComboBox();
            this.cboStrike = new System.Windows.Forms.ComboBox();
            this.cboOpType = new System.Windows.Forms.ComboBox();
            this.cboExpiry = new System.Windows.Forms.ComboBox();
            this.cboSymbol = new System.Windows.Forms.ComboBox();
            this.cboInstName = new System.Windows.Forms.ComboBox();
            this.cboNormOrSpd = new System.Windows.Forms.ComboBox();
            this.cboExng = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cboTradeSymbol
            // 
            this.cboTradeSymbol.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboTradeSymbol.FormattingEnabled = true;
            this.cboTradeSymbol.Location = new System.Drawing.Point(599, 1);
            this.cboTradeSymbol.Name = "cboTradeSymbol";
            this.cboTradeSymbol.Size = new System.Drawing.Size(170, 21);
            this.cboTradeSymbol.Sorted = true;
            this.cboTradeSymbol.TabIndex = 31;
            this.cboTradeSymbol.SelectedIndexChanged += new System.EventHandler(this.cboTradeSymbol_SelectedIndexChanged);
            this.cboTradeSymbol.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            // 
            // cboStrike
            // 
            this.cboStrike.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboStrike.FormattingEnabled = true;
            this.cboStrike.Location = new System.Drawing.Point(507, 1);
            this.cboStrike.Name = "cboStrike";
            this.cboStrike.Size = new System.Drawing.Size(92, 21);
            this.cboStrike.TabIndex = 30;
            this.cboStrike.SelectedIndexChanged += new System.EventHandler(this.cboStrike_SelectedIndexChanged);
            this.cboStrike.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            // 
            // cboOpType
            // 
            this.cboOpType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboOpType.FormattingEnabled = true;
            this.cboOpType.Items.AddRange(new object[] {
            "CE",
            "PE"});
            this.cboOpType.Location = new System.Drawing.Point(457, 1);
            this.cboOpType.Name = "cboOpType";
            this.cboOpType.Size = new System.Drawing.Size(50, 21);
            this.cboOpType.TabIndex = 29;
            this.cboOpType.SelectedIndexChanged += new System.EventHandler(this.cboOpType_SelectedIndexChanged);
            this.cboOpType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            // 
            // cboExpiry
            // 
            this.cboExpiry.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboExpiry.FormattingEnabled = true;
            this.cboExpiry.Location = new System.Drawing.Point(365, 1);
            this.cboExpiry.Name = "cboExpiry";
            this.cboExpiry.Size = new System.Drawing.Size(92, 21);
            this.cboExpiry.TabIndex = 28;
            this.cboExpiry.SelectedIndexChanged += new System.EventHandler(this.cboExpiry_SelectedIndexChanged);
            this.cboExpiry.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            // 
            // cboSymbol
            // 
            this.cboSymbol.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboSymbol.FormattingEnabled = true;
            this.cboSymbol.Location = new System.Drawing.Point(241, 1);
            this.cboSymbol.Name = "cboSymbol";
            this.cboSymbol.Size = new System.Drawing.Size(124, 21);
            this.cboSymbol.Sorted = true;
            this.cboSymbol.TabIndex = 27;
            this.cboSymbol.SelectedIndexChanged += new System.EventHandler(this.cboSymbol_SelectedIndexChanged);
            this.cboSymbol.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            // 
            // cboInstName
            // 
            this.cboInstName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboInstName.FormattingEnabled = true;
            this.cboInstName.Location = new System.Drawing.Point(149, 1);
            this.cboInstName.Name = "cboInstName";
            this.cboInstName.Size = new System.Drawing.Size(92, 21);
            this.cboInstName.Sorted = true;
            this.cboInstName.TabIndex = 26;
            this.cboInstName.SelectedIndexChanged += new System.EventHandler(this.cboInstName_SelectedIndexChanged);
            this.cboInstName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            // 
            // cboNormOrSpd
            // 
            this.cboNormOrSpd.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboNormOrSpd.FormattingEnabled = true;
            this.cboNormOrSpd.Location = new System.Drawing.Point(57, 1);
            this.cboNormOrSpd.Name = "cboNormOrSpd";
            this.cboNormOrSpd.Size = new System.Drawing.Size(92, 21);
            this.cboNormOrSpd.TabIndex = 25;
            this.cboNormOrSpd.SelectedIndexChanged += new System.EventHandler(this.cboNormOrSpd_SelectedIndexChanged);
            this.cboNormOrSpd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            // 
            // cboExng
            // 
            this.cboExng.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboExng.FormattingEnabled = true;
            this.cboExng.Location = new System.Drawing.Point(0, 1);
            this.cboExng.Name = "cboExng";
            this.cboExng.Size = new System.Drawing.Size(57, 21);
            this.cboExng.TabIndex = 24;
            this.cboExng.SelectedIndexChanged += new System.EventHandler(this.cboExng_SelectedIndexChanged);
            this.cboExng.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            // 
            // ContractSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboTradeSymbol);
            this.Controls.Add(this.cboStrike);
            this.Controls.Add(this.cboOpType);
            this.Controls.Add(this.cboExpiry);
            this.Controls.Add(this.cboSymbol);
            this.Controls.Add(this.cboInstName);
            this.Controls.Add(this.cboNormOrSpd);
            this.Controls.Add(this.cboExng);
            this.Name = "ContractSearch";
            this.Size = new System.Drawing.Size(770, 21);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The trade symbol combo stays private, while the other seven are public, so callers can
        /// reach them directly.
        /// </summary>
        private System.Windows.Forms.ComboBox cboTradeSymbol;
        public System.Windows.Forms.ComboBox cboStrike;
        public System.Windows.Forms.ComboBox cboOpType;
        public System.Windows.Forms.ComboBox cboExpiry;
        public System.Windows.Forms.ComboBox cboSymbol;
        public System.Windows.Forms.ComboBox cboInstName;
        public System.Windows.Forms.ComboBox cboNormOrSpd;
        public System.Windows.Forms.ComboBox cboExng;

        #endregion
       


    }
}
