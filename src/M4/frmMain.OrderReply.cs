/*
 * Handles an order reply that arrives as JSON text: it moves to the UI thread, reads status,
 * oms_order_id and data.message from the payload, and shows them as one line through ShowStatus.
 */
#region Imports
using Nevron.UI.WinForm.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace M4
{
    public partial class frmMain : NForm
    {
        private void Api1_OrderReply(string message)
        {
            if (InvokeRequired)
            {
                // Re-posts the same call onto the form's UI thread without waiting, so the status
                // display is only updated from the thread that owns it.
                BeginInvoke((MethodInvoker)(() => Api1_OrderReply(message)));
                return;
            }
            Color color = Color.Black;
            string orderMessage = Convert.ToString(Global.JsonDeserialize<dynamic>(message)["data"]["message"]);
            string status = Convert.ToString(Global.JsonDeserialize<dynamic>(message)["status"]);
            string omsOrderId = Convert.ToString(Global.JsonDeserialize<dynamic>(message)["data"]["oms_order_id"]);
            // For example, status "success", ID "123" and message "ok" give "Order status :success
            // Oms order ID:123 ok".
            string statusText = "Order status :" + status + " Oms order ID:" + omsOrderId + " " + orderMessage;
            // Replies whose status equals "success", ignoring case, reach the status display;
            // any other status is shown in red.
            if (string.Compare(status, "success", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ShowStatus(statusText, color);
            }
            else
            {
                color = Color.Red;
                ShowStatus(statusText, color);
            }
        }
    }
}
