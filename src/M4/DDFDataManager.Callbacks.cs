/*
 * Turns keystrokes on the market-watch price grid into trading actions, and reacts to events
 * raised by the data bridge for this partial DataManager. TrappedKeyDown resolves the selected
 * grid row to a contract through ReturnContractValue or NewReturnContractGivenSymbol. It then
 * either clicks an existing menu item or opens an order form. Bridge callbacks may arrive off the
 * UI thread, so most of them re-post themselves with BeginInvoke before touching controls.
 * StopData sets m_Disposed, which makes later exchange updates return at once, and
 * PerformTasksOnLoadComplete sets LoadComplete, which decides whether a logout shows a message
 * before the main form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;
using M4.Forms;
using M4.Properties;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Obbetro;

namespace M4
{
    /// <summary>
    /// This class implements DataManager for Data parsing using PiBridge.
    /// </summary>
    public partial class DDFDataManager : DataManager 
    {
        #region OnTrappedKeyDown

        /// <summary>
        /// what to do when a key is pressed, manually
        /// mapping the keys for functioanlity...
        /// </summary>
        /// <param name="e"></param>
        private void TrappedKeyDown(KeyEventArgs e)
        {
            // The selection is read and resolved to a contract once, before the key is examined,
            // so every branch below sees the same row; objContract is null when the selected row
            // lacks an exchange or a symbol.
            var exchange = GetSelectedExchangeFromGrid();
            var trdSymbol = GetSelectedTrdSymbolFromGrid();
            Contract objContract = ReturnContractValue(exchange, trdSymbol);
            if (e.KeyCode == Keys.Return)
            {
                // Handled and SuppressKeyPress are set so the key is treated as consumed here, and
                // the menu item's click handler does the actual work.
                e.Handled = true;
                e.SuppressKeyPress = true;
                cmdAdd.PerformClick();
            }
            else if (e.KeyCode == Keys.Space)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // The foreach leaves index at the last row in SelectedRows, or at 0 when nothing
                // is selected, so the blank row is inserted above that row.
                int index = 0;
                foreach (DataGridViewRow dr in dgvPrices.SelectedRows)
                    index = dr.Index;
                DataGridViewRow row = new DataGridViewRow();
                dgvPrices.Rows.Insert(index, row);
                // The spacer row gets a Token built from its position and an empty symbol; for
                // example, inserting at row 3 gives "space3". The Delete branch uses the blank
                // symbol to recognise such rows.
                dgvPrices.Rows[index].Cells["Token"].Value = "space" + index;
                dgvPrices.Rows[index].Cells["TradingSymbol"].Value = "";
            }
            else if (e.KeyCode == Keys.F6 && e.Modifiers!=Keys.Shift && e.Modifiers!=Keys.Alt && e.Modifiers!=Keys.Control)
            {
                // Plain F6 opens the snap quote; F6 with Shift, Alt or Ctrl is excluded here, and
                // Alt+F6 is handled by the separate check at the end of the method.
                e.Handled = true;
                e.SuppressKeyPress = true;
                ctmSnapQuote.PerformClick();
            }
            else if(e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                // A selection with no symbol at all ends handling here.
                if (trdSymbol==null)return;
                // A blank symbol marks a spacer row made by Space; only the first selected row is
                // removed, directly from the grid rather than through ctmRemove, since such a row
                // has no contract.
                if (trdSymbol.Trim() == "")
                {
                    DataGridViewSelectedRowCollection rows = dgvPrices.SelectedRows;
                    dgvPrices.Rows.Remove(rows[0]);
                    
                }
                else
                    ctmRemove.PerformClick();
            
            }
            //Link to excel CTRL+E
            else if (e.KeyCode == Keys.E && e.Modifiers == Keys.Control)
            {
                // Ctrl+E leaves Handled and SuppressKeyPress unset, unlike most other branches.
                ctmLinktoexcel.PerformClick();
            
            
            }
            
            //Charts C+Shift
            else if (e.KeyCode == Keys.C && e.Modifiers == Keys.Shift)
            {
                if (e.Modifiers != Keys.Control && e.Modifiers != Keys.Alt)
                {
                    e.Handled = true;
                }
                e.SuppressKeyPress = true;
                ctmCharts.PerformClick();
            }
            //Cover Order BUY SHIFT+F1
            else if (e.KeyCode == Keys.F1 && e.Modifiers == (Keys.Shift ))
            {
                // The Shift, Ctrl, Ctrl+Shift and Alt+Shift F1/F2 branches must stay ahead of the
                // plain F1/F2 branch below, which catches F1 or F2 with any other modifier, such
                // as Alt alone.
                ctmCoverOrderBuy.PerformClick();
            }
            //Cover Order SELL SHIFT+F2
            else if (e.KeyCode == Keys.F2 && e.Modifiers == (Keys.Shift))
            {
                ctmCoverOrderSell.PerformClick();
            }
            //Script PROPERTY  //F7+shift
            else if (e.KeyCode == Keys.F7 && e.Modifiers == Keys.Shift)
            {
              
                // The property form is given the new-generation contract, looked up by symbol
                // across all exchanges, and opens only when the grid row also resolved to a
                // contract.
                NewContract objContractOfNewGeneration = NewReturnContractGivenSymbol(trdSymbol);
                if (objContract == null)
                {
                    return;
                }
                var scriptInfo = frmScriptProperties.GetInstance(objContractOfNewGeneration, m_frmMain);
                if (scriptInfo != null)
                    scriptInfo.Show();
            }
            //Bracket Order BUY SHIFT+F3
            else if (e.KeyCode == Keys.F3 && e.Modifiers == (Keys.Shift))
            {
                ctmBracketOrderBuy.PerformClick();
            }
            //Bracket Order Sell SHIFT+F4
            else if (e.KeyCode == Keys.F4 && e.Modifiers == (Keys.Shift))
            {
                ctmBracketOrderSell.PerformClick();
            }
            //AFRTER MARKET BUY
            else if (e.KeyCode == Keys.F1 && e.Modifiers == Keys.Control)
            {
                ctmAfterMarketOrderBuy.PerformClick();
            }
            //AFRTER MARKET SELL
            else if (e.KeyCode == Keys.F2 && e.Modifiers == Keys.Control)
            {
                ctmAfterMarketOrderSell.PerformClick();
            }
            //2 LEG ORDER BUY+ CTRL+SHIFT  single leg order for NFO/CDS
            else if (e.KeyCode == Keys.F1 && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                if (objContract == null)
                {
                    return;
                }
                // Two-leg orders are offered only for series starting with "FUT" whose Token
                // splits on whitespace into more than one part; for any other contract the key
                // does nothing.
                if (objContract.StrSeries.StartsWith("FUT") && (objContract.Token.Split().Count() > 1))
                {
                    ctmBuy2LegOrder.PerformClick();
                }
            }
            //2 LEG ORDER SELL+ CTRL+SHIFT  single leg order for NFO/CDS
            else if (e.KeyCode == Keys.F2 && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                if (objContract == null)
                {
                    return;
                }
                if (objContract.StrSeries.StartsWith("FUT") && (objContract.Token.Split().Count() > 1))
                {
                    ctmSell2LegOrder.PerformClick();
                }
            }
            //3 LEG ORDER BUY+  single leg order for NFO
            else if (e.KeyCode == Keys.F1 && e.Modifiers == (Keys.Shift | Keys.Alt))
            {
                if (objContract == null)
                {
                    return;
                }
                // Three-leg orders are offered only when the series starts with "OPT"; other
                // contracts ignore the key.
                if (objContract.StrSeries.StartsWith("OPT"))
                {
                    ctmBuy3LegOrder.PerformClick();
                }
            }
            //3 LEG ORDER SELL
            else if (e.KeyCode == Keys.F2 && e.Modifiers == (Keys.Shift | Keys.Alt))
            {
                if (objContract == null)
                {
                    return;
                }
                if (objContract.StrSeries.StartsWith("OPT"))
                {
                    ctmSell3LegOrder.PerformClick();
                }
            }
            //normal buy order F1 
            //normal sell order F2
            else if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2)
            {
                if (objContract == null)
                {
                    return;
                }
                // F1 opens a BUY pad and F2 a SELL pad, each with quantity 1 and "CNC"; a contract
                // whose MarketType is "SPREAD" gets no pad.
                frmOrder frmNewOrder = frmOrder.GetInstance(this, m_frmMain);
                if (objContract.MarketType != "SPREAD")
                {
                    frmNewOrder.FrmNewOrder(objContract, (e.KeyCode == Keys.F1) ? "BUY" : "SELL", 1, "CNC", false);
                    frmNewOrder.Activate();
                }


            }
            //Order pad (buy/sell) for same Instrument
            else if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Subtract)
            {
                if (objContract == null)
                {
                    return;
                }
                // The keypad plus and minus keys open the same order pad as F1 and F2: plus for
                // BUY, minus for SELL.
                frmOrder frmNewOrder = frmOrder.GetInstance(this, m_frmMain);
                if (objContract.MarketType != "SPREAD")
                {
                    frmNewOrder.FrmNewOrder(objContract, (e.KeyCode == Keys.Add) ? "BUY" : "SELL", 1, "CNC", false);
                    frmNewOrder.Activate();
                }
            }
            else if (e.KeyCode == Keys.S && e.Modifiers == (Keys.Control))
            {
                // focus symbol search
                cboSymbol.Focus();
            }
            else if (e.KeyCode == Keys.F3)
            {
                // Order Book Filter
                m_frmMain.OrderSymbolForFilter = dgvPrices.SelectedRows.Cast<DataGridViewRow>()
                                                .Select(row => Convert.ToString(row.Cells["TradingSymbol"].Value)).FirstOrDefault();
                // Reached by F3 with any modifier but Shift, which is the bracket order. The first
                // selected row's TradingSymbol, or null with no selection, is stored as
                // OrderSymbolForFilter before the order book menu item is clicked.
                m_frmMain.mnuOrderbook.PerformClick();
                e.SuppressKeyPress = true;
                
            }
            // F8 and Alt+F6 are tested by separate if statements outside the else-if chain, so
            // they also run after an earlier branch has acted. Each passes the selected symbol to
            // the trade book or holdings menu the same way F3 does.
            if (e.KeyCode == Keys.F8)
            {
                // Trade Book Filter
                m_frmMain.TradingSymbolForFilter = dgvPrices.SelectedRows.Cast<DataGridViewRow>()
                                                 .Select(row => Convert.ToString(row.Cells["TradingSymbol"].Value)).FirstOrDefault();
                m_frmMain.mnuTradebook.PerformClick();
                e.SuppressKeyPress = true;
            }
            if (e.KeyCode == Keys.F6 && e.Modifiers == Keys.Alt)
            {
                // Position Filter
                m_frmMain.PositionSymbolForFilter = dgvPrices.SelectedRows.Cast<DataGridViewRow>()
                                                           .Select(row => Convert.ToString(row.Cells["TradingSymbol"].Value)).FirstOrDefault();
                m_frmMain.mnuRmsHoldings.PerformClick();
                e.SuppressKeyPress = true;
            }


        }
        
        /// <summary>
        /// make contract value according to the selected keyed in stock
        /// from the selected exchange. used for various methods of buy,
        /// sell on the price grid...
        /// </summary>
        /// <param name="exchange"></param>
        /// <param name="trdSymbol"></param>
        /// <returns>the contract, or null when exchange or symbol is empty</returns>
        private M4.DataFeed.Contract ReturnContractValue(string exchange, string trdSymbol)
        {
            // Returns null without any lookup when either argument is null or empty; otherwise the
            // result is whatever ReturnContractGivenExcgAndTrdSymbol finds for that pair.
            M4.DataFeed.Contract objContract = null;
            if (string.IsNullOrEmpty(exchange)) return (objContract);
            if (string.IsNullOrEmpty(trdSymbol)) return (objContract);

            else
            {
               
                objContract = ReturnContractGivenExcgAndTrdSymbol(exchange, trdSymbol);
               
            }
            return (objContract);
        }

        /// <summary>
        /// finds the new contract whose trading symbol matches, ignoring case
        /// </summary>
        /// <param name="trdSymbol"></param>
        /// <returns></returns>
        private M4.DataFeed.NewContract NewReturnContractGivenSymbol(string trdSymbol)
        {
            // The nested dictionaries are walked exchange by exchange over a list snapshot of the
            // outer dictionary. The first contract whose TrdSymbol equals trdSymbol after ToUpper
            // is returned, so a symbol listed on two exchanges yields whichever comes first in
            // enumeration.
            var newContracts = this.m_frmMain.NewContractDictionary.ToList();
            foreach (var exchange in newContracts)
            {
                foreach (var pair in exchange.Value)
                {
                    // A null trdSymbol never matches, so the method returns null for it.
                    if (trdSymbol != null && pair.Value.TrdSymbol.ToUpper() == trdSymbol.ToUpper())
                        return pair.Value;
                }

            }
            return null;

        }

        #endregion

        #region Related to Events of PIBridge

        public void StopData()
        {
            // m_Disposed is set before deregistering so that CallBackObj_ExchangeUpdate, which
            // checks it first, ignores any update still arriving.
            m_Disposed = true;
            DeregisterEventsCall();
        }

        private void Content_HyperLinkClick(object sender, NHyperLinkEventArgs e)
        {
            try
            {
                // Process.Start hands the link to the shell's default handler; any exception it
                // throws is swallowed and the click simply does nothing.
                System.Diagnostics.Process.Start(e.Url);
            }
            catch
            {
            }
        }
        private void CallBackObj_LoggedOut()
        {
            // When called from a bridge thread, the method re-posts itself to the UI thread with
            // BeginInvoke and returns; the second call, on the UI thread, does the work.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(CallBackObj_LoggedOut));
                return;
            }
            // Events are deregistered and cleared before closing, so no further callbacks reach
            // forms that are being shut down.
            DeregisterEventsCall();
            m_frmMain.ClearEvent();
            CloseApplication();
        }
        private void CloseApplication()
        {
            // The message box appears only once loading has completed, as set by
            // PerformTasksOnLoadComplete; a logout during startup closes without it.
            m_frmMain.CountSession++;
            if (m_frmMain.LoadComplete)
            {
                MessageBox.Show("User logged out. Session cannot continue..", Global.AppName);
            }
            m_frmMain.CloseApplication();
        }


        private void CallBackObj_MarketStatus(string strexchseg, string strmarketstatus, string strtext)
        {
            // Runs on the calling thread with no InvokeRequired check; only the segment and status
            // are forwarded, and strtext is not passed on.
            m_frmMain.UpdateMarketStatus(strexchseg, strmarketstatus);
        }


        private void CallBackObj_OrderNotification(DataFeed.Order orderObj)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => CallBackObj_OrderNotification(orderObj)));
                return;
            }

            // The rescaling below is applied to this new Order built from the notification rather
            // than to orderObj.
            DataFeed.Order orderObjNew = new DataFeed.Order(orderObj);

            DateTime currentTime = DateTime.Now;
            DateTime excgTime = orderObjNew.ExecTime;
            // Notifications whose ExecTime is more than five minutes before the local clock are
            // dropped; for example, an order executed at 09:15 that arrives at 09:21 shows
            // nothing.
            TimeSpan difference = currentTime - excgTime;

            if (difference.TotalMinutes > 5)
            {
                return;
            }
            string strBuySell = "";
            var digit = 2;
            var contract = ReturnContractGivenExcgAndTrdSymbol(orderObjNew.Exchange, orderObjNew.TrdSymbol);
            // Without a matching contract the prices cannot be scaled, so nothing is shown.
            if (contract == null) { return; }
            // A multiplier of zero or below is replaced with 1 on the contract itself, which also
            // keeps the divisions below away from zero.
            contract.LMultiplier = (contract.LMultiplier > 0) ? contract.LMultiplier : 1;
            if (orderObjNew.Exchange == "CDS")
                digit = 4;
            // Prices are divided by multiplier times 10^digit, where digit is 2, or 4 for CDS. For
            // example, LimitPrice 123450 with multiplier 1 on NSE becomes 1234.5 and prints as
            // 1234.50; on CDS, 745000 becomes 74.5 and prints as 74.5000.
            orderObjNew.LimitPrice = orderObjNew.LimitPrice / (contract.LMultiplier * Math.Pow(10d, digit));
            orderObjNew.AvgTradePrice = orderObjNew.AvgTradePrice / (contract.LMultiplier * Math.Pow(10d, digit));
            orderObjNew.TriggerPrice = orderObjNew.TriggerPrice / (contract.LMultiplier * Math.Pow(10d, digit));
            if (orderObjNew.Exchange == "MCX")
            {
                // For MCX only, the four quantities are divided by the contract's lot size so they
                // read in lots; for example, 200 traded with a lot size of 100 shows as 2.
                orderObjNew.TradedQuantity = orderObjNew.TradedQuantity / contract.LLotSize;
                orderObjNew.InitQuantity = orderObjNew.InitQuantity / contract.LLotSize;
                orderObjNew.DiscQuantity = orderObjNew.DiscQuantity / contract.LLotSize;
                orderObjNew.RemQuantity = orderObjNew.RemQuantity / contract.LLotSize;

            }
            // A side other than BUY or SELL leaves strBuySell empty; the confirmed and filled
            // branches then write nothing, because they only write for those two sides.
            switch (orderObjNew.OrdSide)
            {
                case DataFeed.Order.Side.BUY:
                    strBuySell = "BUY";
                    break;
                case DataFeed.Order.Side.SELL:
                    strBuySell = "SELL";
                    break;
            }
            string strLimitStopMarket = "";
            switch (orderObjNew.OrdTypeEnum)
            {
                case (DataFeed.Order.OrderType.Limit):
                    // The format carries digit zeros after the point: "{0:0.00}" normally and
                    // "{0:0.0000}" for CDS. Market orders show the average trade price, stop
                    // orders the trigger price, and stop-limit orders both the trigger and the
                    // limit price.
                    strLimitStopMarket = String.Format("{0:0." + new string('0', digit) + "}", orderObjNew.LimitPrice);
                    break;
                case (DataFeed.Order.OrderType.Market):
                    strLimitStopMarket = String.Format("{0:0." + new string('0', digit) + "}", orderObjNew.AvgTradePrice);
                    break;
                case (DataFeed.Order.OrderType.StopMarket):
                    strLimitStopMarket = " Trigger Price -" + String.Format("{0:0." + new string('0', digit) + "}", orderObjNew.TriggerPrice);
                    break;
                case (DataFeed.Order.OrderType.StopLimit):
                    strLimitStopMarket = " Trigger Price -" + String.Format("{0:0." + new string('0', digit) + "}", orderObjNew.TriggerPrice) + " Limit Price-" + String.Format("{0:0." + new string('0', digit) + "}", orderObjNew.LimitPrice);
                    break;

            }

            // A confirmation of a market order is not shown, but a modify confirmation is shown
            // for any order type. Total QTY is RemQuantity plus TradedQuantity, and buy lines are
            // blue and sell lines red in both the output window and the status bar.
            if (((orderObjNew.OrdStatus == DataFeed.Order.Status.Confirmed) && orderObjNew.OrdTypeEnum != Order.OrderType.Market) || orderObjNew.OrdStatus == DataFeed.Order.Status.ModifyConfirmed)
            {
                string strActivity = orderObjNew.ExecTime.ToString("ddMMMyyyy hh:mm:ss tt") + ",   Exchange- " + orderObjNew.Exchange.ToUpper() + ",    Order-" + orderObjNew.OrdTypeEnum.ToString() + ",   Status - " + orderObjNew.OrdStatus.ToString() + "  " + strBuySell +" "+ orderObjNew.TrdSymbol + "   Total QTY-" + (orderObjNew.RemQuantity + orderObjNew.TradedQuantity) + "   DisQty - " + orderObjNew.DiscQuantity + "   OpenQty- " + orderObjNew.RemQuantity + "   Filled Qty-" + orderObjNew.TradedQuantity + " at " + strLimitStopMarket + " for CLI " + orderObjNew.AccountId + "   Oms order id - " + orderObjNew.OmsOrderId + "   Exchange id-" + orderObjNew.ExgOrderId;
                if (Order.Side.BUY == orderObjNew.OrdSide)
                {
                    this.OutputWindow1.DisplayConnectionStatus(strActivity, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Blue);
                    this.m_frmMain.ShowStatus(strActivity, Color.Blue);
                    return;

                }
                if (Order.Side.SELL == orderObjNew.OrdSide)
                {
                    this.OutputWindow1.DisplayConnectionStatus(strActivity, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Red);
                    this.m_frmMain.ShowStatus(strActivity, Color.Red);
                    return;

                }

            }
            else if (orderObjNew.OrdStatus == DataFeed.Order.Status.Filled || orderObjNew.OrdStatus == DataFeed.Order.Status.PartialFill)
            {
          
                // Fill and partial-fill lines add the trade id and exchange time at the end
                // instead of leading with the execution time.
                string strActivity = "Exchange -" + orderObjNew.Exchange.ToUpper() + ",   Order -" + orderObjNew.OrdTypeEnum.ToString() + ",   Status - " + orderObjNew.OrdStatus.ToString() + "  " + strBuySell + " " + orderObjNew.TrdSymbol + "   Total Qty-" + (orderObjNew.TradedQuantity + orderObjNew.RemQuantity) + "   DisQty - " + orderObjNew.DiscQuantity + "   OpenQty - " + orderObjNew.RemQuantity + "   Filled Qty-" + orderObjNew.TradedQuantity + " at " + strLimitStopMarket + " for CLI " + orderObjNew.AccountId + "   Oms order id - " + orderObjNew.OmsOrderId + "   Exchange id-" + orderObjNew.ExgOrderId + "   TradeId - " + orderObjNew.TradeId + " Exchange Time -" + orderObjNew.ExecTime;
                if (Order.Side.BUY == orderObjNew.OrdSide)
                {
                    this.OutputWindow1.DisplayConnectionStatus(strActivity, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Blue);
                    this.m_frmMain.ShowStatus(strActivity, Color.Blue);
                    return;

                }
                if (Order.Side.SELL == orderObjNew.OrdSide)
                {
                    this.OutputWindow1.DisplayConnectionStatus(strActivity, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Red);
                    this.m_frmMain.ShowStatus(strActivity, Color.Red);
                    return;

                }
            }
            else if ((orderObjNew.OrdStatus == DataFeed.Order.Status.Pending))
            {
                // Pending orders, like rejected ones below, are shown in black whatever the side,
                // with the exchange id written as NA; rejections also carry OrdRejReason.
                string strActivity = "Exchange -" + orderObjNew.Exchange.ToUpper() + "   Order -" + orderObjNew.OrdTypeEnum.ToString() + "   Status - Pending  " + strBuySell + " " + orderObjNew.TrdSymbol + " Total Qty-" + (orderObjNew.RemQuantity + orderObjNew.TradedQuantity) + "   DisQty - " + orderObjNew.DiscQuantity + "   Open Qty- " + orderObjNew.RemQuantity + "   Filled Qty-" + orderObjNew.TradedQuantity + " at " + strLimitStopMarket + " for CLI " + orderObjNew.AccountId + "   Oms order id - " + orderObjNew.OmsOrderId + "   Exchange id- NA";
                this.OutputWindow1.DisplayConnectionStatus(strActivity, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Black);
                this.m_frmMain.ShowStatus(strActivity, SystemColors.ControlText);
                return;
            }
            else if (orderObjNew.OrdStatus == Order.Status.Rejected)
            {
               
                string strActivity = "Exchange -" + orderObjNew.Exchange.ToUpper() + "   Order -" + orderObjNew.OrdTypeEnum.ToString() + "   Status - Rejected,  Reasons -" + orderObjNew.OrdRejReason + ",  " + strBuySell + "   " + orderObjNew.TrdSymbol + "   Total Qty-" + (orderObjNew.RemQuantity + orderObjNew.TradedQuantity) + "   DisQty - " + orderObjNew.DiscQuantity + "   Open Qty- " + orderObjNew.RemQuantity + "   Filled Qty-" + orderObjNew.TradedQuantity + " at " + strLimitStopMarket + " for CLI " + orderObjNew.AccountId + "   Oms order id - " + orderObjNew.OmsOrderId + "   Exchange id- NA";
                this.OutputWindow1.DisplayConnectionStatus(strActivity, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Black);
                this.m_frmMain.ShowStatus(strActivity,SystemColors.ControlText);
                return;

            }
            else if (orderObjNew.OrdStatus == DataFeed.Order.Status.CancelConfirmed)
            {
                // A cancel confirmation whose remaining, traded and disclosed quantities are all
                // zero is ignored.
                if ((orderObjNew.RemQuantity == 0 && orderObjNew.TradedQuantity == 0 && orderObjNew.DiscQuantity == 0))
                {
                    return;
                }
                string strActivity = "Exchange -" + orderObjNew.Exchange.ToUpper() + "   Order -" + orderObjNew.OrdTypeEnum.ToString() + "   Status - Cancelled,  " + strBuySell + "   " + orderObjNew.TrdSymbol + "   Total Qty-" + (orderObjNew.RemQuantity + orderObjNew.TradedQuantity) + "   DisQty - " + orderObjNew.DiscQuantity + "   Open Qty- " + orderObjNew.RemQuantity + "   Filled Qty-" + orderObjNew.TradedQuantity + " at " + strLimitStopMarket + " for CLI " + orderObjNew.AccountId + "   Oms order id - " + orderObjNew.OmsOrderId + "   Exchange id- NA";
                this.OutputWindow1.DisplayConnectionStatus(strActivity, OutputWindow.OutputIcon.Info, "", Global.LatestCurrentTime.ToString(), Color.Black);
                this.m_frmMain.ShowStatus(strActivity, SystemColors.ControlText);

            }

        }

        private void CallBackObj_LoginSuccessEvent()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(CallBackObj_LoginSuccessEvent));
                return;
            }

            // The result of a re-login is only reported in the output window: Info for success,
            // Report for failure.
            OutputWindow1.DisplayOrdersAndAlerts("ReLoggedIn successfully in already active session",
                                                 OutputWindow.OutputIcon.Info);

        }

        private void CallBackObj_LoginFailureEvent(string strParam)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => CallBackObj_LoginFailureEvent(strParam)));
                return;
            }

            OutputWindow1.DisplayOrdersAndAlerts("ReLoggedIn failed, try restarting application",
                                                 OutputWindow.OutputIcon.Report);
        }

        private void CallBackObj_AccountsDownloadComplete()
        {
            if (InvokeRequired)
            {
                // Only marshals to the UI thread; no further work follows.
                BeginInvoke(new MethodInvoker(CallBackObj_AccountsDownloadComplete));
                return;
            }

        }

        public void PerformTasksOnLoadComplete()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(PerformTasksOnLoadComplete));
                return;
            }
            // LoadComplete is set first, so the check below always passes and any later logout
            // shows its message.
            m_frmMain.LoadComplete = true;
            if (m_frmMain.LoadComplete)
            {
                frmMarketIndices.Instance(this.m_frmMain, this);
                // The saved layout is restored only when user settings exist and their font
                // settings have Layout set.
                if (m_frmMain.UserApplicationSettings != null&& m_frmMain.UserApplicationSettings.FontSettings.Layout)
                {
                    this.m_frmMain.DocforLayoutRestore();
                }
                // Default workspaces are the files in the startup folder whose names end in
                // "default.workspace".
                m_frmMain._defaultWorkSpaceNames = Directory.GetFiles(Application.StartupPath, "*default.workspace");
                this.m_frmMain.LoadAllCustomMktWatch();
                // The splash screen is hidden, and the menu, toolbars, combos, symbol panel and
                // price grid are enabled only after loading has completed.
                SplashScreenHelper.Hide();
                m_frmMain.Enabled = true;
                m_frmMain.SplashscreenLoad = true;
                symPanel.Enabled = true;
                m_frmMain.m_MenuBar.Enabled = true;
                m_frmMain.nDockingToolbar3.Enabled = true;
                m_frmMain.nExchangeCb.Enabled = true;
                m_frmMain.nMarketStatusCb.Enabled = true;
                m_MenuToolbar.Enabled = true;
                dgvPrices.Enabled = true;
                NUIDocument docOfMktWatch = m_frmMain.m_DocMan.GetDocumentByText("Default MW");
                m_frmMain.m_DockManager.DocumentManager.ActiveDocument = docOfMktWatch;
                // Docking toolbars 5 and 2 are shown when the floating-toolbar setting is off.
                if (m_frmMain.UserApplicationSettings != null && !m_frmMain.UserApplicationSettings.ChartColorSettings.FloatingToolbar)
                {
                    m_frmMain.nDockingToolbar5.Visible = true;
                    m_frmMain.nDockingToolbar2.Visible = true;
                }
                // cboExng holds the names added by CallBackObj_ExchangeUpdate. The predefined
                // workspace menu is hidden when neither BSE nor NSE is listed; otherwise the BSE
                // and NSE items are each visible only if their exchange is listed.
                if (!cboExng.Items.Contains("BSE") && !cboExng.Items.Contains("NSE"))
                     m_frmMain.mnuPredefinedWorkSpace.Properties.Visible =false ;
                
                else
                {
                    this.m_frmMain.mnuBSE.Properties.Visible = (this.cboExng.Items.Contains("BSE") == true);
                    this.m_frmMain.mnuNSE.Properties.Visible = (this.cboExng.Items.Contains("NSE") == true);
                }
                List<int> objsubsExg = new List<int>() {1,2,3,4,6};
                api.Broadcaster.MarketDataSource.SubscribeExchangeMessages(objsubsExg);
                foreach (var strx in UserProfile.Exchanges)
                {
                    // Each user exchange's status list is replaced by a new list holding "NORMAL
                    // MARKET OPEN", discarding anything stored for it before.
                    m_frmMain.ExchangeStatus[strx] = new List<string>();
                    m_frmMain.ExchangeStatus[strx].Add("NORMAL MARKET OPEN");
                    // The status bar's exchange combo, selected below, lists each exchange once.
                    if (!m_frmMain.nExchangeCb.Items.Cast<NListBoxItem>().Any(item => item.Text == strx))
                        m_frmMain.nExchangeCb.Items.Add(new NListBoxItem(strx));
                }
                // Selects the first entry of the exchange combo, which the loop above fills from
                // UserProfile.Exchanges without adding duplicates.
                this.m_frmMain.nExchangeCb.SelectedIndex = 0;
            }
            
        }

        public void SubscribeIndexForGivenExchange(string exchange)
        {
           
        }
        private void CallBackObj_AccountsUpdate(DataFeed.Accounts zAccounts)
        {
        }

        private void pibrdg_PiBridgeConnectionSts(bool connectionSts)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => pibrdg_PiBridgeConnectionSts(connectionSts)));
                return;
            }

            // The status bar panel shows the Red icon when disconnected and green1 when connected.
            m_frmMain.nStatusBarPanel2.Icon = (connectionSts == false) ? Resources.Red : Resources.green1;
        }

        private void CallBackObj_ConnectionUpdate(short iEngine, short iStatus)
        {
        }

        private void CallBackObj_ExchangeUpdate(string strParam)
        {
            // After StopData, updates are ignored before any marshalling; a blank or
            // whitespace-only parameter is ignored as well.
            if (m_Disposed)
            {
                return;
            }
            if (strParam.Trim() == "") return;
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(()=>CallBackObj_ExchangeUpdate(strParam)));
                return;
            }
            // Only codes found in Global.ExchangeMap are handled, and the mapped name, not the raw
            // code, is added to cboExng, once.
            if (!Global.ExchangeMap.ContainsKey(strParam)) return;

            SymbolSelector.Instance(m_frmMain.ContractDictionary).PopulateExchanges(strParam);

            if (!cboExng.Items.Contains(Global.ExchangeMap[strParam]))
                cboExng.Items.Add(Global.ExchangeMap[strParam]);
            
            // Contracts are keyed by the trimmed code; an existing entry is kept, so contracts
            // already stored under it are not replaced by a new empty dictionary.
            if (m_frmMain.ContractDictionary.ContainsKey(strParam.Trim()))
                return;

            Dictionary<string, Contract> objHTInstruments = new Dictionary<string, Contract>();
            m_frmMain.ContractDictionary.Add(strParam.Trim(), objHTInstruments);
        }
        #endregion
       
    }
}
