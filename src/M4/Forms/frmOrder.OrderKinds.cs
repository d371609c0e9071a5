/*
 * Sets up the shared order form for one order kind at a time (bracket, two-leg, three-leg or
 * after-market) by enabling only that kind's radio button, filling in the contract, side and
 * defaults, and then showing the form. The bracket and after-market setups copy the given contract
 * into ContractObj, and the two-leg and three-leg setups read their lot size from it, so
 * ContractObj must already be set when those run. triggerRange asks the API for a trigger price
 * range, parses the JSON reply and either fills the trigger fields or reports the error. Two small
 * handlers select a text box's contents on focus and put the client code in the window title.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using Obbetro;
using System.Globalization;
using Nevron.UI;



using M4;

using static Obbetro.ObbetroApi;
using M4.DataFeed;

namespace M4.Forms
{
    public partial class frmOrder : NForm
    {
        #region BracketOrder Functions 

        /// <summary>
        /// Because this is async void, the caller does not wait for it, and the form fields change
        /// only after the API reply arrives. The reply is parsed into a dictionary and handled in
        /// one of three ways: an "errors" key, a "success" status, or an "error" status.
        /// </summary>
        private async void triggerRange(Contract contract, string TransType)
        {
     
            var Res = await api1.TriggerRangeAsync(contract.Exchange, contract.Token, TransType);
                    TriggerRangeData triggerRangeObj = default(TriggerRangeData);
                      var jsonObj = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(Res);
                        if(jsonObj.ContainsKey("errors"))
                          {

                          String Msg1 = "Error occurred: ";

                          // The "errors" value is turned back into text and parsed again as its
                          // own dictionary, so its "detail" entry can be looked up and added to
                          // the message.
                          dynamic json = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(jsonObj["errors"].ToString());
                        if (json.ContainsKey("detail"))
                            {
                                Msg1 += json["detail"];
                            }
                  
                            MessageBox.Show(Msg1, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                          }
                        else if (jsonObj["status"] == "success")
                        {

                       // The untyped "data" node is serialized again and then deserialized as
                       // TriggerRangeData, which turns it into a typed object with trigger_range
                       // and trigger_percent.
                       var data = JsonConvert.SerializeObject(jsonObj["data"]);
                      triggerRangeObj = Global.JsonDeserialize<TriggerRangeData>(data);
                        }
                        else if(jsonObj["status"] == "error")
                        {
                   
                        // The message node is serialized, lowercased and searched for
                        // "unauthorised". If it matches, the user is told to log in again and the
                        // whole process ends with Environment.Exit(0).
                        if(Convert.ToString(JsonConvert.SerializeObject(jsonObj["message"])).ToLower().Contains("unauthorised"))
                            {
                            MessageBox.Show("User id " +  UserProfile.LoginId + " logged out,please relogin", Global.AppName);
                            Environment.Exit(0);
                            }
                        
                        MessageBox.Show(string.Format(" Error reason : +  {0}." , JsonConvert.SerializeObject(jsonObj["message"]))); return;
                        
                        }

                txtTriggerPriceRange.Text = triggerRangeObj.trigger_range;
                txtPercMax.Text = triggerRangeObj.trigger_percent;
                // trigger_range is split on '-'. For example, "100.5 - 110.5" gives "100.5 " and "
                // 110.5". BUY takes the first part with trailing spaces trimmed, and SELL takes
                // the second part only when there are at least two parts.
                var spStrike = txtTriggerPriceRange.Text.Split(Convert.ToChar("-"));
                if (TransType == "BUY")
                {
                    rboBuy.Checked = true;
                    if (spStrike.Length != 0)
                        txtCoTriggerPrice.Text = spStrike[0].TrimEnd();

                }
                else
                {
                    rboSell.Checked = true;
                    if (spStrike.Length > 1)
                        txtCoTriggerPrice.Text = spStrike[1];
                }

            txtDiscQty.Enabled = false;
        }

        /// <summary>
        /// Returns without showing the form when c is null. Otherwise it limits the form to bracket
        /// orders, applies the contract and side, restores the saved bracket settings and shows the
        /// form.
        /// </summary>
        public void FrmBracketOrder(Contract c, string buySellFlag = "BUY", int qty = 1)
        {
            if (c == null)
                return;
            // ScripinfoAsync is not awaited, so the price band and tick size may still be zero
            // while the rest of this setup runs.
            if (c.Hpr == 0 || c.Lpr == 0 || c.LTickSize == 0)
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(c.Exchange, c.Token);

            }
            // NFO option contracts always get a scrip info refresh, even when their price band and
            // tick size are already set.
            if (c.Exchange == "NFO" && c.StrSeries.Contains("OPT"))
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(c.Exchange, c.Token);
            }
            
            ContractObj = new Contract(c);
            TransType = buySellFlag;

            rboNormalOrder.Enabled = false;
            rboBracketOrder.Enabled = true;
            rbo2lOrder.Enabled = false;
            rbo3lOrder.Enabled = false;
            rboAfterMarketOrder.Enabled = false;
            rboCoverOrder.Enabled = false;
            // The bracket button is moved to the top-left slot, and the normal and cover buttons
            // are hidden, so it is the only order kind shown.
            rboBracketOrder.Location = new Point(3,3);
            rboBracketOrder.Visible = true;
            rboNormalOrder.Visible = false;
            rboCoverOrder.Visible = false;


             rboBracketOrder.Checked = true;

             main.OrderQty(c, qty); //need to set OrderQty for bracketOrder,its not setting value intially.

            // Bracket orders here offer only LIMIT and SL, and LIMIT is selected first.
            cboOrderType.Items.Clear();
            cboOrderType.Items.Add("LIMIT");
            cboOrderType.Items.Add("SL");
            cboOrderType.SelectedItem = "LIMIT";
            cboOrderType.Enabled = true;

            cboProduct.Items.Clear();
            cboProduct.Enabled = false;

            // BSE and BFO are always removed from the exchange list. MCX is also removed unless
            // the broker is "sas".
            cboExng.Items.Remove("BSE");
            cboExng.Items.Remove("BFO");
            if (Global.BrokerName != "sas")
            {
                cboExng.Items.Remove("MCX");
            }

            cboExng.SelectedItem =Global.ExchangeMap[c.Exchange];

            cboSymbol.SelectedItem = c.StrSymbolName;

            if (buySellFlag == "BUY")
            {
                rboBuy.Checked = true;
            }
            else
            {
                rboSell.Checked = true;
            }

                // These values restore the target, stop-loss and trailing settings saved in the
                // user settings.
                SquareOffTextBox.Text = Properties.Settings.Default.BOTargetValue;
                StopLossTextBox.Text = Properties.Settings.Default.BOStopLossValue;
                trailingTicksTextBox.Text = Properties.Settings.Default.BOTrailingSLValue;
                TrailingStopLossChkBox.Checked = Properties.Settings.Default.BOTrailingSLCheck;

               
                // Each saved boolean picks one radio button of a pair: LTP or ATP as the
                // reference, and absolute or ticks as the unit, for both square-off and stop-loss.
                if (Properties.Settings.Default.BOLTPSqOffRadioBtn)
                    LTPSqOffRadioBtn.Checked = true;
                else
                    ATPSqOffRadioBtn.Checked = true;

                if (Properties.Settings.Default.BOLTPSLRadioBtn)
                    LTPSLRadioBtn.Checked = true;
                else
                    ATPSLRadioBtn.Checked = true;
                if (Properties.Settings.Default.BOAbsSqOffRadioBtn)
                    AbsoluteSqOffRadioBtn.Checked = true;
                else
                    TicksSqOffRadioBtn.Checked = true;
                if (Properties.Settings.Default.BOAbsSLRadioBtn)
                    AbsoluteSLRadioBtn.Checked = true;
                else
                    TicksSLRadioBtn.Checked = true;

            this.Show();
        }

        #endregion

        #region 2LOrder Functions

        /// <summary>
        /// ContractObj must be set before this runs, because the second-leg quantity is set to its
        /// lot size, written with invariant culture.
        /// </summary>
        public void Frm2LOrder()
        {  
            rboNormalOrder.Enabled = false;
            rboBracketOrder.Enabled = false;
            rbo2lOrder.Enabled = true;
            rbo3lOrder.Enabled = false;
            rboAfterMarketOrder.Enabled = false;
            rboCoverOrder.Enabled = false;
            rbo2lOrder.Checked = true;
            txtQty2Leg.Text = ContractObj.LLotSize.ToString("", CultureInfo.InvariantCulture);
        }
        #endregion

        #region 3LOrder Functions

        public void Frm3LOrder()
        {
            rboNormalOrder.Enabled = false;
            rboBracketOrder.Enabled = false;
            rbo2lOrder.Enabled = false;
            rbo3lOrder.Enabled = true;
            rboAfterMarketOrder.Enabled = false;
            rboCoverOrder.Enabled = false;
            rbo3lOrder.Checked = true;
            // Three-leg orders start with IOC validity, and both extra legs default to one lot.
            cboValidity.SelectedItem = "IOC";
    
            txtQty2Leg.Text = ContractObj.LLotSize.ToString("", CultureInfo.InvariantCulture);
            txtQty3Leg.Text = ContractObj.LLotSize.ToString("", CultureInfo.InvariantCulture);

        }

        #endregion

        #region AfterMarketOrder Functions

        /// <summary>
        /// Returns without showing the form when c is null. Otherwise it refreshes scrip info in
        /// the same way as the bracket setup and keeps a copy of the contract in ContractObj.
        /// </summary>
        public void FrmAfterMarketOrder(Contract c, string buySellFlag = "BUY", int qty = 1)
        {
            if (c == null)
                return;
            if (c.Hpr == 0 || c.Lpr == 0 || c.LTickSize == 0)
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(c.Exchange, c.Token);

            }
            if (c.Exchange == "NFO" && c.StrSeries.Contains("OPT"))
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(c.Exchange, c.Token);
            }
            ContractObj = new Contract(c);

            cboExng.SelectedItem = Global.ExchangeMap[c.Exchange];
            rboBracketOrder.Enabled = false;
            rbo2lOrder.Enabled = false;
            rbo3lOrder.Enabled = false;
            rboAfterMarketOrder.Enabled = true;
            rboCoverOrder.Enabled = false;
            rboAfterMarketOrder.Checked = true;
            rboCoverOrder.Visible = false;
            rboBracketOrder.Visible = false;
  
            rboAfterMarketOrder.Location = new Point(3, 3);
            rboAfterMarketOrder.Visible = true;
            // The form is filled from the contract before the price and side are set.
            SetContractToOrderForm(c);
          // SetPrice runs unless the order type combo's SelectedText reads "MARKET".
          if (cboOrderType.SelectedText != "MARKET")
            SetPrice();
        if (buySellFlag == "BUY")
        {
            rboBuy.Checked = true;
        }
        else
        {
            rboSell.Checked = true;
        }

            this.Show();
}

#endregion

#region  FrmOrder Controls functions

/// <summary>
/// Selects the whole text when the box gains focus, so typing replaces the old value instead of
/// adding to it.
/// </summary>
private void textBox_GotFocus(object sender, EventArgs e)
        {
            ((TextBox)sender).SelectAll();

        }

        private void cboClientCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The window title shows the chosen client code next to the logged-in user's id.
            this.Text = "Order Window [Client Code : " + cboClientCode.Text + " Client Name : " + UserProfile.LoginId + "]"; 
        }

        #endregion
    }
}
