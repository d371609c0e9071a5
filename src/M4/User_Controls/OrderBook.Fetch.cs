/*
 * Loads the logged-in user's pending and completed orders as two JSON replies, one awaited after
 * the other, and rebuilds the two order dictionaries and the two grid tables from them. An
 * "errors" key in either reply shows a message and stops the refresh with nothing changed. A
 * status of "error" in either reply shows a message, or ends the process when the message says
 * "unauthorised". Each order is kept only if its exchange and instrument token are found in the
 * main form's contract dictionary, and that contract's precision sets two or four decimals for
 * prices. Once both lists are loaded, the box headers show the dictionary counts, then the filter
 * and the footer are refreshed, in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;
using Obbetro;
using static M4.UserProfile;
using Newtonsoft.Json;
namespace M4.User_Controls
{
    public partial class OrderBook : UserControl
    {
        /// <summary>
        /// Gets all Order details
        /// </summary>
        private async void FetchOrders()
        {
            pendingFlag = false;
            completedFlag = false;
            // The completed request is sent only after the pending reply has arrived and been
            // parsed.
            string pending_res = await _main.api1.PendingOrderBookAsync( UserProfile.LoginId);
            var pendingresponse = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(pending_res);
            string completed_res = await _main.api1.CompletedOrderBookAsync( UserProfile.LoginId);
            var completedresponse = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(completed_res);

            dynamic pendingRes = null;
            dynamic completeRes = null;
            // This check comes before any clearing, so on an "errors" reply both grids and
            // dictionaries keep their previous contents.
            if (pendingresponse.ContainsKey("errors") || completedresponse.ContainsKey("errors"))
            {
               
                string message = "Error occurred: ";
                
                    // The errors of the reply that has them, the pending one's when both do.
                    dynamic err = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>((pendingresponse.ContainsKey("errors") ? pendingresponse : completedresponse)["errors"].ToString());
                    // Only a "detail" entry is added to the text; without one the box shows just
                    // the prefix.
                    if (err.ContainsKey("detail"))
                    {
                        message += err["detail"];
                    }
                MessageBox.Show(message,Global.AppName,MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }
            else
            {
                
                // A "No Orders" reply empties the stored orders and the grid, since none are
                // pending.
                if (pendingresponse["status"] == "success" && pendingresponse["message"].Trim() == "No Orders")
                {
                    PendingOrders.Clear();
                    pendingDatatable.Rows.Clear();
                }
                // The orders are serialized back to JSON and parsed again by
                // Global.JsonDeserialize, and the old list is cleared only after that succeeds, so
                // a success reply replaces the whole list rather than merging into it.
                if (pendingresponse["status"] == "success" && pendingresponse["message"].Trim() != "No Orders")
                {
                    string pendingJson = JsonConvert.SerializeObject(pendingresponse["data"]["orders"]);
                    pendingRes = Global.JsonDeserialize<object>(pendingJson);
                    PendingOrders.Clear();
                    pendingDatatable.Rows.Clear();
                }

                if (completedresponse["status"] == "success" && completedresponse["message"].Trim() == "No Orders")
                {
                    _completeOrders.Clear();
                    completedDatatable.Rows.Clear();
                }
                if (completedresponse["status"] == "success" && completedresponse["message"].Trim() != "No Orders")
                {
                    string completedJson = JsonConvert.SerializeObject(completedresponse["data"]["orders"]);
                    completeRes = Global.JsonDeserialize<object>(completedJson);
                    _completeOrders.Clear();
                    completedDatatable.Rows.Clear();


                }
                // This runs after the success branches, so when one reply succeeds and the other
                // fails, the successful side has already been cleared before the return, and the
                // headers are not updated.
                if (completedresponse["status"] == "error"
                    || pendingresponse["status"] == "error")
                {
                    var pendingMessage = Convert.ToString(JsonConvert.SerializeObject(pendingresponse["message"]));
                    var completedMessage = Convert.ToString(JsonConvert.SerializeObject(completedresponse["message"]));
                    // The match ignores case and checks both replies; after the box is closed the
                    // process exits with code 0.
                    if (pendingMessage.ToLower().Contains("unauthorised") || completedMessage.ToLower().Contains("unauthorised"))
                    {
                        MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin",Global.AppName);
                        System.Environment.Exit(0);


                    }
                    else
                    {
                        // The reason text is the completed reply's message, serialized as JSON, so
                        // a string message appears in quotes.
                        MessageBox.Show(string.Format(" Order book not fetched. Error reason : +  {0}.",
                            JsonConvert.SerializeObject(completedresponse["message"])));
                    }
                    
                    
                    return;
                }

               
            }
            // Entry times are seconds counted from this DateTime; for example 3600 becomes 06:30
            // on 1 January 1970.
            DateTime referenceDate = new DateTime(1970, 1, 1, 05, 30, 0);
            int totRecords = 0;
            if (pendingRes != null)
            {
               
                // Each order has its own try block, so a missing or malformed field drops only
                // that order.
                foreach (var o in pendingRes)
                {
                    try
                    {
                        NewContract nc = null;
                        // The exchange text must match an Exchange enum name exactly, case
                        // included; otherwise Enum.Parse throws and the catch drops the order.
                        Exchange ex = (Obbetro.Exchange)Enum.Parse(typeof(Obbetro.Exchange), o["exchange"].ToString());
                        var instr = Convert.ToInt32(o["instrument_token"].ToString());

                       
                        if (_main.NewContractDictionary.ContainsKey(ex) && _main.NewContractDictionary[ex].ContainsKey(instr))
                        {
                            nc = _main.NewContractDictionary[ex][instr];
                            
                        }
                        // Orders without a known contract are skipped before any row is built and
                        // are not counted.
                        if (nc == null) continue;

                        string decval = "{0:0.00}"; ;
                        // Only precision 4 gives four decimals; any other precision gives two, so
                        // 101.5 becomes "101.50" or "101.5000".
                        if (nc.Precision == 4) decval = "{0:0.0000}";

                        DataRow orderRow = pendingDatatable.NewRow();
                        var order = new Order();
                        orderRow["PExchange"] = order.Exchange = o["exchange"].ToString();
                        orderRow["PTradingSymbol"] = order.TrdSymbol = o["trading_symbol"].ToString();
                        orderRow["PBuySell"] = o["order_side"].ToString();
                        order.OrdSide = (Order.Side)Enum.Parse(typeof(Order.Side), o["order_side"].ToString());
                        orderRow["PProductType"] = order.ProdTypeStr = o["product"];
                        orderRow["POrderType"] = order.OrdTypeStr = o["order_type"];
                        // The price is formatted and then parsed back, so LimitPrice holds the
                        // rounded value; 99.12345 at two decimals becomes 99.12.
                        var price = String.Format(decval, o["price"]);
                        orderRow["PPrice"] = price;
                        order.LimitPrice = Double.Parse(price);
                        // ToString runs first, so the format receives a string, which it leaves as
                        // is; the trigger text is therefore parsed without rounding.
                        var triggerPrice = String.Format(decval, o["trigger_price"].ToString());
                        orderRow["PTriggerPrice"] = triggerPrice;
                        order.TriggerPrice = Double.Parse(triggerPrice);
                        orderRow["PTotalQuantity"] = order.InitQuantity = o["quantity"];
                        orderRow["PDisclosedQuantity"] = o["disclosed_quantity"];
                        order.DiscQuantity = o["disclosed_quantity"];
                        orderRow["PPendingQuantity"] = o["remaining_quantity"];
                        order.RemQuantity = o["remaining_quantity"];
                        orderRow["POmsOrderID"] = order.OmsOrderId = o["oms_order_id"];
                        orderRow["PExchangeOrderID"] = order.ExgOrderId = o["exchange_order_id"];
                        // The entry time is cast to long before being added as seconds, and the
                        // same value is written twice, once to the row and once to the order.
                        orderRow["PUpdateTime"] = referenceDate.AddSeconds((long)o["order_entry_time"]);
                        order.ExecTime = referenceDate.AddSeconds((long)o["order_entry_time"]);
                        orderRow["PRejectionReason"] = order.OrdRejReason = o["rejection_reason"];
                        orderRow["PValidity"] = order.Validity = o["validity"];
                        orderRow["PStatus"] = o["order_status"];
                        order.OrdStatusStr = o["order_status"];
                        orderRow["PUserID"] = order.UserId = o["login_id"];
                        orderRow["PClientId"] = order.AccountId = o["client_id"];
                        orderRow["PAveragePrice"] = o["average_price"];
                        order.AvgTradePrice = o["average_price"];
                        order.LegOrder = o["leg_order_indicator"];
                        order.ExecType = o["execution_type"];
                        order.OrderId = o["order_tag"];
                        totRecords++;
                        // Add throws on a repeated oms_order_id; the catch then drops the order
                        // after totRecords was already increased and before its row is inserted.
                        PendingOrders.Add(order.OmsOrderId, order);

                        // Inserting at index 0 puts each row on top, so the grid lists orders in
                        // the reverse of the reply's order.
                        pendingDatatable.Rows.InsertAt(orderRow, 0);
                    }

                    catch (Exception) { }
                }
            }

            if (completeRes != null)
            {
                // The counter restarts for the completed list; the headers below use the
                // dictionary counts, not this value.
                totRecords = 0;
                foreach (var o in completeRes)
                {
                    try
                    {
                        NewContract nc = null;
                        Exchange ex = (Obbetro.Exchange)Enum.Parse(typeof(Obbetro.Exchange), o["exchange"].ToString());
                        var instr = Convert.ToInt32(o["instrument_token"].ToString());
                        if (_main.NewContractDictionary.ContainsKey(ex) && _main.NewContractDictionary[ex].ContainsKey(instr))
                        {
                            nc = _main.NewContractDictionary[ex][instr];
                        }
                        if (nc == null) continue;
                        // Same precision rule as the pending list: four decimals only for
                        // precision 4.
                        string decval = "{0:0.00}"; ;
                        if (nc.Precision == 4) decval = "{0:0.0000}";
                        DataRow orderRow = completedDatatable.NewRow();
                        var order = new Order();
                        orderRow["Exchange"] = order.Exchange = o["exchange"];
                        orderRow["TradingSymbol"] = order.TrdSymbol = o["trading_symbol"];
                        orderRow["BuySell"] = order.OrdSide = o["order_side"];
                        orderRow["ProductType"] = order.ProdTypeStr = o["product"];
                        orderRow["OrderType"] = order.OrdTypeStr = o["order_type"];
                        var price = String.Format(decval, o["price"]);
                        orderRow["Price"] = price;
                        order.LimitPrice = Double.Parse(price);
                        var triggerPrice = String.Format(decval, o["trigger_price"].ToString());
                        orderRow["TriggerPrice"] = triggerPrice;
                        order.TriggerPrice = Double.Parse(triggerPrice);
                        orderRow["TotalQuantity"] = o["quantity"];
                        orderRow["PendingQuantity"] = o["remaining_quantity"];
                        orderRow["TradedQuantity"] = order.TradedQuantity = o["filled_quantity"];
                        orderRow["OmsOrderID"] = order.OmsOrderId = o["oms_order_id"];
                        order.ExgOrderId = o["exchange_order_id"];
                        orderRow["ExchangeOrderID"] = order.ExgOrderId;
                        orderRow["UpdateTime"] = order.ExecTime = referenceDate.AddSeconds((long)o["order_entry_time"]);
                       
                        orderRow["RejectionReason"] = order.OrdRejReason = o["rejection_reason"];
                        orderRow["Validity"] = order.Validity = o["validity"];
                        orderRow["Status"] = order.OrdStatusStr = o["order_status"];
                        // Only completed orders get OrdStatus, derived from the status text by
                        // Order.StatusOf.
                        order.OrdStatus = Order.StatusOf(order.OrdStatusStr);
                        order.OrderId = o["order_tag"];
                        orderRow["UserID"] = order.UserId = o["login_id"];
                        orderRow["ClientId"] = order.AccountId = o["client_id"];
                        orderRow["AveragePrice"] = order.AvgTradePrice = o["average_price"];
                        orderRow["DisclosedQuantity"] = o["disclosed_quantity"];
                        
                        // Here the row goes in before the dictionary Add, so an order with a
                        // repeated oms_order_id keeps its row in the grid while the dictionary
                        // keeps the first order with that id.
                        completedDatatable.Rows.InsertAt(orderRow, 0);

                        totRecords++;
                        _completeOrders.Add(order.OmsOrderId, order);
                    }
                    catch (Exception) { }
                }
                // This reset runs only when completed orders were returned; it makes the completed
                // grid read-only and drops the remembered control.
                if (FilterFlagComplete)
                {
                    FilterFlagComplete = false;
                    dgvCompleted.ReadOnly = true;
                  
                        CompletePreviousControl = null;
                    
                }
            }

            // Counts come from the dictionaries, so skipped or duplicate orders are not included.
            gboxPendingOrders.HeaderItem.Text = "Pending Orders [" + PendingOrders.Count + "]";
            gboxCompleteOrders.HeaderItem.Text = "Completed Orders [" + _completeOrders.Count + "]";
            // Filtering and footer totals run after both tables are filled, so they see the new
            // rows.
            orderbookFilter();
            UpdateFooterValues();


        }
    }
}
