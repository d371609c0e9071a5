/*
 * Parses a JSON pay-in response held in a string, takes the token from its payin_url, and opens a
 * back-office ledger page built from that token and the user's login id. PayIn runs its body only
 * on the form's UI thread, re-posting itself there when called from another thread. Error
 * responses show a message box, and an unauthorised status ends the process.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.ServiceModel;
using System.IO.Compression;
using System.Windows.Forms;
using Obbetro;
using Nevron.UI.WinForm.Docking;
using Nevron.UI.WinForm.Controls;
using Nevron.UI;
using System.Management;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace M4
{
    public partial class frmMain : NForm
    {
    public async void PayIn()
    {
        // When called off the UI thread, the call is queued on the form's thread and this
        // invocation returns, so message boxes and OpenURL run on that thread.
        if (InvokeRequired)
        {
            BeginInvoke(new MethodInvoker(PayIn));
            return;
        }
        try
        {
            var payInResult =
                $"{{\"status\":\"success\",\"message\":\"Success.\",\"data\":{{\"referenceNo\":\"INV-1000001-1500000000.0\",\"grossAmount\":\"500\",\"customerCode\":\"1000001\",\"ClientId\":\"1000001\",\"ClientPan\":\"ABCDE1234F\",\"ClientEmailId\":\"client@mail.example\",\"ClientMobileNo\":\"5550100000\",\"payin_url\":\"http:////payments.example//fundsManagement//payinToMaster.jsp?token=TOKEN_PLACEHOLDER\"}}}}";
            var payInResponse = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(payInResult);
            // An "errors" key is checked before "status"; its "detail" text, when present, is
            // appended to the message.
            if (payInResponse.ContainsKey("errors"))
            {
                string err = "Error occurred: ";
                var errors = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(payInResponse["errors"].ToString());
                if (errors.ContainsKey("detail"))
                {
                    err += errors["detail"];
                }
                MessageBox.Show(err, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (payInResponse["status"] == "success")
            {
                Global.PayInUrl = Global.JsonDeserialize<dynamic>(JsonConvert.SerializeObject(payInResponse["data"]["payin_url"]));
                // Group 1 captures everything after the first "token=" to the end, e.g.
                // "...?token=abc" gives "abc"; with no match the token is empty.
                Match match = Regex.Match(Global.PayInUrl, "token=(.*)");

                var source =
                    $"https://backoffice.example/Portal/Trade/getLedgerInfo.jsp?sAccountId={UserProfile.LoginId}&sLoginId={UserProfile.LoginId}&token={match.Groups[1].Value}";
                if (!string.IsNullOrEmpty(source))
                {
                    OpenURL(source.Trim(), "Back Office");
                }
            }
            else
            {
                if (payInResponse["status"] == "error")
                {
                    // The message is serialized and lowercased, so "Unauthorised" also matches;
                    // the process then exits with code 0 before the generic error box.
                    if (Convert.ToString(JsonConvert.SerializeObject(payInResponse["message"])).ToLower().Contains("unauthorised"))
                    {
                        MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin", Global.AppName);
                        Environment.Exit(0);
                    }
                    MessageBox.Show($"Error reason : +  {JsonConvert.SerializeObject(payInResponse["message"])}.");
                    return;
                }
            }
        }
        catch
        {
        }
    }
    }
}
