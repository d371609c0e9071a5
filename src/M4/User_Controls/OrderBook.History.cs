/*
 * Fetches the history of one order from the broker API as JSON and maps each history entry into an
 * OrderDetails row. The response is parsed into a dictionary; an "errors" key or an "error" status
 * ends the method after a message box, while a "success" status passes its "data" array to the
 * mapping loop.
 */
using M4.DataFeed;
using Newtonsoft.Json;
using Obbetro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace M4.User_Controls
{
    public partial class OrderBook : UserControl
    {
        /// <summary>
        /// Being async void, callers cannot await this method or observe exceptions thrown after
        /// the API call.
        /// </summary>
        private async void PopulateOrderHistory(string orderNumber, Contract contractDetail, string rejectedReason)
        {
            var orderHistoryData = await _main.api1.OrderHistoryAsync(orderNumber, UserProfile.LoginId);
            var objects = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(orderHistoryData);
            dynamic temp = null;
            // A null parse result ends the method without any message to the user.
            if (objects == null) return;
            if (objects.ContainsKey("errors"))
            {
                var message = "Error occurred: ";
                // The errors value is re-parsed from its string form; if it has no "detail" key
                // the user sees only the "Error occurred: " prefix.
                var errors = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(objects["errors"].ToString());
                if (errors.ContainsKey("detail"))
                    message += errors["detail"];
                MessageBox.Show(message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (objects["status"] == "success")
            {
                // The data value is serialized back to a JSON string so Global.JsonDeserialize can
                // parse it into the object the loop below indexes by field name.
                temp = Global.JsonDeserialize<object>(JsonConvert.SerializeObject(objects["data"]));
            }
            else if (objects["status"] == "error")
            {
                // The serialized message is lowercased, so "unauthorised" matches in any letter
                // case; a match shuts the whole application down after the prompt.
                if (Convert.ToString(JsonConvert.SerializeObject(objects["message"])).ToLower().Contains("unauthorised"))
                {
                    MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin", Global.AppName);
                    Environment.Exit(0);
                }
               
                MessageBox.Show(string.Format(" Orderhistory not fetched. Error reason : +  {0}.", JsonConvert.SerializeObject(objects["message"])));
                return;
            }
            var lstUserOrderBooks = new List<OrderDetails>();

                   
            // Each history entry is read by its JSON field names, for example quantity_to_fill
            // into TotalQty and oms_order_id into NestOrderNumber.
            foreach (var order in temp)
            {
                var rowData = new OrderDetails();
                rowData.Validity = order["validity"];
                rowData.TriggerPrice = order["trigger_price"];
                rowData.TransactionType = order["transaction_type"];
                rowData.SymbolName = order["symbol"];
                rowData.ProductCode = order["product"];
                rowData.TotalQty = order["quantity_to_fill"];
                rowData.DisclosedQty = order["disclosed_quantity"];
                rowData.AveragePrice = order["average_price"];
                rowData.Exchange = order["exchange"];
                rowData.ExchangeUpdateTime = order["exchange_time"];
                rowData.NestRequestId = order["nest_request_id"];
                rowData.ExchangeOrderId = order["exchange_order_id"];
                rowData.NestOrderNumber = order["oms_order_id"];
                rowData.Status = order["order_side"];
                rowData.Price = order["price"];
                lstUserOrderBooks.Add(rowData);
            }
        }
    }
}
