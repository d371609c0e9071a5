/*
 * Shows live market data for the one contract the snap-quote form is displaying, and frees its
 * resources when it closes. UpdateSnapQuote takes a depth quote, a price snapshot or both, moves
 * itself onto the UI thread, and drops any update for a contract other than ContractData. It then
 * scales the raw integer prices into the order-book grids and one of two label layouts, chosen by
 * Global.SnapQuoteResizeFlag. Last change, trade time, update time and open interest are kept in
 * fields between calls so labels can hold their previous values. Each snapshot ends with
 * UpdateAvgValues, which summarizes the main form's average-price list for the same trading
 * symbol.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using System.Globalization;
using M4.DataFeed;



namespace M4.Forms
{
    public partial class frmSnapQuote : NForm
    {
        /// <summary>
        /// Either argument may be null, and whichever is present supplies the exchange and symbol
        /// used to find the contract; when both are given, quote's identifiers win.
        /// </summary>
        public void UpdateSnapQuote(SnapQuote quote, DDFDataManager.PriceUpdate snap)
        {
            if (InvokeRequired)
            {
                // Feed callbacks arrive off the UI thread, so the call is queued onto it and this
                // call returns at once; the queued call sees InvokeRequired false and does the
                // work.
                BeginInvoke(new MethodInvoker(() => UpdateSnapQuote(quote, snap)));
                return;
            }
            if (quote == null && snap == null)
            {
                return;
            }
            string exch = "";
            string trdSymbol = "";
            string symbol = "";
            if (quote == null)
            {
                trdSymbol = snap.TradingSymbol;
                exch = snap.Exchange;
                symbol = snap.StrSymbol;
            }
            else
            {
                trdSymbol = quote.TrdSymbol;
                exch = quote.StrExchange;
                symbol = quote.StrSymbol;
            }
            // The exchange and symbol must both be in the contract dictionary, because the lookup
            // happens before the contract filter below.
            Contract currentCt = _main.ContractDictionary[exch][symbol];
            // The form shows a single contract, so updates for any other trading symbol are
            // ignored.
            if (ContractData.StrTrdSymbol != currentCt.StrTrdSymbol)
                return;

            // Raw feed prices are integers scaled by 10^LPrecision * LMultiplier. For example,
            // LPrecision 2 and LMultiplier 1 give Divisor 100, so 12345 is shown as 123.45. CDS
            // contracts show four decimals and all others show two.
            // Divisor, Precision and DivFormat are set here and copied onto snap when there is one,
            // so every formatting call below depends on this block running first.
            int divisor = Convert.ToInt32(Math.Pow(10, currentCt.LPrecision)) * currentCt.LMultiplier;
            int precision;
            string divFormat;
            if (String.Compare(exch, "CDS", StringComparison.OrdinalIgnoreCase) == 0)
            {
                precision = 4;
                divFormat = "{0:0.0000}";
            }
            else
            {
                precision = 2;
                divFormat = "{0:0.00}";
            }
            // The scaling values are copied onto snap because the label code below formats through
            // snap.Divisor, snap.Precision and snap.DivFormat, not through the locals.
            if (snap != null)
            {
                snap.Divisor = divisor;
                snap.Precision = precision;
                snap.DivFormat = divFormat;
            }



            if (quote != null)
            {
                // The grids get five rows once, on the first quote, because the loop below writes
                // rows 0 to 4 by index and needs them to exist.
                if (this.BuySideOrderBookGridView.RowCount == 0)
                {
                    this.BuySideOrderBookGridView.Rows.Add(5);
                }
                if (this.SellSideOrderBookGridView.RowCount == 0)
                {
                    this.SellSideOrderBookGridView.Rows.Add(5);
                }

                for (int i = 0; i <= 4; i++)
                {
                    // A price or quantity of zero or less leaves the old cell value as it is,
                    // while a size of zero is written, since size uses >= 0.
                    if (quote.BestBuyPrice[i] > 0)
                    {
                        BuySideOrderBookGridView.Rows[i].Cells["BestBuyPrice"].Value = String.Format(divFormat, Math.Round(quote.BestBuyPrice[i] / divisor, precision));
                    }

                    if (quote.BestBuyQuan[i] > 0)
                    {
                        BuySideOrderBookGridView.Rows[i].Cells["BestBuyQty"].Value = quote.BestBuyQuan[i];
                    }

                    if (quote.BestBuySize[i] >= 0)
                    {
                        BuySideOrderBookGridView.Rows[i].Cells["BestBuySize"].Value = quote.BestBuySize[i];
                    }

                    if (quote.BestSellPrice[i] > 0)
                    {
                        SellSideOrderBookGridView.Rows[i].Cells["BestSellPrice"].Value = String.Format(divFormat, Math.Round( quote.BestSellPrice[i] / divisor, precision));
                    }

                    if (quote.BestSellQuan[i] > 0)
                    {
                        SellSideOrderBookGridView.Rows[i].Cells["BestSellQty"].Value = quote.BestSellQuan[i];
                    }

                    if (quote.BestSellSize[i] >= 0)
                    {
                        SellSideOrderBookGridView.Rows[i].Cells["BestSellSize"].Value = quote.BestSellSize[i];
                    }
                }
            }
            if (snap != null)
            {
                // The flag picks the layout: when it is set, captions are built into the text of
                // each label; otherwise only the value goes into a separate value label.
                if (Global.SnapQuoteResizeFlag)
                {
                    if (snap.OpenPrice > 0)
                        Openlbl.Text = "Open: " + String.Format(snap.DivFormat, Math.Round(snap.OpenPrice / snap.Divisor, snap.Precision));

                    if (snap.HighPrice > 0)
                        Highlbl.Text = "High: " + String.Format(snap.DivFormat, Math.Round(snap.HighPrice / snap.Divisor, (snap.Precision)));

                    if (snap.LowPrice > 0)
                        Lowlbl.Text = "Low: " + String.Format(snap.DivFormat, Math.Round(snap.LowPrice / snap.Divisor, snap.Precision));

                    if (snap.PrevClose > 0)
                        Closelbl.Text = "Close: " + String.Format(snap.DivFormat, Math.Round(snap.PrevClose / snap.Divisor, snap.Precision));

                    if (snap.LastTradeQty > 0)
                        this.Ltqlbl.Text = "LTQ: " + snap.LastTradeQty.ToString(CultureInfo.InvariantCulture);

                    if (snap.Price > 0)
                        Ltplbl.Text = "LTP: " + String.Format(snap.DivFormat, Math.Round(snap.Price / snap.Divisor, snap.Precision));

                    if (snap.TotBuyQuan > 0)
                        this.TotalBidQtyLabel.Text = "TBQ: " + snap.TotBuyQuan.ToString(CultureInfo.InvariantCulture);

                    if (snap.TotSellQuan > 0)
                        this.TotalAskQtyLabel.Text = "TSQ: " + snap.TotSellQuan.ToString(CultureInfo.InvariantCulture);

                    // The last change text is put back first, so the label keeps its previous
                    // value when PrevClose is zero and no new change can be worked out.
                    PerChangelbl.Text = lastchange;
                    // This tolerance check guards the division by PrevClose; the scale factor
                    // cancels in the ratio, so raw prices are used without the divisor.
                    if (Math.Abs(snap.PrevClose - 0) > 0.0001)
                    {
                        PerChangelbl.Text = "%Change: " + String.Format(snap.DivFormat, Math.Round((((snap.Price - snap.PrevClose) / snap.PrevClose) * 100), snap.Precision));
                        lastchange = PerChangelbl.Text;
                    }

                    if (snap.Volume > 0)
                        Vollbl.Text = "Vol: " + snap.Volume.ToString(CultureInfo.InvariantCulture);

                    // When the snapshot has no upper circuit limit, the contract's Hpr is shown
                    // instead, rounded but not divided by the divisor.
                    if (snap.HighPriceRange > 0)
                        UCktlbl.Text = "UP CKT: " + String.Format(snap.DivFormat, Math.Round((decimal)snap.HighPriceRange / (decimal)snap.Divisor, snap.Precision));
                    else if (currentCt.Hpr > 0)
                        UCktlbl.Text = "UP CKT: " + String.Format(snap.DivFormat, Math.Round((decimal)currentCt.Hpr, snap.Precision));

                    // The lower limit falls back to the contract's Lpr in the same way; the other
                    // layout has no such fallback and keeps its old text.
                    if (snap.LowPriceRange > 0)
                        LCktlbl.Text = "LO CKT: " + String.Format(snap.DivFormat, Math.Round((decimal)snap.LowPriceRange / (decimal)snap.Divisor, snap.Precision));
                    else if (currentCt.Lpr > 0)
                        LCktlbl.Text = "LO CKT: " + String.Format(snap.DivFormat, Math.Round((decimal)currentCt.Lpr, snap.Precision));

                    // Cached time texts are restored first, so a snapshot without a trade time
                    // keeps the last time shown.
                    LTTlbl.Text = lasttime;
                    lastUpdatedTimelbl.Text = lastupdtime;
                    // A time whose hash code is zero is treated as not set; a set time is shown
                    // and cached for the next update.
                    if (snap.ExchangeTradeTime.GetHashCode() != 0)
                    {
                        LTTlbl.Text = "LTT:  " + String.Format("{0:HH:mm:ss}", snap.ExchangeTradeTime);
                        lasttime = LTTlbl.Text;
                    }
                    if (snap.TradeDateTime.GetHashCode() != 0)
                    {
                        LUTlbl.Text = "LUT:  " + String.Format("{0:HH:mm:ss}", snap.TradeDateTime);
                        lastupdtime = LUTlbl.Text;
                    }


                    if (snap.YearlyHigh > 0)
                        YrHlbl.Text = "Yr(H): " + String.Format(snap.DivFormat, Math.Round(snap.YearlyHigh / snap.Divisor, snap.Precision));

                    if (snap.YearlyLow > 0)
                        YrLlbl.Text = "Yr(L): " + String.Format(snap.DivFormat, Math.Round(snap.YearlyLow / snap.Divisor, snap.Precision));

                    // This must come before LastOpenInterest is overwritten below, so the change
                    // is measured against the previous update's open interest.
                    if (this.LastOpenInterest > 0 &&
                        snap.CurrentOpenInterest > 0)
                        this.PerChngOpnIntlbl.Text = "% Ch(O)Int: " + Math.Round(((snap.CurrentOpenInterest - this.LastOpenInterest) / this.LastOpenInterest * 100), 4);

                    if (snap.CurrentOpenInterest > 0)
                    {
                        OpnIntlbl.Text = "(O) Int: " + Math.Round((decimal)snap.CurrentOpenInterest, 2).ToString();
                        this.LastOpenInterest = snap.CurrentOpenInterest;
                    }

                    if (snap.AvgPrice > 0)
                    {
                        // ATP is not rounded first; the format string alone cuts it to two or four
                        // decimals.
                        Atplbl.Text = "ATP: " + String.Format(snap.DivFormat, (snap.AvgPrice / snap.Divisor));
                    }

                }
                else
                {
                    if (snap.OpenPrice > 0)
                        openValueLabel.Text = String.Format(snap.DivFormat, Math.Round(snap.OpenPrice / snap.Divisor, snap.Precision));

                    if (snap.HighPrice > 0)
                        highValueLabel.Text = String.Format(snap.DivFormat, Math.Round(snap.HighPrice / snap.Divisor, snap.Precision));

                    if (snap.LowPrice > 0)
                        lowValueLabel.Text = String.Format(snap.DivFormat, Math.Round(snap.LowPrice / snap.Divisor, snap.Precision));

                    if (snap.PrevClose > 0)
                        closeValueLabel.Text = String.Format(snap.DivFormat, Math.Round(snap.PrevClose / snap.Divisor, snap.Precision));

                    if (snap.LastTradeQty > 0)
                        this.ltqValueLabel.Text = snap.LastTradeQty.ToString(CultureInfo.InvariantCulture);

                    if (snap.Price > 0)
                        ltpValueLabel.Text = String.Format(snap.DivFormat, Math.Round(snap.Price / snap.Divisor, snap.Precision));

                    if (snap.TotBuyQuan > 0)
                        this.TotalBidQtyLabel.Text = "TBQ: " + snap.TotBuyQuan.ToString(CultureInfo.InvariantCulture);

                    if (snap.TotSellQuan > 0)
                        this.TotalAskQtyLabel.Text = "TSQ: " + snap.TotSellQuan.ToString(CultureInfo.InvariantCulture);

                    this.percChangeValueLabel.Text = lastchange;
                    if (Math.Abs(snap.PrevClose - 0) > 0.0001)
                    {
                        this.percChangeValueLabel.Text = String.Format(snap.DivFormat, Math.Round((((snap.Price - snap.PrevClose) / snap.PrevClose) * 100), snap.Precision));
                        lastchange = percChangeValueLabel.Text;
                    }

                    if (snap.Volume > 0)
                        volValueLabel.Text = snap.Volume.ToString(CultureInfo.InvariantCulture);

                    if (snap.HighPriceRange > 0)
                        upperCktValueLabel.Text = String.Format(snap.DivFormat, Math.Round((decimal)snap.HighPriceRange / (decimal)snap.Divisor, snap.Precision));

                    if (snap.LowPriceRange > 0)
                        lowCktLimitValueLabel.Text = String.Format(snap.DivFormat, Math.Round((decimal)snap.LowPriceRange / (decimal)snap.Divisor, snap.Precision));

                    // This layout shows full date and time for the trade and update times, while
                    // the other layout shows the time only.
                    lastTradeTimelbl.Text= lasttime;
                    lastUpdatedTimelbl.Text = lastupdtime;
                    if (snap.ExchangeTradeTime.GetHashCode() != 0)
                    {
                        lastTradeTimelbl.Text = "LTT:  " + String.Format("{0:dd/MM/yyyy HH:mm:ss}", snap.ExchangeTradeTime);
                        lasttime = lastTradeTimelbl.Text;
                    }
                    if (snap.TradeDateTime.GetHashCode() != 0)
                    {
                        lastUpdatedTimelbl.Text = "LUT:  " + String.Format("{0:dd/MM/yyyy HH:mm:ss}", snap.TradeDateTime);
                        lastupdtime = lastUpdatedTimelbl.Text;
                    }


                    if (snap.YearlyHigh > 0)
                        yrlyHighValueLabel.Text = String.Format(snap.DivFormat, Math.Round(snap.YearlyHigh / snap.Divisor, snap.Precision));

                    if (snap.YearlyLow > 0)
                        yrlyLowValueLabel.Text = String.Format(snap.DivFormat, Math.Round(snap.YearlyLow / snap.Divisor, snap.Precision));

                    // Unlike the other layout, the percent change is only rewritten when open
                    // interest has actually changed, so the last non-zero change stays on screen.
                    if (snap.CurrentOpenInterest > 0 &&
                        this.LastOpenInterest > 0
                        && this.LastOpenInterest != snap.CurrentOpenInterest)
                        this.percChangeOpnIntLabel.Text = "% Change Open Interest:  " + Math.Round(((snap.CurrentOpenInterest - this.LastOpenInterest) / this.LastOpenInterest) * 100, 4);


                    if (snap.CurrentOpenInterest > 0)
                    {
                        // MCX open interest is shown in lots by dividing by the contract lot size,
                        // for example 5000 units with LLotSize 100 shows as 50; other exchanges
                        // show the raw figure.
                        if (currentCt.Exchange != "MCX")
                        {
                            OpnInterestLabel.Text = "Open Interest:  " + Math.Round((decimal)snap.CurrentOpenInterest, 2).ToString();
                            this.LastOpenInterest = snap.CurrentOpenInterest;
                        }
                        else
                        {
                            OpnInterestLabel.Text = "Open Interest (Lots):  " + Math.Round((decimal)snap.CurrentOpenInterest / ((decimal)currentCt.LLotSize), 2).ToString();
                            this.LastOpenInterest = snap.CurrentOpenInterest;
                        }
                    }

                    if (snap.AvgPrice > 0)
                    {
                        AtpValuetxt.Text = String.Format(snap.DivFormat, (snap.AvgPrice / snap.Divisor));
                    }
                }

                // The position summary is refreshed after every snapshot, whichever layout was
                // used.
                UpdateAvgValues(trdSymbol);

            }
        }

        /// <summary>
        /// Sums net quantity and MTM over all entries in the main form's average-price list that
        /// match the trading symbol, and picks how to average prices from the sign of the total net
        /// quantity.
        /// </summary>
        public void UpdateAvgValues(String TradingSymbol)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => UpdateAvgValues(TradingSymbol)));
                return;
            }
            // With an empty list nothing runs, and the four summary labels keep their old text.
            if (_main._SnapQuoteAvgPriceList.Count > 0)
            {
                int noOfcontract = 0;
                Double buymultplAvgQty = 0, buyTotalAvgQty = 0, buyAvgPrice = 0;
                Double sellmultplAvgQty = 0, sellTotalAvgQty = 0, sellAvgPrice = 0;
                Double quantity = 0;
                Double mtmVal = 0;
                Double totAvgbuyPrice = 0, totAvgsellPrice = 0;
                Double buyLongQty = 0, sellLongQty = 0;
                int totallcount = 0;
                foreach (SnapQuoteAvgPrice ssp in _main._SnapQuoteAvgPriceList)
                {
                    if (ssp.TradingSymbol == TradingSymbol)
                    {
                        quantity += ssp.NetQty;
                        // The buy and sell quantities are set, not added, on each pass, so each
                        // entry is weighted by its own quantities only.
                        sellTotalAvgQty = ssp.SellAvgQty;
                        buyTotalAvgQty = ssp.BuyAvgQty;
                        mtmVal += ssp.MTM;
                        noOfcontract++;
                        
                        // Long positions add price times quantity. For example, a buy average of
                        // 100 on 10 units and 110 on 30 units gives 4300 / 40 bought = 107.5.
                        if (ssp.NetQty > 0)
                        {
                            buymultplAvgQty += ssp.BuyAvgPrice * buyTotalAvgQty;  
                            sellmultplAvgQty += ssp.SellAvgPrice * sellTotalAvgQty;
                            buyLongQty += buyTotalAvgQty;
                            sellLongQty += sellTotalAvgQty;

                        }
                        else if (ssp.NetQty <= 0)
                        {
                            totAvgbuyPrice += ssp.BuyAvgPrice;
                            totAvgsellPrice += ssp.SellAvgPrice;
                            totallcount++;
                        }
                    }
                }
                // A positive total net quantity uses the quantity-weighted average of the long
                // entries; otherwise the plain mean of the flat or short entries is used.
                if (quantity > 0)
                {
                    buyAvgPrice = buyLongQty > 0 ? (buymultplAvgQty) / buyLongQty : 0;
                    sellAvgPrice = sellLongQty > 0 ? (sellmultplAvgQty) / sellLongQty : 0;
                }
                else
                {
                    buyAvgPrice = (totAvgbuyPrice / totallcount);
                    sellAvgPrice = (totAvgsellPrice / totallcount);
                }
                // The labels are written only when at least one entry matched the trading symbol.
                if (noOfcontract > 0)
                {
                    AvgBuyPriceLabel.Text = "Avg Buy Price:  " + Math.Round(buyAvgPrice, 2).ToString();
                    AvgSellPriceLabel.Text = "Avg Sell Price:  " + Math.Round(sellAvgPrice, 2).ToString();
                    QtyLabel.Text = "Qty:  " + Math.Round(quantity, 2).ToString();
                    MtmLabel.Text = "MTM:  " + Math.Round(mtmVal, 2).ToString();
                }
            }
        }

        #region Initialization and destruction
     
        /// <summary>
        /// Leaving the trading-symbol box acts like pressing Show, so the typed symbol is loaded
        /// without a separate click.
        /// </summary>
        private void cboTrdSymbol_Leave(object sender, EventArgs e)
        {
            ShowBtn.PerformClick();
        }

        /// <summary>
        /// Saves the form size and location to settings, unhooks the feed and key handlers so
        /// events stop reaching the form, and then gives focus back to the main window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Properties.Settings.Default.SnapQuoteSize = new System.Drawing.Size(this.Width, this.Height);
            this.KeyDown -= new System.Windows.Forms.KeyEventHandler(frmSnapQuote_KeyDown);
            // Without this unsubscription the data API would keep calling handlers on a disposed
            // form.
            _main.DataApi.MarketDataUpdate -= CallBackObj_MarketDataUpdate;
            _main.DataApi.OrderBookSnapUpdate -= CallBackObj_OrderBookSnapUpdate;
            _main.DataApi.TrdUpdtEvent -= DataApi_TrdUpdtEvent;
            Properties.Settings.Default.LastPositionSnapQuote = this.Location;
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
            // Focus goes to the main form's first owned form if one still exists, and otherwise to
            // the main form itself.
            if (frmMain.GInstance.OwnedForms.Length >= 1)
            {
                frmMain.GInstance.OwnedForms[0].Select();
            }
            else
            {
                frmMain.GInstance.Select();
            }
        }
        #endregion
    }
}
