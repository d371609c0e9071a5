/*
 * Fetches the user's pending order book from the API and copies the leg order indicator of the
 * response entry whose id matches onto the locally held pending order with that id. It returns
 * early on an errors key, an error status or a No Orders message.
 */
#pragma warning disable SA1649, SA1403
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using M4.DataFeed;
// ReSharper disable once RedundantUsingDirective
using Newtonsoft.Json;

namespace M4.User_Controls
{
    /// <summary>
    /// OrderBook
    /// </summary>
    public partial class OrderBook : UserControl
    {
        /// <summary>
        /// B o leg order find
        /// </summary>
        /// <param name="OmsOrderId">order id</param>
        private async void BOLegOrderFind(string OmsOrderId)
        {
            // The response becomes a string-keyed dictionary of dynamic values, so later lookups
            // and comparisons resolve at run time.
            var response = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(await _main.api1.PendingOrderBookAsync(UserProfile.LoginId));
            dynamic pendingOrders = null;

            if (response.ContainsKey("errors"))
            {
                return;
            }

            if (response["status"] == "success" && response["message"].Trim() == "No Orders")
            {
                return;
            }

            if (response["status"] == "success" && response["message"].Trim() != "No Orders")
            {
                // The pending_orders array is serialized back to JSON and deserialized again to
                // get a dynamic collection to iterate.
                pendingOrders = Global.JsonDeserialize<dynamic>((string)JsonConvert.SerializeObject(response["data"]["pending_orders"]));
            }
            else if (response["status"] == "error")
            {
                return;
            }

            if (pendingOrders != null)
            {
                foreach (var pendingOrder in pendingOrders)
                {
                    try
                    {
                        // Any exception from this lookup or assignment is swallowed, so the
                        // remaining entries are still checked.
                        if (pendingOrder["oms_order_id"] == OmsOrderId && PendingOrders.Count > 0)
                        {
                            Order o = PendingOrders[OmsOrderId];

                            o.LegOrder = pendingOrder["leg_order_indicator"];
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
            }
        }
    }
}
