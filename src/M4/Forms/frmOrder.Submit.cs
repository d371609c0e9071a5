/*
 * Turns the order form's inputs into broker calls, either placing a new order or changing an
 * existing one. The submit handler fills one Order object from the text boxes, sets its type from
 * the order-type box, and then picks a path by the form's order kind. Cover, AMO, two-leg and
 * three-leg orders go through SendOrder. Bracket and regular orders call the API directly. Every
 * reply passes through BrokerReply or an equivalent check that parses the JSON and shows any
 * error. The modify handler edits OrderObjModifyOnly in place and sends it with ModifyOrder, keyed
 * by its OMS order id.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using Nevron.UI.WinForm.Controls;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using M4.User_Controls;


namespace M4.Forms
{
    public partial class frmOrder : NForm
    {
        private static readonly object _lock = new object();


        /// <summary>
        /// Builds one order from the form and branches on the order kind. Every branch confirms,
        /// logs and sends the order to the broker service, then closes the form. Any early return
        /// leaves the form open so the trader can correct input.
        /// </summary>
        public async void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // Nothing happens without a selected contract or when ValidateCombination fails; both
            // checks leave the form open and silent.
            if ((ContractObj != null))
            {
                if (ValidateCombination())
                {
                    // These starting values are overwritten at once by the parsed boxes.
                    // Non-numeric or empty text throws FormatException before any order is built.
                    int qt = 1;
                    double pr = 0;
                    double tp = 0;
                    int dQty = 0;

                    qt = Convert.ToInt32(this.txtQty.Text);
                    pr = Convert.ToDouble(this.txtPrice.Text);
                    tp = Convert.ToDouble(this.txtTriggerPrice.Text);
                    dQty = Convert.ToInt32(this.txtDiscQty.Text);
                    // A quantity of 0 becomes 1, so the order never carries a zero initial
                    // quantity. The strategy name is used as the order id, and the price, trigger
                    // and disclosed quantity come straight from the boxes.
                    var om = new M4.DataFeed.Order() { OrderId = this._strategyname, Exchange = ContractObj.Exchange, TrdSymbol = ContractObj.StrTrdSymbol, Symbol = ContractObj.Token, OrdSide = (this.rboBuy.Checked ? M4.DataFeed.Order.Side.BUY : M4.DataFeed.Order.Side.SELL), InitQuantity = (qt == 0 ? 1 : qt), LimitPrice = pr, TriggerPrice = tp, ProdTypeStr = this.cboProduct.Text, DiscQuantity = dQty, ExecType = this.ExecType };
                    // om2 is another reference to the same Order object, so every change below
                    // also shows through om.
                    var om2 = om;
                    // With no strategy name, the portfolio control supplies a generated order id.
                    if (string.IsNullOrEmpty(om2.OrderId))
                    {
                        om2.OrderId = ctlPortfolio.CreateOrderId();
                    }
                    // Ids longer than 15 characters keep only their first 15. For example, a
                    // 20-character strategy name loses its last 5 characters.
                    if (om2.OrderId.Length > 15)
                    {
                        om2.OrderId = om2.OrderId.Remove(15, (om2.OrderId.Length - 15));
                    }
                    // Maps the order-type box to both the enum and the text sent to the broker.
                    // MARKET also clears the limit price, so whatever is in the price box is not
                    // sent. Any other text leaves both type fields as the new Order had them.
                    switch (this.cboOrderType.Text)
                    {
                        case "LIMIT":
                            om2.OrdTypeEnum = M4.DataFeed.Order.OrderType.Limit;
                            om2.OrdTypeStr = "LIMIT";
                            break;
                        case "MARKET":
                            om2.OrdTypeEnum = M4.DataFeed.Order.OrderType.Market;
                            om2.OrdTypeStr = "MARKET";
                            om2.LimitPrice = 0;
                            break;
                        case "SL":
                            om2.OrdTypeEnum = M4.DataFeed.Order.OrderType.StopLimit;
                            om2.OrdTypeStr = "SL";
                            break;
                        case "SLM":
                            om2.OrdTypeEnum = M4.DataFeed.Order.OrderType.StopMarket;
                            om2.OrdTypeStr = "SLM";
                            break;
                    }
                    // Only the matching case sends anything. A kind that matches none of these
                    // cases sends nothing, yet still reaches the close below.
                    switch (this._lorberelOrderType)
                    {
                        case LorberelOrderType.CoverOrder:
                            // Rejects a cover trigger price that is not a whole number of ticks.
                            // Both sides are scaled by Divisor first. For example, with Divisor
                            // 100, multiplier 1 and tick 0.05, a trigger of 101.10 gives 10110 % 5
                            // = 0 and passes, while 101.12 gives 10112 % 5 = 2 and is rejected.
                            // Both sides are taken as decimals, so binary rounding leaves no false
                            // remainder.
                            if (Convert.ToDecimal(Convert.ToDouble(this.txtCoTriggerPrice.Text) * PriceObj.Divisor * ContractObj.LMultiplier) % Convert.ToDecimal(ContractObj.LTickSize * PriceObj.Divisor) > 0)
                            {
                                // Names the contract's tick size so the trader can round the
                                // trigger, then puts the cursor back in the cover trigger box.
                                MessageBox.Show("Enter Trigger Price as multiple of tick size of " + ContractObj.LTickSize, "Order");
                                this.txtCoTriggerPrice.Focus();
                                return;
                            }
                            // The prompt says market price when the price box is 0. For example,
                            // pr = 0 reads "at market price" and pr = 250.5 reads "at INR 250.5".
                            if (main.AppSettings.OrderSettings.ConfirmOrder)
                            {
                                string msg = "INR " + pr + "";
                                if (pr.Equals(0))
                                {
                                    msg = "market price";
                                }
                                if (MessageBox.Show("Submit Cover Order " + om2.TrdSymbol + " Qty " + qt + " at " + msg + " ?", "Order", MessageBoxButtons.YesNo) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                            // The cover order's trigger comes from the cover box and replaces the
                            // one read from the ordinary trigger box. It is set only after the
                            // trader has confirmed.
                            om2.TriggerPrice = Convert.ToDouble(this.txtCoTriggerPrice.Text);
                            // The market-protection percentage is read from txtPercMax and must be
                            // numeric.
                            om2.MarketProtectionPerc = Convert.ToDouble(this.txtPercMax.Text);
                            if ((ContractObj.Exchange.Contains("MCX")))
                            {
                                om2.InitQuantity = om2.InitQuantity;
                                om2.InitQtyLeg2 = om2.InitQtyLeg2;
                                om2.InitQtyLeg3 = om2.InitQtyLeg3;
                                om2.DiscQuantity = om2.DiscQuantity;
                                om2.DiscQtyLeg2 = om2.DiscQtyLeg2;
                                om2.DiscQtyLeg3 = om2.DiscQtyLeg3;
                            }
                            // Validity comes from the validity box here, unlike the leg orders,
                            // which force IOC.
                            om2.Validity = this.cboValidity.Text;
                            // Each branch writes a bracketed line to OrderLogFile, and here it is
                            // written before sending. The line holds the time, exchange, symbol,
                            // client code, a kind tag, side, quantity, price, trigger and
                            // disclosed quantity.
                            DataManager.LogFile("[" + System.DateTime.Now + "] [" + om2.Exchange + "] [" + om2.TrdSymbol + "] [" + this.cboClientCode.Text + "] [CO] [" + om2.OrdSide + "] [" + om2.InitQuantity + "] [" + om2.LimitPrice + "] [" + om2.TriggerPrice + "] [" + om2.DiscQuantity + "] ", "OrderLogFile");
                            // The cover order's acceptance flag is not checked. An error reply
                            // shows its message, and the form still closes after the switch.
                            await SendOrder(om2, ContractObj.Token, om2.OrdSide, om2.InitQuantity, om2.DiscQuantity, om2.LimitPrice);
                            break;
                        case LorberelOrderType.AmoOrder:
                            if ((ContractObj.Exchange.Contains("MCX")))
                            {
                                om2.InitQuantity = om2.InitQuantity;
                                om2.InitQtyLeg2 = om2.InitQtyLeg2;
                                om2.InitQtyLeg3 = om2.InitQtyLeg3;
                                om2.DiscQuantity = om2.DiscQuantity;
                                om2.DiscQtyLeg2 = om2.DiscQtyLeg2;
                                om2.DiscQtyLeg3 = om2.DiscQtyLeg3;
                            }
                            if ((main.AppSettings.OrderSettings.ConfirmOrder))
                            {
                                // This prompt always shows "INR" and the price, with no
                                // market-price wording even when the price is 0.
                                if (MessageBox.Show("Submit After Market Order " + om2.TrdSymbol + " Qty " + qt + " product type " + om2.ProdTypeStr + " OrderType " + om2.OrdTypeStr + " at INR " + pr + " ?", "Order", MessageBoxButtons.YesNo) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                            // Turns the short codes L and MKT into LIMIT and MARKET. The values
                            // set by the order-type switch above already match neither, so they
                            // pass through unchanged.
                            switch (om2.OrdTypeStr)
                            {
                                case "L":
                                    om2.OrdTypeStr = "LIMIT";
                                    break;
                                case "MKT":
                                    om2.OrdTypeStr = "MARKET";
                                    break;
                            }
                            om2.Validity = this.cboValidity.Text;
                            DataManager.LogFile("[" + System.DateTime.Now + "] [" + om2.Exchange + "] [" + om2.TrdSymbol + "] [" + this.cboClientCode.Text + "] [AMO] [" + om2.OrdSide + "] [" + om2.InitQuantity + "] [" + om2.LimitPrice + "] [" + om2.TriggerPrice + "] [" + om2.DiscQuantity + "] ", "OrderLogFile");
                            // On a rejected AMO the branch stops before the status text and the
                            // refresh, but the form still closes.
                            if (!await SendOrder(om2, ContractObj.Token, om2.OrdSide, om2.InitQuantity, om2.DiscQuantity, om2.LimitPrice))
                            {
                                break;
                            }
                            // The status message and the order-book refresh follow the broker's acceptance.
                            this.m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("AMO Order placed", OutputWindow.OutputIcon.Info);
                            main.ShowStatus("AMO Order placed", Color.Black);
                            // Blocks the UI thread for one second before the order-book refresh is
                            // triggered.
                            System.Threading.Thread.Sleep(1000);
                            // Gets the order-book control through its GetInstance method and
                            // clicks its refresh button in code. PerformClick runs that button's
                            // Click handler just as a user click would.
                            var orderBook = M4.User_Controls.OrderBook.GetInstance(main, this.m_ctlData);
                            var btn = (System.Windows.Forms.Button)orderBook.btnRefresh;
                            btn.PerformClick();
                            break;
                        case LorberelOrderType.BracketOrder:
                            // A failed bracket check returns and keeps the form open.
                            if (!(ValidateBracketOrderParams()))
                            {
                                return;
                            }
                            // The contract used for tick conversion is looked up again from the
                            // exchange and trading symbol of PriceObj, not taken from ContractObj.
                            // If the lookup fails, the method returns with no message.
                            var objContract = this.m_ctlData.ReturnContractGivenExcgAndTrdSymbol(PriceObj.Exchange, PriceObj.TradingSymbol);
                            if (objContract == null)
                            {
                                return;
                            }
                            // A negative tick size is replaced with 1 before it is used as a
                            // divisor below. A tick size of zero is not changed here.
                            if ((objContract.LTickSize < 0))
                            {
                                objContract.LTickSize = 1;
                            }
                            if ((main.AppSettings.OrderSettings.ConfirmOrder))
                            {
                                if (MessageBox.Show("Submit Bracket Order " + om2.TrdSymbol + " Qty " + qt + " at INR " + pr + " ?", "Order", MessageBoxButtons.YesNo) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                            // These three radio choices become the text flags the bracket API
                            // takes: LTP or ATP as the square-off reference, and Absolute or Ticks
                            // for the square-off and stop-loss values.
                            om2.LtpOrAtp = (this.LTPSqOffRadioBtn.Checked ? "LTP" : "ATP");
                            om2.SqrAbsoluteOrTicks = (this.AbsoluteSqOffRadioBtn.Checked ? "Absolute" : "Ticks");
                            om2.StopLossAbsOrTicks = (this.AbsoluteSLRadioBtn.Checked ? "Absolute" : "Ticks");
                            om2.SqrOffValue = Convert.ToDouble(this.SquareOffTextBox.Text);
                            om2.StopLossValue = Convert.ToDouble(this.StopLossTextBox.Text);
                            // Trailing ticks are read only when trailing is checked. Otherwise the
                            // flag is N and the tick count is 0.
                            if (this.TrailingStopLossChkBox.Checked)
                            {
                                om2.TrailingSl = "Y";
                                om2.TrailingStopLossTicks = Convert.ToDouble(this.trailingTicksTextBox.Text);
                            }
                            else
                            {
                                om2.TrailingSl = "N";
                                om2.TrailingStopLossTicks = 0;
                            }
                            // When the order-type box matched none of the known types, the bracket
                            // order defaults to LIMIT.
                            if (om2.OrdTypeStr == null)
                            {
                                om2.OrdTypeStr = "LIMIT";
                                om2.OrdTypeEnum = M4.DataFeed.Order.OrderType.Limit;
                            }
                            if ((ContractObj.Exchange.Contains("MCX")))
                            {
                                om2.InitQuantity = om2.InitQuantity;
                                om2.InitQtyLeg2 = om2.InitQtyLeg2;
                                om2.InitQtyLeg3 = om2.InitQtyLeg3;
                                om2.DiscQuantity = om2.DiscQuantity;
                                om2.DiscQtyLeg2 = om2.DiscQtyLeg2;
                                om2.DiscQtyLeg3 = om2.DiscQtyLeg3;
                            }
                            else if (!ContractObj.Exchange.Contains("BSE") && ContractObj.Exchange.Contains("CDS"))
                            {
                                if ((AbsoluteSqOffRadioBtn.Checked))
                                {
                                    om2.SqrOffValue = Math.Round(Convert.ToDouble(SquareOffTextBox.Text) / objContract.LTickSize);
                                    om2.SqrAbsoluteOrTicks = "Ticks";
                                }
                                if ((AbsoluteSLRadioBtn.Checked))
                                {
                                    om2.StopLossValue = Math.Round(Convert.ToDouble(StopLossTextBox.Text) / objContract.LTickSize);
                                    om2.StopLossAbsOrTicks = "Ticks";
                                }
                            }
                            om2.Validity = this.cboValidity.Text;
                            DataManager.LogFile("[" + System.DateTime.Now + "] [" + om2.Exchange + "] [" + om2.TrdSymbol + "] [" + this.cboClientCode.Text + "] [BO] [" + om2.OrdSide + "] [" + om2.InitQuantity + "] [" + om2.LimitPrice + "] [" + om2.TriggerPrice + "] [" + om2.DiscQuantity + "]", "OrderLogFile");
                            // Bracket orders use their own API call, which carries the square-off,
                            // stop-loss and trailing values. The accept flag from BrokerReply is
                            // not used.
                            await BrokerReply(main.api1.PlaceBracketOrder(om2.Exchange, UserProfile.LoginId, Convert.ToInt32(ContractObj.Token), om2.InitQuantity, om2.DiscQuantity, Convert.ToDecimal(om2.LimitPrice), Convert.ToDecimal(om2.TriggerPrice), om2.OrdSide.ToString(), om2.Validity, om2.OrdTypeStr, om2.OrderId, om2.SqrOffValue, om2.StopLossValue, om2.TrailingStopLossTicks, om2.LtpOrAtp, om2.SqrAbsoluteOrTicks, om2.StopLossAbsOrTicks));
                            break;
                        case LorberelOrderType.TwoLegOrder:
                            // Here the trader confirms before the leg fields are validated, so a
                            // confirmed order can still stop at validation.
                            if ((main.AppSettings.OrderSettings.ConfirmOrder))
                            {
                                if (MessageBox.Show("Submit 2Leg Order ?", "Order", MessageBoxButtons.YesNo) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                            if (!(Validate2LegParams()))
                            {
                                return;
                            }
                            // Each leg goes to the broker as an immediate-or-cancel order.
                            om2.Validity = "IOC";
                            // Leg 2 keeps its own symbol, quantities, price and side on the same
                            // Order object. The trigger, product, order type, validity and order
                            // id are shared with leg 1 when sent.
                            om2.SymbolLeg2 = this.ctlContract2Leg.ContractObj.StrTrdSymbol;
                            om2.InitQtyLeg2 = Convert.ToInt32(this.txtQty2Leg.Text);
                            om2.DiscQtyLeg2 = Convert.ToInt32(this.txtDiscQty2lOrder.Text);
                            om2.PriceLeg2 = Convert.ToDouble(this.txtPrice2Leg.Text);
                            om2.OrdSideLeg2 = (this.rboBuy2lOrder.Checked ? M4.DataFeed.Order.Side.BUY : M4.DataFeed.Order.Side.SELL);
                            // The log records leg 1 only and tags it with the product and IOC.
                            DataManager.LogFile("[" + System.DateTime.Now + "] [" + om2.Exchange + "] [" + om2.TrdSymbol + "] [" + this.cboClientCode.Text + "] [" + om2.ProdTypeStr + "] [IOC] [" + this.cboOrderType.Text + "] [" + om2.OrdSide + "] [" + om2.InitQuantity + "] [" + om2.LimitPrice + "] [" + om2.TriggerPrice + "] [" + om2.DiscQuantity + "] [" + om2.OrderId + "]", "OrderLogFile");
                            // Leg 2 is sent only once the broker has accepted leg 1. A rejected
                            // leg 1 shows its error, and leg 2 is never sent.
                            if (await SendOrder(om2, ContractObj.Token, om2.OrdSide, om2.InitQuantity, om2.DiscQuantity, om2.LimitPrice))
                            {
                                await SendOrder(om2, ctlContract2Leg.ContractObj.Token, om2.OrdSideLeg2, om2.InitQtyLeg2, om2.DiscQtyLeg2, om2.PriceLeg2);
                            }
                            break;
                        case LorberelOrderType.ThreeLegOrder:
                            if ((main.AppSettings.OrderSettings.ConfirmOrder))
                            {
                                if (MessageBox.Show("Submit 3Leg Order ?", "Order", MessageBoxButtons.YesNo) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                            // Leg 2 is validated first and leg 3 after it. Either failure returns
                            // and leaves the form open.
                            if (!(Validate2LegParams()))
                            {
                                return;
                            }
                            if (!(Validate3LegParams()))
                            {
                                return;
                            }
                            // Each leg goes to the broker as an immediate-or-cancel order.
                            om2.Validity = "IOC";
                            om2.SymbolLeg2 = this.ctlContract2Leg.ContractObj.StrTrdSymbol;
                            om2.InitQtyLeg2 = System.Convert.ToInt32(this.txtQty2Leg.Text);
                            om2.DiscQtyLeg2 = Convert.ToInt32(this.txtDiscQty2lOrder.Text);
                            om2.PriceLeg2 = Convert.ToDouble(this.txtPrice2Leg.Text);
                            om2.OrdSideLeg2 = (this.rboBuy2lOrder.Checked ? M4.DataFeed.Order.Side.BUY : M4.DataFeed.Order.Side.SELL);
                            om2.SymbolLeg3 = this.ctlContract3Leg.ContractObj.StrTrdSymbol;
                            om2.InitQtyLeg3 = Convert.ToInt32(this.txtQty3Leg.Text);
                            om2.DiscQtyLeg3 = Convert.ToInt32(this.txtDiscQty3lOrder.Text);
                            om2.PriceLeg3 = Convert.ToDouble(this.txtPrice3Leg.Text);
                            om2.OrdSideLeg3 = (this.rboBuy3lOrder.Checked ? M4.DataFeed.Order.Side.BUY : M4.DataFeed.Order.Side.SELL);
                            DataManager.LogFile("[" + System.DateTime.Now + "] [" + om2.Exchange + "] [" + om2.TrdSymbol + "] [" + this.cboClientCode.Text + "] [" + om2.ProdTypeStr + "] [" + om2.OrdSide + "] [" + om2.InitQuantity + "] [" + om2.LimitPrice + "] [" + om2.TriggerPrice + "] [" + om2.DiscQuantity + "] [" + om2.OrderId + "]", "OrderLogFile");
                            // The && short-circuits, so leg 2 goes only after leg 1 is accepted,
                            // and leg 3 only after both are. Each rejection shows its own error
                            // and stops the chain.
                            if (await SendOrder(om2, ContractObj.Token, om2.OrdSide, om2.InitQuantity, om2.DiscQuantity, om2.LimitPrice) && await SendOrder(om2, ctlContract2Leg.ContractObj.Token, om2.OrdSideLeg2, om2.InitQtyLeg2, om2.DiscQtyLeg2, om2.PriceLeg2))
                            {
                                await SendOrder(om2, ctlContract3Leg.ContractObj.Token, om2.OrdSideLeg3, om2.InitQtyLeg3, om2.DiscQtyLeg3, om2.PriceLeg3);
                            }
                            break;
                        case LorberelOrderType.NormalOrder:
                            if (ContractObj.Exchange.Contains("MCX"))
                            {
                                om2.InitQuantity = om2.InitQuantity;
                                om2.InitQtyLeg2 = om2.InitQtyLeg2;
                                om2.InitQtyLeg3 = om2.InitQtyLeg3;
                                om2.DiscQuantity = om2.DiscQuantity;
                                om2.DiscQtyLeg2 = om2.DiscQtyLeg2;
                                om2.DiscQtyLeg3 = om2.DiscQtyLeg3;
                            }
                            if (main.AppSettings.OrderSettings.ConfirmOrder)
                            {
                                var msg2 = "INR " + pr + "";
                                if (pr.Equals(0))
                                {
                                    msg2 = "market price";
                                }
                                if (MessageBox.Show("Submit Order " + om2.TrdSymbol + " Qty " + qt + " product type " + om2.ProdTypeStr + " OrderType " + om2.OrdTypeStr + " at " + msg2 + " ?", "Order", MessageBoxButtons.YesNo) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                            om2.Validity = this.cboValidity.Text;

                            // The regular order goes straight to PlaceOrder with orderFrom set to
                            // web. It sends the trigger price as well, whatever the order type.
                            var restOrder = main.api1.PlaceOrder(om2.Exchange, UserProfile.LoginId, System.Convert.ToInt32(ContractObj.Token), om2.InitQuantity, om2.DiscQuantity, Convert.ToDecimal(om2.LimitPrice), Convert.ToDecimal(om2.TriggerPrice), 0, om2.ProdTypeStr, om2.OrdSide.ToString(), om2.Validity, om2.OrdTypeStr, om2.OrderId, om2.ExecType, orderFrom: "web");
                            var ordResponse = await restOrder;

                            // The reply is parsed as a JSON object into a string-keyed dictionary.
                            // A reply with no status key makes the indexer below throw
                            // KeyNotFoundException.
                            var orderResponse = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(ordResponse);

                            // Unlike the other branches, this log line is written after the broker
                            // has replied, and it includes the order id.
                            DataManager.LogFile("[" + System.DateTime.Now + "] [" + om2.Exchange + " ] [" + om2.TrdSymbol + "] [" + this.cboClientCode.Text + "] [" + om2.ProdTypeStr + "] [" + om2.OrdSide + "] [" + om2.InitQuantity + "] [" + om2.LimitPrice + "] [" + om2.TriggerPrice + "] [" + om2.DiscQuantity + "] [" + om2.OrderId + "]", "OrderLogFile");

                            // Only a status of exactly error counts as a rejection, and it shows
                            // the broker's message. The form still closes afterwards.
                            if (orderResponse["status"] == "error")
                            {
                                MessageBox.Show(orderResponse["message"], Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            break;
                    }

                    (this as System.Windows.Forms.Form).DialogResult = (System.Windows.Forms.DialogResult.OK);
                    // Sets an OK result for whoever opened the form, and moves focus back to the
                    // owning window before the form closes.
                    this.Owner.Focus();
                    (this as System.Windows.Forms.Form).Close();
                }
            }
        }


        /// <summary>
        /// Changes an existing order in place. It updates the type, prices, quantities and
        /// execution type of OrderObjModifyOnly from the form, then sends ModifyOrder using that
        /// order's OMS id, product and validity. The form closes only when the broker accepts. It
        /// needs OrderObjModifyOnly set and ValidateCombination to pass, and the confirmation
        /// prompt comes before any box is parsed.
        /// </summary>
        public async void btnModify_Click(object sender, System.EventArgs e)
        {
            if ((OrderObjModifyOnly != null))
            {
                if (ValidateCombination())
                {

                    if ((main.AppSettings.OrderSettings.ConfirmOrder))
                    {
                        if (MessageBox.Show("Modify Order ?", "Order", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    // A multiplier of zero or less is set to 1 on the shared contract object. The
                    // stored contract changes, not just a local copy.
                    ContractObj.LMultiplier = (ContractObj.LMultiplier > 0 ? ContractObj.LMultiplier : 1);
                    
                    int qt = 0;
                    double pr = 0;
                    double tp = 0;
                    int dQty = 0;

                    if (ContractObj.Exchange == "MCX")
                    {
                        qt = Convert.ToInt32(txtQty.Text);
                    }
                    else
                    {
                        qt = Convert.ToInt32(txtQty.Text);
                    }
                    pr = Convert.ToDouble(txtPrice.Text);
                    // a cover order's stop-loss leg takes its trigger from the cover-order box
                    tp = Convert.ToDouble(OrderObjModifyOnly.ProdTypeStr == "CO" && cboOrderType.Text == "SLM" ? txtCoTriggerPrice.Text : txtTriggerPrice.Text);
                    dQty = Convert.ToInt32(txtDiscQty.Text);
                    // The order-type text is trimmed before matching, so padded entries such as "
                    // SL " still map. Unmatched text leaves the order's existing type in place.
                    switch (this.cboOrderType.Text.Trim())
                    {
                        case "LIMIT":
                            OrderObjModifyOnly.OrdTypeEnum = M4.DataFeed.Order.OrderType.Limit;
                            OrderObjModifyOnly.OrdTypeStr = "LIMIT";
                            break;
                        case "MARKET":
                            OrderObjModifyOnly.OrdTypeEnum = M4.DataFeed.Order.OrderType.Market;
                            OrderObjModifyOnly.OrdTypeStr = "MARKET";
                            OrderObjModifyOnly.LimitPrice = 0;
                            break;
                        case "SL":
                            OrderObjModifyOnly.OrdTypeEnum = M4.DataFeed.Order.OrderType.StopLimit;
                            OrderObjModifyOnly.OrdTypeStr = "SL";
                            break;
                        case "SLM":
                            OrderObjModifyOnly.OrdTypeEnum = M4.DataFeed.Order.OrderType.StopMarket;
                            OrderObjModifyOnly.OrdTypeStr = "SLM";
                            break;
                    }

                    OrderObjModifyOnly.LimitPrice = pr;
                    OrderObjModifyOnly.TriggerPrice = tp;
                    OrderObjModifyOnly.DiscQuantity = dQty;
                    // The quantity box becomes the remaining quantity, and that value is the
                    // quantity ModifyOrder sends.
                    OrderObjModifyOnly.RemQuantity = qt;



                    if (OrderObjModifyOnly.ProdTypeStr == "BO")
                    {
                        if (OrderObjModifyOnly.OrdTypeStr == "LIMIT" || OrderObjModifyOnly.OrdTypeStr == "L")
                        {
                            OrderObjModifyOnly.LimitPrice = pr;
                        }
                        else
                        {
                            OrderObjModifyOnly.TriggerPrice = tp;
                        }
                    }

                    OrderObjModifyOnly.ExecType = this.ExecType;

                    // The order is identified by its OMS order id. Product type and validity are
                    // taken from the stored order, not from the form's boxes.
                    var restOrder = api1.ModifyOrder(OrderObjModifyOnly.Exchange, UserProfile.LoginId, System.Convert.ToInt32(ContractObj.Token) , OrderObjModifyOnly.RemQuantity, OrderObjModifyOnly.DiscQuantity, Convert.ToDecimal(OrderObjModifyOnly.LimitPrice), System.Convert.ToDecimal(OrderObjModifyOnly.TriggerPrice), OrderObjModifyOnly.OmsOrderId, OrderObjModifyOnly.ProdTypeStr, OrderObjModifyOnly.Validity, OrderObjModifyOnly.OrdTypeStr, OrderObjModifyOnly.ExecType);
                    // An error reply is shown and the form stays open.
                    if (!await BrokerReply(restOrder))
                        return;

                    (this as System.Windows.Forms.Form).DialogResult = (System.Windows.Forms.DialogResult.OK);
                    (this as System.Windows.Forms.Form).Close();
                }
            }
        }

        /// <summary>
        /// Sends one order or leg to the broker as the regular branch of btnSubmit_Click does. A leg
        /// order whose type box holds 2L or 3L goes as a LIMIT order at its own price.
        /// </summary>
        private Task<bool> SendOrder(M4.DataFeed.Order om, string token, M4.DataFeed.Order.Side side, int qty, int discQty, double price)
        {
            // Quantity, disclosed quantity, price, side and token come from the arguments, so each
            // leg can differ. Exchange, trigger, product, validity, order type and order id always
            // come from om. A token that is not numeric throws FormatException before anything is
            // sent.
            return BrokerReply(main.api1.PlaceOrder(om.Exchange, UserProfile.LoginId, System.Convert.ToInt32(token), qty, discQty, Convert.ToDecimal(price), Convert.ToDecimal(om.TriggerPrice), 0, om.ProdTypeStr, side.ToString(), om.Validity, om.OrdTypeStr ?? "LIMIT", om.OrderId, om.ExecType, orderFrom: "web"));
        }

        /// <summary>
        /// Awaits the broker's reply and shows its error message; true when the order was taken.
        /// </summary>
        private async Task<bool> BrokerReply(Task<string> request)
        {
            // The request is awaited here, so a faulted task rethrows its exception. The reply
            // must be a JSON object with a status key, or the indexer throws KeyNotFoundException.
            var orderResponse = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(await request);
            // Any status other than exactly error counts as accepted, including a status that is
            // missing its message.
            if (orderResponse["status"] == "error")
            {
                MessageBox.Show(orderResponse["message"], Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
