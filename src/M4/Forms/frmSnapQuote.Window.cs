/*
 * Handles a window that shows a snap quote and order book for one contract, with a position
 * summary for it. Type-ahead completes the symbol combo as the user types. Form shortcuts do
 * several jobs: they open buy or sell order tickets, open other views filtered to the current
 * symbol, or show the quote. ShowSnapQuote looks up the contract from the exchange and
 * trading-symbol boxes, clears the display, moves the feed subscriptions from the last token to
 * the new one, and starts timer1 to refresh positions. ContractData, _prevSymbol/_prevExchange
 * (last subscribed token and exchange) and timer1 are the shared state. On load the selection
 * boxes are filled from a preset ContractData, or, when Global.SnapQuoteResizeFlag is set, the
 * window switches to a compact layout.
 */
namespace M4.Forms {
    using M4.DataFeed;
    using Nevron.UI.WinForm.Controls;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    public partial class frmSnapQuote : NForm {
        /// <summary>
        /// Forwards key presses from the symbol combo to AutoSearch with limit-to-list off; a
        /// sender that is not a ComboBox is ignored.
        /// </summary>
        private void cboSymbol_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(sender is ComboBox))
            {
                return;
            }

            var cb = sender as ComboBox;
            AutoSearch(cb, e, false);
        }

        /// <summary>
        /// Type-ahead for a ComboBox: the text the user would have after this key is matched
        /// against the item list with FindString, which returns the first item starting with that
        /// prefix. Example: text "INF", caret at 3, no selection, key 'Y' gives "INFY"; if an item
        /// such as "INFY" exists it is selected, the caret sits after the four typed characters and
        /// the rest is highlighted. In both branches below the key is marked handled, so a
        /// character that matches no item is never inserted.
        /// </summary>
        public void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
            string strTochk = "";
            int intIndex = -1;

            // With the caret at position 0 or 1, backspace would leave nothing meaningful, so the
            // text is cleared outright. Otherwise the key falls through to the default editing.
            if (e.KeyChar == '\b')
            {
                if (xcb.SelectionStart <= 1)
                {
                    xcb.Text = "";
                }
            }
            else
            {
                // A caret beyond the text or negative cannot be turned into a prefix, so the key
                // is left to default editing.
                if (xcb.Text.Length < xcb.SelectionStart | xcb.SelectionStart < 0)
                {
                    return;
                }

                // With nothing selected the key is appended to the whole text.
                if (xcb.SelectionLength == 0)
                {
                    strTochk = xcb.Text + e.KeyChar;
                }
                else
                {
                    // With a selection, usually the highlighted tail of an earlier completion,
                    // only the text before the caret is kept. Example: "IN" typed shows "INFY"
                    // with "FY" selected; typing 'F' tests "INF", not "INFYF".
                    strTochk = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar;
                }

                intIndex = xcb.FindString(strTochk);
                if (intIndex != -1)
                {
                    xcb.SelectedText = "";
                    xcb.SelectedIndex = intIndex;
                    // The caret goes back to the end of what was typed, and the completed
                    // remainder is selected so the next keystroke overwrites it.
                    xcb.SelectionStart = strTochk.Length;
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
        /// Returns the open window, or null when none was created or it has been closed and
        /// disposed; it never creates one.
        /// </summary>
        public static frmSnapQuote GetInstanceIfExisting()
        {
            if (_instance == null || _instance.IsDisposed)
            {
                return null;
            }
            else
            {
                return _instance;
            }
        }

        /// <summary>
        /// The switch handles Escape, Enter and the buy/sell keys. The separate checks after it run
        /// for every key, so Alt+F6 passes both the Alt check and the later "not Shift" check: it
        /// opens holdings and also moves focus to the exchange box.
        /// </summary>
        private void frmSnapQuote_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Closing does not end the handler; focus then goes back to the _mCtlData
                    // control.
                    Close();
                    this._mCtlData.Focus();
                    break;

                case Keys.Enter:
                    // Enter behaves like pressing Show. PerformClick raises no Click on a hidden
                    // button, so this does nothing in the compact layout where ShowBtn is hidden.
                    ShowBtn.PerformClick();
                    break;

                case Keys.F1:
                case Keys.Add:
                    {
                        // Opens a BUY ticket for quantity 1 with product "CNC" for the selected
                        // exchange and trading symbol. An empty exchange returns from the whole
                        // handler, so the filter shortcuts below are skipped too. An unknown
                        // contract or a SPREAD contract gets no ticket, and a contract whose
                        // StrTrdSymbol is null is passed as null.
                        var strTrnType = "BUY";
                        var ordObj = frmOrder.GetInstance(this._mCtlData, _main);
                        var strSymbol = Convert.ToString(cboTrdSymbol.SelectedItem);
                        var strExchange = Convert.ToString(cboExng.SelectedItem);
                        if (string.IsNullOrEmpty(strExchange))
                        {
                            return;
                        }

                        var objContractData = this._mCtlData.ReturnContractGivenExcgAndTrdSymbol(strExchange, strSymbol);
                        if (objContractData != null && objContractData.MarketType != "SPREAD")
                        {
                            int intQty = 1;
                            ordObj.FrmNewOrder(objContractData.StrTrdSymbol == null ? null : objContractData, strTrnType, intQty, "CNC", false);
                        }
                    }

                    break;

                case Keys.F2:
                case Keys.Subtract:
                    {
                        // Mirrors the F1/Add case with a SELL ticket and the same early return and
                        // SPREAD exclusion.
                        string strTrnType = "SELL";
                        var ordObj = frmOrder.GetInstance(this._mCtlData, _main);
                        var strSymbol = Convert.ToString(cboTrdSymbol.SelectedItem);
                        var strExchange = Convert.ToString(cboExng.SelectedItem);
                        if (string.IsNullOrEmpty(strExchange))
                        {
                            return;
                        }

                        var objContractData = this._mCtlData.ReturnContractGivenExcgAndTrdSymbol(strExchange, strSymbol);
                        if (objContractData != null && objContractData.MarketType != "SPREAD")
                        {
                            int intQty = 1;
                            ordObj.FrmNewOrder(objContractData.StrTrdSymbol == null ? null : objContractData, strTrnType, intQty, "CNC", false);
                        }
                    }

                    break;

                case Keys.Separator:
                    break;

                case Keys.Decimal:
                    break;

                case Keys.Divide:
                    break;
            }


            if (e.KeyCode == Keys.F6 && e.Modifiers == Keys.Alt)
            {
                // The symbol is stored on _main before the menu item is clicked, so the holdings
                // view can read it as its filter. SuppressKeyPress keeps the key from reaching the
                // focused control.
                _main.PositionSymbolForFilter = cboSymbol.Text;
                _main.mnuRmsHoldings.PerformClick();
                e.SuppressKeyPress = true;
            }

            // Any modifier state other than exactly Shift qualifies, Ctrl or Alt included.
            if (e.KeyCode == Keys.F3 && e.Modifiers != Keys.Shift)
            {
                _main.OrderSymbolForFilter = cboSymbol.Text;
                _main.mnuOrderbook.PerformClick();
                e.SuppressKeyPress = true;
            }

            if (e.KeyCode == Keys.F8 && e.Modifiers != Keys.Shift)
            {
                _main.TradingSymbolForFilter = cboSymbol.Text;
                _main.mnuTradebook.PerformClick();
                e.SuppressKeyPress = true;
            }

            if (e.KeyCode == Keys.F6 && e.Modifiers != Keys.Shift)
            {
                this.cboExng.Focus();
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// The timer is stopped first so a tick cannot show positions from a half-cleared state.
        /// </summary>
        private void ClearSnapQuote()
        {
            this.timer1.Stop();
            // Clearing the dictionary leaves no positions of the previous contract for
            // ShowPositions to show.
            _positionDictionary.Clear();
            this.BuySideOrderBookGridView.Rows.Clear();
            this.SellSideOrderBookGridView.Rows.Clear();
            // The value labels are reset to their bare captions until new data arrives.
            this.OpenLabel.Text = "Open:";
            this.HighLabel.Text = "High";
            this.LowLabel.Text = "Low";
            this.CloseLabel.Text = "Close";
            this.LastTradedPriceLabel.Text = "LTP";
            this.LastTradedQtyLabel.Text = "LTQ";
            this.TotalAskQtyLabel.Text = "TSQ:";
            this.TotalBidQtyLabel.Text = "TBQ:";
            this.VolumeLabel.Text = "Volume:";
            this.PercentageChangeLabel.Text = "%Change:";
            this.UpperCktLimitLabel.Text = "Upper Ckt Limit:";
            this.LowerCktLimitLabel.Text = "Low Ckt limit";
            this.QtyLabel.Text = "Qty:";
            this.AvgBuyPriceLabel.Text = "Avg Buy Price";
            this.AvgSellPriceLabel.Text = "Avg Sell Price";
            this.MtmLabel.Text = "MTM:";
            // Open interest baseline goes back to zero for the next contract.
            this.LastOpenInterest = 0;
            this.lastTradeTimelbl.Text = "LTT";
            this.lastUpdatedTimelbl.Text = "LUT";
            this.OpnInterestLabel.Text = "OpenInterest: 0";
            this.percChangeOpnIntLabel.Text = "%Change Open Interest:  0";
            this.yrlyHighValueLabel.Text = "N.A.";
            this.yrlyLowValueLabel.Text = "N.A.";

        }


        private void ShowBtn_Click(object sender, EventArgs e)
        {
            this.ShowSnapQuote();
        }

        /// <summary>
        /// Order matters: the clear runs before the lookup. An unknown exchange and symbol pair
        /// therefore leaves the window blank with timer1 stopped. A blank trading symbol returns
        /// before clearing, so the old quote stays.
        /// </summary>
        private void ShowSnapQuote()
        {
            var frm = this;
            if (cboTrdSymbol.Text == null || cboTrdSymbol.Text.Trim() == "")
            {
                return;
            }

            this.ClearSnapQuote();
           
            var trdsymbol = this.cboTrdSymbol.Text;
            var exchge = this.cboExng.Text;
            var objContractData = this._mCtlData.ReturnContractGivenExcgAndTrdSymbol(exchge, trdsymbol);
            if (objContractData == null)
            {
                return;
            }

            // The title shows the exchange through Global.ExchangeMap, not the raw Exchange value.
            this.Text = "SnapQuote: " + Global.ExchangeMap[objContractData.Exchange] + ", " + trdsymbol;
            frm.ContractData = objContractData;
           
            // The last subscription is dropped only if both remembered values are set and the
            // token parses as an int. A multi-part token, such as one Load treats as SPREAD, never
            // parses and so is never unsubscribed here. Each feed entry pairs the exchange code
            // with the token.
            if (this._prevSymbol != "" && this._prevExchange != "" && int.TryParse(this._prevSymbol, out var intToken))
            {
                var prevToken = new List<Tuple<int, int>>();
                prevToken.Add(Tuple.Create(Global.ExchangeCodeMap[this._prevExchange], intToken));
                api.Broadcaster.MarketDataSource.UnSubSnapQuoteFeed(prevToken);
                api.Broadcaster.MarketDataSource.UnSubMktPriceFeed(prevToken);
            }

            // INDEX series and non-numeric tokens get no snap-quote or market-price subscription.
            if (objContractData.StrSeries != "INDEX" && int.TryParse(objContractData.Token, out var intToken2))
            {
                var optUnd = new List<Tuple<int, int>>();
                optUnd.Add(Tuple.Create(Global.ExchangeCodeMap[objContractData.Exchange], intToken2));
                api.Broadcaster.MarketDataSource.SubscribeSnapQuoteFeed(optUnd);
                api.Broadcaster.MarketDataSource.SubscribeMktPriceFeed(optUnd, false);
            }

            // The token and raw exchange are remembered even when nothing was subscribed, so the
            // next switch uses them for unsubscribing.
            this._prevSymbol = objContractData.Token;
            this._prevExchange = objContractData.Exchange;

            ShowPositions();
            // Positions are shown once at once, then kept current by timer1.
            this.timer1.Start();
        }

        /// <summary>
        /// Only clicks on column 1 of data rows count; the header row has RowIndex -1. The price
        /// comes from column 0 of the ask side, and the ticket opened is a BUY.
        /// </summary>
        private void SellSideOrderBookGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                if (this.ContractData == null)
                {
                    return;
                }

                var qty = 1;
                var price = this.SellSideOrderBookGridView.Rows[e.RowIndex].Cells[0].Value;
                if (ContractData.MarketType != "SPREAD")
                {
                    var objFrmOrder = frmOrder.GetInstance(this._mCtlData, _main);
                    // When DefaultQty is off, the ticket is first opened with the AskSize of the
                    // current row in _mCtlData.dgvPrices. Its quantity box is then overwritten
                    // with the clicked row's quantity; for example a row showing 250 leaves txtQty
                    // as "250". When DefaultQty is on the quantity is 1.
                    if (!_main.AppSettings.OrderSettings.DefaultQty)
                    {
                        qty = Convert.ToInt32(this.SellSideOrderBookGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                        objFrmOrder.FrmNewOrder(this.ContractData, "BUY", Convert.ToInt32(this._mCtlData.dgvPrices.Rows[this._mCtlData.dgvPrices.CurrentCell.RowIndex].Cells["AskSize"].Value), "CNC", false);
                        objFrmOrder.txtQty.Text = Convert.ToString(qty);
                    }
                    else
                    {
                        objFrmOrder.FrmNewOrder(this.ContractData, "BUY", qty, "CNC", false);
                    }

                    // Price, focus and order type are set after FrmNewOrder, so they replace whatever
                    // the ticket filled in by default.
                    objFrmOrder.txtPrice.Text = Convert.ToString(price);
                    objFrmOrder.FocusOrderForm();
                    objFrmOrder.cboOrderType.SelectedItem = "LIMIT";
                    objFrmOrder.Activate();
                }
            }
        }

        /// <summary>
        /// Mirror of the ask-side handler for the bid side. Column 1 clicks open a SELL ticket
        /// priced from column 2, and the initial quantity comes from BidSize in
        /// _mCtlData.dgvPrices.
        /// </summary>
        private void BuySideOrderBookGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                var price = this.BuySideOrderBookGridView.Rows[e.RowIndex].Cells[2].Value;
                if (ContractData.MarketType != "SPREAD")
                {
                    var objFrmOrder = frmOrder.GetInstance(this._mCtlData, _main);
                    if (!_main.AppSettings.OrderSettings.DefaultQty)
                    {
                        var qty = Convert.ToInt32(this.BuySideOrderBookGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                        objFrmOrder.FrmNewOrder(this.ContractData, "SELL", Convert.ToInt32(this._mCtlData.dgvPrices.Rows[this._mCtlData.dgvPrices.CurrentCell.RowIndex].Cells["BidSize"].Value), "CNC", false);
                        objFrmOrder.txtQty.Text = Convert.ToString(qty);
                    }
                    else
                    {
                        objFrmOrder.FrmNewOrder(this.ContractData, "SELL", 1, "CNC", false);
                    }

                    // As on the ask side, these run after FrmNewOrder so they replace the ticket's
                    // defaults with a LIMIT order at the clicked price.
                    objFrmOrder.txtPrice.Text = Convert.ToString(price);
                    objFrmOrder.FocusOrderForm();
                    objFrmOrder.cboOrderType.SelectedItem = "LIMIT";
                    objFrmOrder.Activate();
                }
            }
        }

        /// <summary>
        /// Each tick takes the positions of the contract shown again (the positions view reloads
        /// them on the broker's position updates), so that fills made while the window is open
        /// show in its quantity, averages and MTM.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Before any quote has been shown there is no contract whose positions could be taken.
            if (this.ContractData == null)
            {
                return;
            }

            ShowPositions();
        }

        private void frmSnapQuote_Load(object sender, EventArgs e)
        {
            // Full layout: restores the saved window size, or 905x250 when none is saved. Without
            // a preset ContractData the selection boxes stay empty.
            if (!Global.SnapQuoteResizeFlag)
            {
                if (Properties.Settings.Default.SnapQuoteSize.IsEmpty)
                {
                    this.Size = new Size(905, 250);
                }
                else
                {
                    this.Size = Properties.Settings.Default.SnapQuoteSize;
                }


                if (this.ContractData == null)
                {
                    return;
                }

                this.cboExng.Text = Global.ExchangeMap[this.ContractData.Exchange];
                // A token made of several whitespace-separated parts marks a spread contract.
                this.cboNormOrSpread.Text = this.ContractData.Token.Split().Count() > 1 ? "SPREAD" : "NORMAL";

                // Obtains the Instrument Type
                string strSeries = ContractData.StrSeries.Trim() == "" ? ContractData.StrSeries : ContractData.StrSeries;
                ContractData.StrSeries = strSeries;

                string strInstType = null;
                int intMultiplier = -1;

                // For BSE and NSE the series is shown and used as the instrument type; for other
                // exchanges StrInstType is. The multiplier is 10 to the power LPrecision times
                // LMultiplier; for example LPrecision 2 and LMultiplier 1 give 100.
                if (ContractData.Exchange == Obbetro.Exchange.BSE.ToString() || ContractData.Exchange == Obbetro.Exchange.NSE.ToString())
                {
                    this.cboInstName.Text = ContractData.StrSeries;
                    strInstType = ContractData.StrSeries;
                    intMultiplier = Convert.ToInt32(Math.Pow(10, ContractData.LPrecision)) * ContractData.LMultiplier; // number of decimal points * Multipler
                }
                else
                {
                    this.cboInstName.Text = ContractData.StrInstType;
                    strInstType = ContractData.StrInstType;
                    intMultiplier = Convert.ToInt32(Math.Pow(10, ContractData.LPrecision)) * ContractData.LMultiplier; // number of decimal points * Multipler
                }

                this.cboSymbol.Text = ContractData.StrSymbolName;

                if (strInstType.StartsWith("FUT") || strInstType.StartsWith("OPT"))
                {
                    // Futures and options show their expiry, or "EQ" when the series is EQ.
                    string strExpiry = ContractData.StrSeries == "EQ" ? "EQ" : ContractData.StrExpiryDate;
                    this.cboExpiry.Text = strExpiry;
                }

                if (strInstType.StartsWith("OPT"))
                {
                    decimal decStrike;
                    // MCX strikes are used as stored; others are scaled down, e.g. 1950000 / 100 =
                    // 19500.
                    if (ContractData.Exchange == "MCX")
                    {
                        decStrike = Convert.ToDecimal(ContractData.StrikePrice);
                    }
                    else
                    {
                        decStrike = Convert.ToDecimal(ContractData.StrikePrice) / intMultiplier;
                    }

                    string strOption = ContractData.StrOptionType;

                    // Invariant culture keeps '.' as the decimal separator whatever the user's
                    // locale.
                    this.cboStrike.Text = decStrike.ToString(CultureInfo.InvariantCulture);
                    this.cboType.Text = strOption;
                }


                // Remembers the token so a later ShowSnapQuote unsubscribes it. The exchange
                // stored here is the combo text, i.e. the ExchangeMap value, not
                // ContractData.Exchange.
                this._prevSymbol = ContractData.Token;
                this._prevExchange = cboExng.Text;
            }
            else
            {
                // Compact layout: the old labels are hidden and the short-caption labels shown
                // instead.
                DisableOldControls();
                EnableNewControls();
            }
        }

        /// <summary>
        /// Limits the window to between 380x275 and 400x330. A saved size outside these bounds is
        /// clamped by the form's minimum and maximum sizes, and 380x320 is used when none is saved.
        /// The two order-book grids sit side by side under the header, each 187 wide, with the sell
        /// grid starting at x 186. The symbol panel, the Show button and every label of the full
        /// layout are hidden.
        /// </summary>
        private void DisableOldControls()
        {
            this.MaximumSize = new Size(400, 330);
            this.MinimumSize = new Size(380, 275);
            if (Properties.Settings.Default.SnapQuoteSize.IsEmpty)
            {
                this.Size = new Size(380, 320);
            }
            else
            {
                this.Size = Properties.Settings.Default.SnapQuoteSize;
            }

            this.nuiPanel1.Location = new Point(0, 0);
            this.nuiPanel1.MaximumSize = new Size(400, 330);
            this.nuiPanel1.MinimumSize = new Size(380, 275);
            this.nuiPanel1.Size = new Size(378, 282);
            this.BuySideOrderBookGridView.Location = new Point(0, 79);
            this.BuySideOrderBookGridView.Size = new Size(187, 148);
            this.SellSideOrderBookGridView.Location = new Point(186, 79);
            this.SellSideOrderBookGridView.Size = new Size(187, 148);
            this.TotalBidQtyLabel.Location = new Point(38, 224);
            this.TotalAskQtyLabel.Location = new Point(225, 224);
            this.symPanel.Visible = false;
            this.ShowBtn.Visible = false;
            this.OpenLabel.Visible = false;
            this.openValueLabel.Visible = false;
            this.LastTradedPriceLabel.Visible = false;
            this.ltpValueLabel.Visible = false;
            this.VolumeLabel.Visible = false;
            this.volValueLabel.Visible = false;
            this.HighLabel.Visible = false;
            this.highValueLabel.Visible = false;
            this.LastTradedQtyLabel.Visible = false;
            this.ltqValueLabel.Visible = false;
            this.PercentageChangeLabel.Visible = false;
            this.percChangeValueLabel.Visible = false;
            this.LowLabel.Visible = false;
            this.lowValueLabel.Visible = false;
            this.AvgTradePriceLabel.Visible = false;
            this.AtpValuetxt.Visible = false;
            this.LowerCktLimitLabel.Visible = false;
            this.lowCktLimitValueLabel.Visible = false;
            this.CloseLabel.Visible = false;
            this.closeValueLabel.Visible = false;
            this.UpperCktLimitLabel.Visible = false;
            this.upperCktValueLabel.Visible = false;
            this.yearHighlbl.Visible = false;
            this.yrlyHighValueLabel.Visible = false;
            this.lastTradeTimelbl.Visible = false;
            this.QtyLabel.Visible = false;
            this.yearLowlbl.Visible = false;
            this.yrlyLowValueLabel.Visible = false;
            this.lastUpdatedTimelbl.Visible = false;
            this.MtmLabel.Visible = false;
            this.AvgBuyPriceLabel.Visible = false;
            this.AvgSellPriceLabel.Visible = false;
            this.OpnInterestLabel.Visible = false;
            this.percChangeOpnIntLabel.Visible = false;
        }

        /// <summary>
        /// Turns on the compact layout's labels and gives them short captions, such as "LTP: " and
        /// "Vol: ", in place of the hidden long-form labels.
        /// </summary>
        private void EnableNewControls()
        {
            Vollbl.Visible = true;
            Lowlbl.Visible = true;
            Openlbl.Visible = true;
            Qtylbl.Visible = true;
            YrLlbl.Visible = true;
            YrHlbl.Visible = true;
            LCktlbl.Visible = true;
            UCktlbl.Visible = true;
            Atplbl.Visible = true;
            Ltqlbl.Visible = true;
            Ltplbl.Visible = true;
            PerChangelbl.Visible = true;
            Closelbl.Visible = true;
            Highlbl.Visible = true;
            PerChngOpnIntlbl.Visible = true;
            OpnIntlbl.Visible = true;
            LUTlbl.Visible = true;
            LTTlbl.Visible = true;
            AvgSellPricelbl.Visible = true;
            AvgBuyPricelbl.Visible = true;
            MTMlbl.Visible = true;

            this.MTMlbl.Text = "MTM: ";

            this.Qtylbl.Text = "Qty: ";
            this.AvgSellPricelbl.Text = "Avg(S)Price: ";
            this.AvgBuyPricelbl.Text = "Avg(B)Price: ";
            this.OpnIntlbl.Text = "(O) Int";
            this.PerChngOpnIntlbl.Text = "% Ch(O)Int";
            this.LTTlbl.Text = "LTT: ";
            this.LUTlbl.Text = "LUT: ";
            this.Highlbl.Text = "High: ";
            this.Vollbl.Text = "Vol: ";
            this.Lowlbl.Text = "Low: ";
            this.Openlbl.Text = "Open: ";
            this.YrLlbl.Text = "Yr (H): ";
            this.YrHlbl.Text = "Yr (L): ";
            this.LCktlbl.Text = "LO CKT: ";
            this.UCktlbl.Text = "UP CKT: ";
            this.Atplbl.Text = "ATP: ";
            this.Ltqlbl.Text = "LTQ: ";
            this.Ltplbl.Text = "LTP: ";
            this.PerChangelbl.Text = "%Change: ";
            this.Closelbl.Text = "Close: ";
            
        }
    }
}
