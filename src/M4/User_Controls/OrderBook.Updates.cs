/*
 * Keeps the order book's pending and completed grids in step with the broker's order updates and
 * carries out the grid's buttons. Each OrderUpdate is moved onto the UI thread, copied into a new
 * Order and filed by its status text: working orders are inserted or refreshed in pendingDatatable
 * and PendingOrders, and finished ones are removed from there and added to completedDatatable and
 * _completeOrders. Once a module has asked for a symbol filter, pendingFlag and completedFlag are
 * set, and each update is also copied into the filtered tables pendingDt and completedDt, which
 * the grids then show. Modify, Cancel, Cancel All, Exit and the footer look orders up by
 * OmsOrderId in PendingOrders, so the grid's POmsOrderID column and that dictionary have to stay
 * in step.
 */
using M4.DataFeed;
using Obbetro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace M4.User_Controls
{
    public partial class OrderBook : UserControl

    {
        #region Initializations

        /// <summary>
        /// Instance to invoke the current instance of Orderbook
        /// </summary>
        /// <param name="main"></param>
        /// <param name="ctlData"></param>
        /// <returns></returns>
        public static OrderBook GetInstance(frmMain main, DDFDataManager ctlData)
        {
            // Only the first call builds the control. The main and ctlData passed on any later
            // call are ignored, and the existing instance is returned.
            if (_instance == null)
            {
                _instance = new OrderBook(main, ctlData);
                // Its handle is made at once: without one, InvokeRequired is false and the
                // broker's order updates would be handled off the UI thread until it is shown.
                _instance.CreateControl();
            }
            return _instance;
        }
        /// <summary>
        /// This code returns filtered data based on the tradingsymbol entered.
        /// </summary>
        /// <param name="tradingsymbol"></param>
        internal void ShowDataWithFiltersFromAnyModule(string tradingsymbol = null)
        {
            // A null symbol leaves both grids and both filters as they are. No path in this method
            // clears a filter.
            if (tradingsymbol != null)
            {
                // Setting pendingFlag and completedFlag makes MarketDataSource_OrderUpdateEvent
                // also pass later updates to addPendingRow and addCompletedRow, which keep the
                // filtered copies current.
                pendingFlag = true;
                // The combo box and text box are set to match, so those helpers apply the same
                // Trading Symbol prefix test to rows that arrive later.
                cboFilter.SelectedItem = "Trading Symbol";
                txtFilter.Text = tradingsymbol;
                // RowFilter literals sit inside single quotes, so any quote in the symbol is
                // doubled. For example A'B becomes A''B, and the filter reads LIKE 'A''B%'.
                var escapedSymbol = tradingsymbol.Replace("'", "''");
                //*******************************************************Pending Orders Filter*******************************************************
                var pendingdataview = new DataView(pendingDatatable);
                // LIKE with a trailing % is a prefix match: the filter NIFTY keeps NIFTY and every
                // symbol that starts with it.
                pendingdataview.RowFilter = string.Format("PTradingSymbol LIKE '{0}%'", escapedSymbol);
                // ToTable copies the matching rows into a new table, so pendingDt no longer
                // follows pendingDatatable. New rows reach it only through addPendingRow.
                pendingDt = pendingdataview.ToTable();
                // Sorting through DefaultView shows the newest update time first without
                // reordering the rows stored in pendingDt.
                pendingDt.DefaultView.Sort = "PUpdateTime DESC";
                dgvPending.DataSource = pendingDt;

                //*******************************************************Completed Orders Filter*******************************************************
                completedFlag = true;
                var completedview = new DataView(completedDatatable);
                // The completed table is filtered the same way on its TradingSymbol column, then
                // copied into completedDt and shown newest first.
                completedview.RowFilter = string.Format("TradingSymbol LIKE '{0}%'", escapedSymbol);
                completedDt = completedview.ToTable();
                completedDt.DefaultView.Sort = "UpdateTime DESC";
                dgvCompleted.DataSource = completedDt;
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Raised with each order update once the books hold it; the PiBridge answers its client from it.
        /// </summary>
        internal event Action<Order> PiBridgeOrderNotification;

        /// <summary>
        /// Updating Grid based on the Response from Order book request to both Completed and Pending Grids
        /// </summary>
        private void MarketDataSource_OrderUpdateEvent(OrderUpdate orderDetailObj)
        {

            // Updates can arrive off the UI thread. BeginInvoke queues the same call onto the UI
            // thread and returns at once, so every DataTable and grid change happens there, in the
            // order the updates were queued.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => MarketDataSource_OrderUpdateEvent(orderDetailObj)));
                return;
            }
            // An ACCEPTED update is dropped whole: no table, dictionary, header, footer or
            // PiBridge notification sees it.
            if (orderDetailObj.OrderStatus != "ACCEPTED")
            {
                // The horizontal scroll offsets are taken before the tables change and put back at
                // the end, so the grids keep their scroll position across an update.
                var pen = dgvPending.HorizontalScrollingOffset;
                var com = dgvCompleted.HorizontalScrollingOffset;

                var orderDetails = orderDetailObj;
                var ordStatus = orderDetails.OrderStatus;
                // Each update builds a fresh Order. The dictionaries store this new object,
                // replacing whatever an earlier update for the same OmsOrderId had left there.
                Order orderupdate = new Order();
                orderupdate.AccountId = orderDetails.ClientId;
                orderupdate.TrdSymbol = orderDetails.TradingSymbol;
                orderupdate.ProdTypeStr = orderDetails.Product;
                orderupdate.Exchange = orderDetails.Exchange;

                orderupdate.OrderSide = orderDetails.OrderSide;
                // Any side other than the exact string SELL becomes BUY, including null and
                // lower-case sell.
                orderupdate.OrdSide = Order.Side.BUY;
                if (orderupdate.OrderSide == "SELL")
                {
                    orderupdate.OrdSide = Order.Side.SELL;
                }
                orderupdate.OrdTypeStr = orderDetails.OrderType;
                orderupdate.LimitPrice = orderDetails.Price;
                orderupdate.TriggerPrice = orderDetails.TriggerPrice;
                orderupdate.InitQuantity = orderDetails.Quantity;
                orderupdate.DiscQuantity = orderDetails.DisclosedQuantity;
                orderupdate.RemQuantity = orderDetails.RemainingQuantity;
                orderupdate.TradedQuantity = orderDetails.FilledQuantity;
                orderupdate.OmsOrderId = orderDetails.OmsOrderId;
                // ExchangeTime counts seconds from Global.UnixBaseTime, so a value of 90 gives a
                // time 1 minute 30 seconds after that base, converted to local time. A value of
                // zero or less leaves ExecTime at whatever a new Order gives it.
                if (orderDetails.ExchangeTime > 0)
                {
                    orderupdate.ExecTime = Global.UnixBaseTime.AddSeconds(orderDetails.ExchangeTime).ToLocalTime();
                }
                orderupdate.OrdRejReason = orderDetails.RejectionReason;
                orderupdate.Validity = orderDetails.Validity;
                orderupdate.OrdStatusStr = orderDetails.OrderStatus;
                orderupdate.UserId = orderDetails.LoginId;
                orderupdate.AccountId = orderDetails.ClientId;
                orderupdate.AvgTradePrice = orderDetails.AverageTradePrice;
                orderupdate.ExgOrderId = orderDetails.ExchangeOrderId;

                orderupdate.ExecType = orderDetails.executionType;
                orderupdate.OrderId = orderDetails.OrderTag;
                orderupdate.OrdStatus = Order.StatusOf(ordStatus);

                // i holds the index of the matching row in pendingDatatable. In the completed
                // branch it is still 0, so a finished order's row is inserted at the top of
                // completedDatatable.
                int i = 0;
                // These statuses count as working orders and go to the pending table (a refused
                // modify leaves the order working). Status matching is exact and case-sensitive.
                if (ordStatus == "PENDING" || ordStatus == "TRIGGER PENDING" || ordStatus == "CONFIRMED" || ordStatus == "MODCONFIRMED" || ordStatus == "MODREJECTED" || ordStatus == "AMO_REQ_RECEIVED" || ordStatus == "AMO_MODIFY_CONFIRMED")
                {
                    // For a new OmsOrderId the fresh row is inserted at the top before its fields
                    // are set. The assignments further down fill it in place, because r refers to
                    // the row that is now in the table.
                    DataRow r = pendingDatatable.NewRow();
                    // PendingOrders, keyed by OmsOrderId, is what Modify, Cancel, Cancel All and
                    // the footer read, so it is updated here as well as the table.
                    if (!PendingOrders.ContainsKey(orderDetails.OmsOrderId))
                    {
                        PendingOrders.Add(orderDetails.OmsOrderId, orderupdate);
                        pendingDatatable.Rows.InsertAt(r, 0);
                    }
                    else
                    {
                        PendingOrders[orderDetails.OmsOrderId] = orderupdate;
                        // The order's row is looked up in pendingDatatable itself, whatever sort
                        // or filter the grid shows.
                        for (int j = 0; j < pendingDatatable.Rows.Count; j++)
                        {
                            // Ids are compared here ignoring case.
                            if (string.Compare(pendingDatatable.Rows[j]["POmsOrderID"].ToString(), orderupdate.OmsOrderId, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                i = j;
                                break;
                            }
                        }
                        r = pendingDatatable.Rows[i];
                    }
                    // The notification is raised before the contract lookup, so PiBridge hears of
                    // the update even when the row is not filled in below.
                    PiBridgeOrderNotification?.Invoke(orderupdate);
                    NewContract inst = null;
                    // Enum.Parse needs the exact name of an Exchange member and throws
                    // ArgumentException for any other text. The contract table is keyed first by
                    // exchange, then by instrument token.
                    var exchange = (Exchange)Enum.Parse(typeof(Exchange), orderDetails.Exchange);
                    if (_main.NewContractDictionary.ContainsKey(exchange) &&
                        _main.NewContractDictionary[exchange].ContainsKey(orderDetails.InstrumentToken))
                    {
                        inst = _main.NewContractDictionary[exchange][orderDetails.InstrumentToken];
                    }

                    // When no contract is known, the method ends here. The row stays as it is, and
                    // the headers, footer and scroll offsets are not refreshed for this update.
                    if (inst == null)
                    {
                        return;
                    }
                    string format;
                    // Precision 4 gives four decimals and any other precision gives two, so a
                    // price of 12.5 shows as 12.5000 or 12.50. The cells hold these formatted
                    // strings, not numbers.
                    if (inst.Precision == 4)
                    {
                        format = "{0:0.0000}";
                    }
                    else
                    {
                        format = "{0:0.00}";
                    }
                    r["PExchange"] = orderupdate.Exchange;
                    r["PTradingSymbol"] = orderupdate.TrdSymbol;
                    r["PBuySell"] = orderupdate.OrderSide;
                    r["PProductType"] = orderupdate.ProdTypeStr;
                    r["POrderType"] = orderupdate.OrdTypeStr;
                    r["PPrice"] = string.Format(format, orderupdate.LimitPrice);
                    r["PTriggerPrice"] = string.Format(format, orderupdate.TriggerPrice);
                    r["PTotalQuantity"] = orderupdate.InitQuantity;
                    r["PDisclosedQuantity"] = orderupdate.DiscQuantity;
                    r["PPendingQuantity"] = orderupdate.RemQuantity;
                    r["POmsOrderID"] = orderupdate.OmsOrderId;
                    r["PExchangeOrderID"] = orderupdate.ExgOrderId;
                    r["PUpdateTime"] = orderupdate.ExecTime;
                    r["PRejectionReason"] = orderupdate.OrdRejReason;
                    r["PValidity"] = orderupdate.Validity;
                    r["PStatus"] = orderupdate.OrdStatusStr;
                    r["PUserID"] = orderupdate.UserId;
                    r["PClientId"] = orderupdate.AccountId;
                    r["PAveragePrice"] = orderupdate.AvgTradePrice;
                    // While a filter is in force, the row's values are also handed to
                    // addPendingRow, so pendingDt, which the grid then shows, gets the same
                    // change.
                    if (pendingFlag && r.ItemArray != null)
                    {
                        addPendingRow(r.ItemArray);
                    }
                }
                else if (ordStatus == "COMPLETE" || ordStatus.Contains("CANCELLED") || ordStatus == "REJECTED" || ordStatus == "COMPLETED" || ordStatus == "CANCONFIRMED" || ordStatus == "AMO_CANCEL_CONFIRMED")
                {
                    DataRow r = completedDatatable.NewRow();
                    // The order's row and dictionary entry are removed from the pending side. Only
                    // the first matching row is removed, and then the loop stops.
                    for (int j = 0; j < pendingDatatable.Rows.Count; j++)
                    {
                        if (string.Compare(pendingDatatable.Rows[j]["POmsOrderID"].ToString(), orderupdate.OmsOrderId, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            pendingDatatable.Rows.RemoveAt(j);
                            if (PendingOrders.ContainsKey(orderupdate.OmsOrderId))
                            {
                                PendingOrders.Remove(orderupdate.OmsOrderId);
                            }
                            // The filtered copy holds its own rows, so the same order is also
                            // taken out of pendingDt while a filter is in force. This comparison
                            // is exact and case-sensitive.
                            if (pendingFlag)
                            {
                                var foundRow =
                                pendingDt.AsEnumerable().FirstOrDefault(
                                    Row => orderupdate.OmsOrderId == Row.Field<string>("POmsOrderID"));
                                if (foundRow != null)
                                    pendingDt.Rows.Remove(foundRow);
                            }
                            break;
                        }
                    }
                    // A repeated final update for the same OmsOrderId replaces the stored Order,
                    // so _completeOrders keeps one entry per order and the header count does not
                    // grow.
                    if (!_completeOrders.ContainsKey(orderDetails.OmsOrderId))
                    {
                        _completeOrders.Add(orderDetails.OmsOrderId, orderupdate);
                    }
                    else
                    {
                        _completeOrders[orderDetails.OmsOrderId] = orderupdate;
                    }
                    PiBridgeOrderNotification?.Invoke(orderupdate);

                    // The row enters completedDatatable before the contract lookup. If no contract
                    // is found below, it stays there with its fields unset.
                    completedDatatable.Rows.InsertAt(r, i);

                    NewContract inst = null;
                    var exchange = (Exchange)Enum.Parse(typeof(Exchange), orderDetails.Exchange);
                    if (_main.NewContractDictionary.ContainsKey(exchange) &&
                        _main.NewContractDictionary[exchange].ContainsKey(orderDetails.InstrumentToken))
                    {
                        inst = _main.NewContractDictionary[exchange][orderDetails.InstrumentToken];
                    }

                    if (inst == null)
                    {
                        return;
                    }
                    string format;
                    if (inst.Precision == 4)
                    {
                        format = "{0:0.0000}";
                    }
                    else
                    {
                        format = "{0:0.00}";
                    }
                    r["Exchange"] = orderupdate.Exchange;
                    r["TradingSymbol"] = orderupdate.TrdSymbol;
                    r["BuySell"] = orderupdate.OrdSide;
                    r["ProductType"] = orderupdate.ProdTypeStr;
                    r["OrderType"] = orderupdate.OrdTypeStr;
                    r["Price"] = string.Format(format, orderupdate.LimitPrice);
                    r["TriggerPrice"] = string.Format(format, orderupdate.TriggerPrice);
                    r["TotalQuantity"] = orderupdate.InitQuantity;
                    r["TradedQuantity"] = orderupdate.TradedQuantity;
                    r["OmsOrderID"] = orderupdate.OmsOrderId;
                    r["ExchangeOrderID"] = orderupdate.ExgOrderId;
                    r["UpdateTime"] = orderupdate.ExecTime;
                    r["RejectionReason"] = orderupdate.OrdRejReason;
                    r["Validity"] = orderupdate.Validity;
                    r["Status"] = orderupdate.OrdStatusStr;
                    r["UserID"] = orderupdate.UserId;
                    r["ClientId"] = orderupdate.AccountId;
                    r["AveragePrice"] = orderupdate.AvgTradePrice;
                    r["DisclosedQuantity"] = orderupdate.DiscQuantity;

                    // The same filtered copy step as on the pending side, through addCompletedRow.
                    if (completedFlag && r.ItemArray != null)
                    {
                        addCompletedRow(r.ItemArray);
                    }
                    i = i + 1;
                }
                // The header counts come from the dictionaries, not the grids, so they count every
                // order even while a filter limits the rows shown.
                gboxPendingOrders.HeaderItem.Text = "Pending Orders [" + PendingOrders.Count + "]";
                gboxCompleteOrders.HeaderItem.Text = "Completed Orders [" + _completeOrders.Count + "]";
                UpdateFooterValues();

                // An offset is written back only when it is zero or more.
                if (pen >= 0)
                {
                    dgvPending.HorizontalScrollingOffset = pen;
                }
                if (com >= 0)
                {
                    dgvCompleted.HorizontalScrollingOffset = com;
                }
            }
        }
        /// <summary>
        /// To add rows to the grid (Pending Orders) accounding to Filter condition, to avoid duplicate rows it has been checked with Row
        /// </summary>
        /// <param name="rowArray"></param>
        private void addPendingRow(object[] rowArray)
        {
            // With no filter column chosen, nothing is added to pendingDt.
            if (cboFilter.SelectedItem != null)
            {
                // Any row in pendingDt whose POmsOrderId equals position 17 of rowArray is removed
                // first. An update therefore replaces the old row, and a row that no longer passes
                // the filter drops out.
                DataRow r = pendingDt.NewRow();
                r.ItemArray = rowArray;
                var foundRow =
                pendingDt.AsEnumerable().FirstOrDefault(
                    Row => rowArray[17].ToString() == Row.Field<string>("POmsOrderId"));
                if (foundRow != null)
                    pendingDt.Rows.Remove(foundRow);
                // Each filter kind tests one position of rowArray with a case-sensitive prefix
                // match against txtFilter. Empty filter text adds nothing, and a row that passes
                // goes to the top.
                if (cboFilter.SelectedItem.ToString() == "Segment")
                {
                    if (!string.IsNullOrEmpty(txtFilter.Text))
                    {
                        if (rowArray[2].ToString().StartsWith(txtFilter.Text))
                        {
                            pendingDt.Rows.InsertAt(r, 0);
                        }
                    }
                }
                if (cboFilter.SelectedItem.ToString() == "Trading Symbol")
                {
                    if (!string.IsNullOrEmpty(txtFilter.Text))
                    {
                        if (rowArray[4].ToString().StartsWith(txtFilter.Text))
                        {
                            pendingDt.Rows.InsertAt(r, 0);
                        }
                    }
                }
                if (cboFilter.SelectedItem.ToString() == "Buy/Sell")
                {
                    if (!string.IsNullOrEmpty(txtFilter.Text))
                    {
                        if (rowArray[6].ToString().StartsWith(txtFilter.Text))
                        {
                            pendingDt.Rows.InsertAt(r, 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// To add rows to the grid (completed Orders) accounding to Filter condition
        /// </summary>
        /// <param name="rowArray"></param>
        private void addCompletedRow(object[] rowArray)
        {
            // Unlike addPendingRow, no existing row with the same id is looked up or removed
            // before the insert.
            if (cboFilter.SelectedItem != null)
            {
                DataRow r = completedDt.NewRow();
                r.ItemArray = rowArray;
                // The same filter kinds, rowArray positions and prefix rules apply as in
                // addPendingRow.
                if (cboFilter.SelectedItem.ToString() == "Segment")
                {
                    if (!string.IsNullOrEmpty(txtFilter.Text))
                    {
                        if (rowArray[2].ToString().StartsWith(txtFilter.Text))
                        {
                            completedDt.Rows.InsertAt(r, 0);
                        }
                    }
                }
                if (cboFilter.SelectedItem.ToString() == "Trading Symbol")
                {
                    if (!string.IsNullOrEmpty(txtFilter.Text))
                    {
                        if (rowArray[4].ToString().StartsWith(txtFilter.Text))
                        {
                            completedDt.Rows.InsertAt(r, 0);
                        }
                    }
                }
                if (cboFilter.SelectedItem.ToString() == "Buy/Sell")
                {
                    if (!string.IsNullOrEmpty(txtFilter.Text))
                    {
                        if (rowArray[6].ToString().StartsWith(txtFilter.Text))
                        {
                            completedDt.Rows.InsertAt(r, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Modify a Pending order from order book pending list.
        /// On clicking modify, the order form is opened for each selected order.
        /// </summary>
        private void btnModify_Click(object sender, EventArgs e)
        {
            if (dgvPending.Rows.Count <= 0)
            {
                MessageBox.Show("No pending order to modify", "OrderBook");
                return;
            }
            // Each selected row is handled on its own. Any exception for one row, such as an id
            // missing from PendingOrders, is swallowed, and the next row is tried.
            foreach (DataGridViewRow row in dgvPending.SelectedRows)
            {
                try
                {
                    // While FilterFlagPending is set, grid row 0 is never acted on.
                    if (FilterFlagPending) if (row.Index == 0) continue;

                    // For order types containing SL, the confirmation shows the trigger price, and
                    // for other types the limit price.
                    var price = row.Cells["POrderType"].Value.ToString().Contains("SL") ? row.Cells["PTriggerPrice"].Value : row.Cells["PPrice"].Value;

                    var omsId = row.Cells["POmsOrderID"].Value.ToString();
                    // The form gets the stored Order from PendingOrders, not the grid cells, so it
                    // carries the values from the latest update.
                    var order = PendingOrders[omsId];

                    // When ConfirmOrder is off, the form opens with no prompt.
                    var confirm = _main.AppSettings.OrderSettings.ConfirmOrder;
                    if (confirm)
                    {
                        DialogResult confirmationmodify = MessageBox.Show(
                            "Do you want to Modify Order id: " + row.Cells["POmsOrderID"].Value +
                            "\n" + row.Cells["PBuySell"].Value + " " + row.Cells["PTradingSymbol"].Value + " Qty " +
                            row.Cells["PTotalQuantity"].Value + " OrderType " + row.Cells["POrderType"].Value +
                            (" at ") + price + " ?",
                            "OrderBook", MessageBoxButtons.YesNo);
                        if (confirmationmodify != DialogResult.Yes) continue;

                    }

                    var frmOrder = M4.Forms.frmOrder.GetInstance(_ctlData, _main);
                    // FrmModify is called once for each confirmed row.
                    frmOrder.FrmModify(order);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Cancel a Pending Order
        /// </summary>
        private async void btnCancel_Click(object sender, EventArgs e)
        {
            if (dgvPending.Rows.Count == 0)
            {
                MessageBox.Show("No pending order to cancel", "OrderBook");
                return;
            }

            // Cancels are awaited one after another, so the next row's prompt appears only after
            // the previous cancel request completes. The result is not inspected; the grids change
            // when the broker's status updates arrive.
            foreach (DataGridViewRow row in dgvPending.SelectedRows)
            {
                string omsId = "";
                string status = "";

                // The cells are read inside the try, so a row whose values can't be read is
                // skipped instead of ending the loop.
                try
                {
                    var confirm = _main.AppSettings.OrderSettings.ConfirmOrder;
                    if (confirm)
                    {


                        var confirmationcancel = MessageBox.Show(
                            "Do you want to Cancel Order id: " + row.Cells["POmsOrderID"].Value +
                            "\n" + row.Cells["PBuySell"].Value + " " + row.Cells["PTradingSymbol"].Value + " Qty " +
                            row.Cells["PTotalQuantity"].Value + " OrderType " + row.Cells["POrderType"].Value +
                            " at " + row.Cells["PPrice"].Value + "?",
                            "OrderBook",
                            MessageBoxButtons.YesNo);
                        if (confirmationcancel != DialogResult.Yes)
                        {
                            continue;
                        }
                    }
                    omsId = row.Cells["POmsOrderID"].Value.ToString();
                    row.Cells["POrderType"].Value.ToString();
                    status = row.Cells["PStatus"].Value.ToString();
                }
                catch (Exception)
                {
                    continue;
                }
                // A row whose OmsOrderId is not in PendingOrders (a row left blank) is skipped.
                Order order;
                if (!PendingOrders.TryGetValue(omsId, out order)) continue;
                // Cover and bracket orders are refused with a message and left for the Exit
                // button.
                if (order.ProdTypeStr == "CO" || order.ProdTypeStr == "BO")
                {
                    if (order.ProdTypeStr == "BO")
                    {
                        MessageBox.Show("Cannot cancel Bracket order ,use exit button", Global.AppName);
                    }
                    else
                    {
                        MessageBox.Show("CO can't be cancelled. Use Exit button.", Global.AppName);
                    }
                }
                else
                {
                    // The status is upper-cased and sent with the OMS id and the execution type.
                    var result = await _main.api1.CancelOrderAsync(order.OmsOrderId, order.OrdStatusStr.ToUpper(),
                        order.ExecType);
                }
            }
        }

        /// <summary>
        /// Cancel every pending order, one broker cancel each as Cancel does; cover and bracket
        /// orders are left for Exit. The grids change when the broker sends the status updates.
        /// </summary>
        private async void CancelAllButton_Click(object sender, EventArgs e)
        {
            if (PendingOrders.Count == 0)
            {
                MessageBox.Show("No pending order to cancel", "OrderBook");
                return;
            }
            if (_main.AppSettings.OrderSettings.ConfirmOrder &&
                MessageBox.Show("Do you want to Cancel all " + PendingOrders.Count + " pending orders?", "OrderBook", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            // ToList takes a copy because status updates run on the UI thread during each await
            // and remove entries from PendingOrders. Enumerating the dictionary itself would then
            // throw InvalidOperationException.
            foreach (var order in PendingOrders.Values.ToList())
            {
                if (order.ProdTypeStr == "CO" || order.ProdTypeStr == "BO") continue;
                // One request is sent at a time. A failing request ends the loop, so later orders
                // are not tried.
                await _main.api1.CancelOrderAsync(order.OmsOrderId, order.OrdStatusStr.ToUpper(), order.ExecType);
            }
        }

        /// <summary>
        /// Refresh and fetch orderbook; the refresh button stays disabled until the timer ticks
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            buttonrefresh();
        }
        private void buttonrefresh()
        {
            // The button stays disabled for one timer interval, which limits how often FetchOrders
            // can be started.
            timer1.Start();
            btnRefresh.Enabled = false;
            FetchOrders();
        }
        /// <summary>
        /// Timer tick event to stop the timer and enable the refresh button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the timer fire once per refresh.
            timer1.Stop();
            btnRefresh.Enabled = true;
        }


        /// <summary>
        /// Updates footer panel with the calculated values
        /// </summary>
        private void UpdateFooterValues()
        {

            // The totals are rebuilt from zero on each call, from the rows now in dgvPending.
            // While a filter is in force, only the orders shown are counted.
            _buyQty = 0;
            _buyVal = 0;
            _sellQty = 0;
            _sellVal = 0;
            var i = 0;
            foreach (DataGridViewRow row in dgvPending.Rows)
            {
                // While FilterFlagPending is set, the first grid row is skipped. i only records
                // whether that row has been passed.
                if (FilterFlagPending)
                {
                    if (i == 0)
                    {
                        i = i + 1;
                        continue;
                    }
                }
                // Rows with no OmsOrderId value are skipped. Every other id is read through the
                // PendingOrders indexer, which throws KeyNotFoundException for an id it does not
                // hold.
                if (!Convert.IsDBNull(row.Cells["POmsOrderID"].Value))
                {
                    var omsId = row.Cells["POmsOrderID"].Value.ToString();
                    var gridorder = PendingOrders[omsId];
                    if (gridorder != null)
                    {
                        var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(gridorder.Exchange, gridorder.TrdSymbol);
                        // Orders whose contract can't be found by exchange and trading symbol add
                        // nothing to the totals.
                        if (contract != null)
                        {
                            switch (gridorder.OrdSide.ToString())
                            {
                                case "BUY":
                                    // Quantity is the remaining quantity, and value is the
                                    // remaining quantity times the limit price. A buy with 10 left
                                    // at 100 adds 10 and 1000.
                                    _buyQty = _buyQty + gridorder.RemQuantity;

                                    _buyVal = _buyVal + (gridorder.RemQuantity * gridorder.LimitPrice);
                                    break;
                                case "SELL":
                                    _sellQty = _sellQty + gridorder.RemQuantity;
                                    _sellVal = _sellVal + (gridorder.RemQuantity * gridorder.LimitPrice);
                                    break;
                            }
                        }
                    }
                }
            }

            txtBuyQty.Text = "BQ : " + _buyQty;
            txtBuyVal.Text = "BV : " + string.Format("{0:0.00}", _buyVal);
            txtSellVal.Text = "SV : " + string.Format("{0:0.00}", _sellVal);
            txtSellQty.Text = "SQ : " + _sellQty;
            // Net quantity is buy minus sell, but net value is sell minus buy. Buying 10 at 100
            // and selling 4 at 110 gives NQ 6 and NV 440 − 1000 = −560.00.
            txtNetQty.Text = "NQ : " + (_buyQty - _sellQty);
            txtNetVal.Text = "NV : " + string.Format("{0:0.00}", (_sellVal - _buyVal));
        }

        /// <summary>
        /// Exits the trade based on the Orders selected from the Pending Order Grid
        /// </summary>
        private void ExitButton_Click(object sender, EventArgs e)
        {

            // The button is disabled while the selection is handled, and enabled again at the end
            // or before the early return.
            ExitButton.Enabled = false;
            foreach (DataGridViewRow row in dgvPending.SelectedRows)
            {
                if (FilterFlagPending) if (row.Index == 0) continue;
                var omsId = "";
                var type = "";
                var userid = "";

                // The id is read outside the try, so an exception here is not caught by the loop.
                omsId = row.Cells["POmsOrderId"].Value.ToString();

                // BOLegOrderFind gets the id before confirmation is asked, so it runs even when
                // the user then answers No.
                BOLegOrderFind(omsId);
                try
                {
                    var confirm = _main.AppSettings.OrderSettings.ConfirmOrder;
                    if (confirm)
                    {
                        var confirmationexit = MessageBox.Show(
                            "Do you want to Exit Order id: " + row.Cells["POmsOrderId"].Value + " " + row.Cells["PBuySell"].Value +
                            " "
                            + row.Cells["PTradingSymbol"].Value + " Qty " + row.Cells["PTotalQuantity"].Value +
                            " OrderType " + row.Cells["POrderType"].Value
                            + " at " + row.Cells["PPrice"].Value + "?",
                            "OrderBook", MessageBoxButtons.YesNo);
                        if (confirmationexit != DialogResult.Yes)
                            continue;

                    }

                    type = row.Cells["POrderType"].Value.ToString();

                    // The user name comes from application settings, not from the order's UserId.
                    userid = Properties.Settings.Default.Username;
                }
                catch (Exception)
                {
                    continue;
                }

                // The first selected row that is a known order other than CO or BO ends the whole
                // loop with a message, and later rows are not looked at. Rows whose id is not in
                // PendingOrders pass silently.
                if (PendingOrders.ContainsKey(omsId) && PendingOrders[omsId].ProdTypeStr != "CO" && PendingOrders[omsId].ProdTypeStr != "BO")
                {
                    MessageBox.Show("Exit Order is only applicable for Bracket and Cover orders");
                    ExitButton.Enabled = true;
                    return;
                }
            }
            ExitButton.Enabled = true;
        }


        #endregion

    }
}
