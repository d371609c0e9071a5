/*
 * Partial order-entry form logic that loads a contract or an existing order into the input
 * controls and fills price boxes from the latest quote. It switches the form between order styles
 * (normal, AMO, cover, bracket, two-leg and three-leg) by showing panels, resizing the window and
 * recording the style in _lorberelOrderType and ExecType. It also validates the inputs before an
 * order is built, showing a message box and returning false at the first rule that fails.
 * ContractObj, PriceObj and TransType are shared across these methods: SetPrice stores the quote
 * in PriceObj, and ValidateCombination later writes price ranges into it and replaces ContractObj
 * with the dictionary entry. On close, the bracket inputs and window position are saved to user
 * settings for the next window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Obbetro;
using M4.DataFeed;
using static M4.DDFDataManager;
using Nevron.UI;
using Nevron.UI.WinForm;
using Nevron.UI.WinForm.Controls;
using System.Globalization;
using System.Net.Sockets;

namespace M4.Forms
{
	public partial class frmOrder : Nevron.UI.WinForm.Controls.NForm
	{

		#region Dispose
		/// <summary>
		/// Saves the bracket order inputs and the window position into user settings so the next
		/// order window starts with them. The form is hidden and then released, and the
		/// single-instance reference is cleared.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            // Values are trimmed before saving so that stray spaces are not restored into the
            // boxes next time.
            M4.Properties.Settings.Default.BOTargetValue = SquareOffTextBox.Text.Trim();
            M4.Properties.Settings.Default.BOStopLossValue = StopLossTextBox.Text.Trim();
            M4.Properties.Settings.Default.BOTrailingSLValue = trailingTicksTextBox.Text.Trim();
            // The conditional simply stores the checkbox state as a plain bool.
            M4.Properties.Settings.Default.BOTrailingSLCheck = TrailingStopLossChkBox.Checked == true ? true : false;
            if (LTPSqOffRadioBtn.Checked)
                M4.Properties.Settings.Default.BOLTPSqOffRadioBtn = true;
            else
                M4.Properties.Settings.Default.BOLTPSqOffRadioBtn = false;

            if (LTPSLRadioBtn.Checked)
                M4.Properties.Settings.Default.BOLTPSLRadioBtn = true;
            else
                M4.Properties.Settings.Default.BOLTPSLRadioBtn = false;

            if (LTPSqOffRadioBtn.Checked)
                M4.Properties.Settings.Default.BOLTPSqOffRadioBtn = true;
            else
                M4.Properties.Settings.Default.BOLTPSqOffRadioBtn = false;

            if (LTPSLRadioBtn.Checked)
                M4.Properties.Settings.Default.BOLTPSLRadioBtn = true;
            else
                M4.Properties.Settings.Default.BOLTPSLRadioBtn = false;

            // The absolute-mode flags are saved as well, so the next bracket window restores
            // whichever of the three modes (ticks, LTP-relative or absolute) was chosen.
            if (AbsoluteSqOffRadioBtn.Checked)
                M4.Properties.Settings.Default.BOAbsSqOffRadioBtn = true;
            else
                M4.Properties.Settings.Default.BOAbsSqOffRadioBtn = false;

            if (AbsoluteSLRadioBtn.Checked)
                M4.Properties.Settings.Default.BOAbsSLRadioBtn = true;
            else
                M4.Properties.Settings.Default.BOAbsSLRadioBtn = false;

			// The location is captured before hiding, while the window still holds the position
			// the user left it at.
			M4.Properties.Settings.Default.LastPositionOrderForm = this.Location;
			_instance = null;
			this.Hide();
			// The timer is started only while a cover order is selected; stopping it here keeps it
			// from ticking into a form being torn down.
			this.timer1.Stop();
            // Focus goes back to the owning window. This assumes the form was shown with an owner,
            // because Owner is dereferenced without a check.
            this.Owner.Focus();
            // This is the standard designer pattern: managed components are released only on an
            // explicit dispose, not from a finalizer.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
		}

		#endregion

		#region SetContractToOrderForm
		/// <summary>
		/// Selects the exchange, instrument, symbol and, for derivatives, expiry, option type and
		/// strike that match the contract. Each combo must already hold these values as items,
		/// because SelectedItem only picks from the existing list. A null contract leaves the form
		/// unchanged.
		/// </summary>
		internal void SetContractToOrderForm(Contract c)
		{
			if ((c == null))
				return;

			this.cboExng.SelectedItem = Global.ExchangeMap[c.Exchange];
			// Cash-segment exchanges use the series in the instrument combo and have no expiry or
			// strike, so only the series and symbol are set.
			if (c.Exchange == Obbetro.Exchange.NSE.ToString() || c.Exchange == Obbetro.Exchange.BSE.ToString())
			{
				// Mono clears the selection for an item not in the list, where .NET keeps it.
				if (this.cboInstName.Items.Contains(c.StrSeries))
					this.cboInstName.SelectedItem = c.StrSeries;
				this.cboSymbol.SelectedItem = c.StrSymbolName;
			}
			else 
			{
				this.cboInstName.SelectedItem = c.StrInstType;
				this.cboSymbol.SelectedItem = c.StrSymbolName;
				// Expiry only applies to instrument types starting with FUT or OPT. Other types
				// leave the expiry combo as it is.
				if (c.StrInstType.StartsWith("FUT") || c.StrInstType.StartsWith("OPT"))
					this.cboExpiry.SelectedItem = c.StrExpiryDate;
				if (c.StrInstType.StartsWith("OPT"))
				{
					if (c.StrOptionType != null)
					{
						this.cboType.SelectedItem = c.StrOptionType;
					}
					else
					{
						// When the contract carries no option type, the first entry in the type
						// list is chosen instead.
						this.cboType.SelectedIndex = 0;
					}

					string strikePrice = null;
                    if (c.Exchange == Obbetro.Exchange.MCX.ToString())
                    {
                        strikePrice = c.StrikePrice;
                    }
                    else
                    {
                        // The stored strike is an integer scaled by multiplier times 10^precision.
                        // For example, "1850000" with multiplier 0 (treated as 1) and precision 2
                        // gives 1850000 / 100 = 18500, formatted invariantly as "18500" to match
                        // the combo items.
                        strikePrice = (Convert.ToInt32(c.StrikePrice) / ((c.LMultiplier > 0 ? c.LMultiplier : 1) * Math.Pow(10, c.LPrecision))).ToString(CultureInfo.InvariantCulture);
                    }
                    // On the MCX branch the raw strike string is used as is and may be null. In
                    // that case the strike combo keeps its current selection.
                    if (strikePrice != null)
					{
						this.cboStrike.SelectedItem = (strikePrice);
					}
				}
			}
		}


		#endregion

		#region SetOrder
		/// <summary>
		/// This method is called by OrderManagementCtl when Modify Order Menu is
		/// clicked from right click
		/// </summary>
		/// <param name="order"></param>
		public void SetOrder(Order order)
		{

			// Any order type starting with "L" maps to LIMIT and any starting with "M" maps to
			// MARKET, while SL and SLM need exact matches. A type matching none of these leaves
			// the order-type combo unchanged.
			this.cboExng.Text = order.Exchange;
			if (order.OrdTypeStr.StartsWith("L"))
			{
				cboOrderType.SelectedItem = "LIMIT";
			}
			else if (order.OrdTypeStr == "SLM")
			{
				cboOrderType.SelectedItem = "SLM";
			}
			else if (order.OrdTypeStr == "SL")
			{
				cboOrderType.SelectedItem = "SL";
			}
			else if (order.OrdTypeStr.StartsWith("M"))
			{
				cboOrderType.SelectedItem = "MARKET";
			}
			txtPrice.Text = order.LimitPrice.ToString(CultureInfo.InvariantCulture);
			txtQty.Text = order.InitQuantity.ToString(CultureInfo.InvariantCulture);
			txtTriggerPrice.Text = (order.TriggerPrice.ToString(CultureInfo.InvariantCulture));
			// The order id is kept in _strategyname while the form is in modify mode.
			_strategyname = order.OrderId;
			cboValidity.Text = order.Validity;
		}

		#endregion

		#region SetPrice

		/// <summary>
		/// Fills txtPrice from the latest quote for the main contract: Ask for a buy and Bid for a
		/// sell, so a limit order starts at the price likely to fill. The quote is also stored in
		/// PriceObj, which ValidateCombination later uses.
		/// </summary>
		private void SetPrice()
		{
			if ((ContractObj == null))
				return;

			// Raw quote prices are scaled integers, and the divisor is 10^precision times the
			// contract multiplier, with zero treated as 1. For example, precision 2 and multiplier
			// 0 give 100, so a raw ask of 250050 becomes 2500.5.
			double multiplier = Math.Pow(10, ContractObj.LPrecision);
            if (ContractObj.LMultiplier == 0)
                multiplier *= 1;
            else
                multiplier *= ContractObj.LMultiplier;

			double priceValue = 0;
            PriceObj = m_ctlData.GetLastPriceAndVolume(ContractObj, true);
			// CDS prices keep 4 decimals, while other exchanges round to 2.
			if (ContractObj.Exchange == "CDS" && rboSell.Checked == true)
            {
                priceValue = Math.Round(PriceObj.Bid / multiplier, 4);
                this.txtPrice.Text = (priceValue.ToString(CultureInfo.InvariantCulture));
            }
            else if (ContractObj.Exchange == "CDS" && rboBuy.Checked == true)
            {
                priceValue = Math.Round(PriceObj.Ask / multiplier, 4);
                this.txtPrice.Text = (priceValue.ToString(CultureInfo.InvariantCulture));
            }
			else
            {
                if (rboBuy.Checked == true)
				{
					// For non-CDS cover orders the price box is left untouched.
					if (!rboCoverOrder.Checked)
					{
						priceValue = Math.Round(PriceObj.Ask / multiplier, 2);
						this.txtPrice.Text = (priceValue.ToString(CultureInfo.InvariantCulture));
					}
				}
				else if (rboSell.Checked == true )
				{
					if (!rboCoverOrder.Checked)
					{
						priceValue = Math.Round(PriceObj.Bid / multiplier, 2);
						this.txtPrice.Text = (priceValue.ToString(CultureInfo.InvariantCulture));
					}
				}
			}
		}

		/// <summary>
		/// Fills a leg's price box from that leg contract's quote, dividing only by 10^precision.
		/// For CDS a buy leg takes the Bid and a sell leg the Ask, at 4 decimals. Other exchanges
		/// take the Ask for buy and the Bid for sell, at 2 decimals. If neither two-leg side button
		/// is checked, the box is unchanged.
		/// </summary>
		private void SetPrice(Contract contract, System.Windows.Forms.TextBox txtbox)
		{
			if ((contract == null))
				return;
			double multiplier = Math.Pow(10, contract.LPrecision);

            double priceValue = 0;
            DDFDataManager.PriceUpdate p = m_ctlData.GetLastPriceAndVolume(contract);
            if (rboBuy2lOrder.Checked == true)
            {
                if (contract.Exchange == "CDS")
                {
                    priceValue = Math.Round(p.Bid / multiplier, 4);
                    txtbox.Text = (priceValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    priceValue = Math.Round(p.Ask / multiplier, 2);
                    txtbox.Text = (priceValue.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (rboSell2lOrder.Checked == true)
            {
                if (contract.Exchange == "CDS")
                {
                    priceValue = Math.Round(p.Ask / multiplier, 4);
                    txtbox.Text = (priceValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    priceValue = Math.Round(p.Bid / multiplier, 2);
                    txtbox.Text = (priceValue.ToString(CultureInfo.InvariantCulture));
                }
            }
		}


		#endregion

		#region CompleteVisibleEvents

		/// <summary>
		/// Resets the form for a freshly selected contract and rebuilds the instrument combos.
		/// ContractObj must be set, because it is dereferenced immediately.
		/// </summary>
		private void CompleteVisibleEvents()
		{
            this.txtTriggerPrice.Text = "0";
            // The disclosed-quantity box is enabled only for NSE, BSE and MCX, which are the
            // exchanges that ValidateCombination's disclosed-quantity rules cover along with NFO.
            if (ContractObj.Exchange == "NSE" || ContractObj.Exchange == "BSE" || ContractObj.Exchange == "MCX")
            {
                this.txtDiscQty.Enabled = true;
            }
            else
            {
                this.txtDiscQty.Enabled = false;
            }

            this.cboExng.SelectedItem = ContractObj.Exchange;
            // Checking a side button raises its CheckedChanged handler when the state actually
            // changes. That repaints the form colours and may refill the price from the quote.
            if (TransType == "BUY")
            {
                this.rboBuy.Checked = true;
            }
            else
            {
                this.rboSell.Checked = true;
            }

			// Clearing OrderObjModifyOnly leaves modify mode. DialogResult None keeps a modal form
			// open until an explicit result is set.
			OrderObjModifyOnly = null;
			this.DialogResult = DialogResult.None;


			string _exchange = ContractObj.Exchange;
			// The group box caption is always "CASH" here, whatever the exchange.
			string _instType = "CASH";

			lbExchange.Text = _exchange;
			buysellGrpBox.Text = _instType;

            // Redraw is suspended on the four combos while
            // PopulateInstrumentComboboxBasedOnExchange refills them, avoiding flicker and
            // repeated repaints during the bulk change.
            cboExpiry.BeginUpdate();
            cboStrike.BeginUpdate();
            cboSymbol.BeginUpdate();
            cboInstName.BeginUpdate();

			PopulateInstrumentComboboxBasedOnExchange();

            cboStrike.EndUpdate();
            cboExpiry.EndUpdate();
            cboSymbol.EndUpdate();
            cboInstName.EndUpdate();
		}

		#endregion

		#region rboBuy_CheckedChanged
		/// <summary>
		/// CheckedChanged fires on both check and uncheck, so the early return lets only the newly
		/// selected side act. A buy paints the form dark blue and the stop-loss box dark red, the
		/// colour of the exit side.
		/// </summary>
		private void rboBuy_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboBuy.Checked)
				return;

			this.BackColor = Color.DarkBlue;
			this.brpBoxStopLoss.BackColor = Color.DarkRed;

			// In bracket mode the square-off and stop-loss legs are sells that close a buy, so
			// their labels and colour show the opposite side.
			if (rboBracketOrder.Checked)
			{
				this.BracketOrderGrpBox.BackColor = Color.DarkRed;
				this.SquareOffLabel.Text = "SqrOff Sell";
				this.StopLossLabel.Text = "StopLoss Sell";
			}

            // SelectedText is the highlighted part of the combo's edit text, not the chosen item.
            // Unless that text equals MARKET, the price is refilled from the quote for the new
            // side.
            if (cboOrderType.SelectedText != "MARKET")
                SetPrice();
			
		}

		#endregion

		#region rboSell_CheckedChanged

		/// <summary>
		/// Mirror of the buy handler: the form turns dark red and the exit-side controls dark blue,
		/// with bracket labels naming Buy as the closing side.
		/// </summary>
		private void rboSell_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboSell.Checked)
				return;

			this.BackColor = Color.DarkRed;
			this.brpBoxStopLoss.BackColor = Color.DarkBlue;
			if (rboBracketOrder.Checked)
			{
				this.BracketOrderGrpBox.BackColor = Color.DarkBlue;
				this.SquareOffLabel.Text = "SqrOff Buy";
				this.StopLossLabel.Text = "StopLoss Buy";
			}
                if (cboOrderType.SelectedText != "MARKET")
                    SetPrice();
			
		}

		#endregion

		#region rboBuy2lOrder_CheckedChanged

		/// <summary>
		/// The leg panels use the same convention as the main form, dark blue for buy and dark red
		/// for sell, and only the newly checked button repaints.
		/// </summary>
		private void rboBuy2lOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboBuy2lOrder.Checked)
				return;
			pnl2lOrder.BackColor = Color.DarkBlue;
		}

		#endregion

		#region rboSell2lOrder_CheckedChanged

		private void rboSell2lOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboSell2lOrder.Checked)
				return;
			pnl2lOrder.BackColor = Color.DarkRed;
		}
		#endregion

		#region rboBuy3lOrder_CheckedChanged

		private void rboBuy3lOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboBuy3lOrder.Checked)
				return;
			pnl3lOrder.BackColor = Color.DarkBlue;
		}

		#endregion

		#region rboSell3lOrder_CheckedChanged

		private void rboSell3lOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboSell3lOrder.Checked)
				return;
			pnl3lOrder.BackColor = Color.DarkRed;
		}

		#endregion

		#region ValidateCombination
		/// <summary>
		/// Validates the main leg in a fixed order: quantity, price, trigger price, disclosed
		/// quantity and, for cover orders, the trigger range. It stops at the first failure with a
		/// message and usually focuses the offending box. Each parse runs inside a try, so any
		/// exception, such as a format or division error, becomes a generic "Enter Valid ..."
		/// message for that field.
		/// </summary>
		private bool ValidateCombination()
		{
            var contract = ContractObj;
            // ContractObj is swapped for the entry keyed by exchange and token, so lot size, tick
            // size and price ranges come from that dictionary entry rather than from the copy
            // bound to the form.
            ContractObj = _contractDictionary[contract.Exchange][contract.Token];

			int quantity = 1;
            try
            {
                // Empty or non-numeric text makes Convert.ToInt32 throw, which the catch turns
                // into "Enter Valid Quantity".
                quantity = Convert.ToInt32(txtQty.Text);
                if (quantity == 0)
                {
                    MessageBox.Show("Quantity cannot be zero.", "Order");
                    txtQty.Focus();
                    return false;
                }
                // For example, lot size 50 and quantity 120 give 2 lots with remainder 20, which
                // is rejected, while 150 leaves no remainder. MCX skips this check. A zero lot
                // size throws DivideByZeroException and lands in the quantity catch.
                int lots = quantity / ContractObj.LLotSize;
                if (!ContractObj.Exchange.Trim().Contains("MCX"))
                {
                    if (quantity - (lots * ContractObj.LLotSize) > 0)
                    {
                        MessageBox.Show("Quantity must be a multiple of Lot size, Lot size = " + ContractObj.LLotSize, "Order");
                        txtQty.Focus();
                        return false;
                    }
                }
            }
			catch
			{ 
					MessageBox.Show("Enter Valid Quantity.");
                    txtQty.Focus();
                    return false;
			}

			double priceValue;
			try
			{
				priceValue = Convert.ToDouble(this.txtPrice.Text);
				// The contract's high and low price range is copied into PriceObj. That requires
				// SetPrice or a cover-order refresh to have filled PriceObj first, otherwise the
				// dereference throws and the price catch reports an invalid price.
				PriceObj.HighPriceRange = ContractObj.Hpr;
				PriceObj.LowPriceRange = ContractObj.Lpr;
				double tickSize = ContractObj.LTickSize;
				// The price rules run only when the price box is enabled, so market-style entries
				// with a disabled box skip tick, trigger and zero checks.
				if (txtPrice.Enabled == true)
				{
					ContractObj.LMultiplier = ContractObj.LMultiplier > 0 ? ContractObj.LMultiplier : 1;
					decimal modTicksize = default(decimal);
					if (tickSize > 0)
						{ 
				 			// The remainder is taken in decimal because a double remainder of
				 			// values like 100.05 and 0.05 is not exactly zero. With tick 0.05,
				 			// price 100.07 leaves 0.02 and is rejected. A tick size of 0 or less
				 			// skips the check.
				 			modTicksize = Convert.ToDecimal(priceValue) % Convert.ToDecimal(tickSize);
						}
					if (modTicksize > 0)
                    {
                        MessageBox.Show("Enter Price as multiple of tick size of " + (tickSize / ContractObj.LMultiplier), "Order");
                        txtPrice.Focus();
                        return false;
                    }
                    if (cboOrderType.Text == "LIMIT")
                    {
                        // When the cover-order trigger box is active, a buy limit must not be
                        // below the trigger and a sell limit must not be above it. For example, a
                        // buy at 100 with trigger 101 fails.
                        if (txtCoTriggerPrice.Enabled == true)
                        {

                            if(rboBuy.Checked==true && string.IsNullOrEmpty(txtCoTriggerPrice.Text) == false && priceValue<Convert.ToDouble(txtCoTriggerPrice.Text.Trim()))
                            { 
                                MessageBox.Show("Trigger Price " + txtCoTriggerPrice.Text.Trim() + " cannot be greater than Limit Price " + priceValue + ".", "Order");
                                this.txtPrice.Focus();
                                return false;
                            }
                            if (rboSell.Checked == true && string.IsNullOrEmpty(txtCoTriggerPrice.Text) == false && priceValue > Convert.ToDouble(txtCoTriggerPrice.Text.Trim()))
                            { 
                                MessageBox.Show("Trigger Price " + txtCoTriggerPrice.Text.Trim() + " cannot be less than Limit Price " + priceValue + ".", "Order");
                                this.txtPrice.Focus();
                                return false;
                            }

						}
                        // A zero or negative price is rejected only for LIMIT orders.
                        if (priceValue <= 0)
                        {
                            MessageBox.Show("Price cannot be zero.", "Order");
                            this.txtPrice.Focus();
                            return false;
                        }
                    }
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Enter Valid Price.");
                this.txtPrice.Focus();
                return false;
			}

			try
			{
				// The trigger box is parsed for every order type, so it must hold a number even
				// for LIMIT or MARKET. CompleteVisibleEvents seeds it with "0" for that reason.
				double triggerprice = Convert.ToDouble(txtTriggerPrice.Text);
				if (cboOrderType.Text == "SL" || cboOrderType.Text == "SLM")
				{
					if (triggerprice <= 0 && txtTriggerPrice.Enabled == true)
					{
						MessageBox.Show("Trigger Price cannot be zero.", "Order");
						txtTriggerPrice.Focus();
						return false;
					}

					// Only SL compares trigger and limit: a buy needs trigger ≤ limit and a sell
					// needs trigger ≥ limit. SLM has no limit price to compare against.
					if (cboOrderType.Text == "SL")
					{
						if (rboBuy.Checked == true && triggerprice > priceValue && txtPrice.Enabled == true)
						{
							MessageBox.Show("Trigger Price cannot be greater than Limit Price.", "Order");
							txtTriggerPrice.Focus();
							return false;
						}
						else if (rboSell.Checked == true && triggerprice < priceValue && txtPrice.Enabled == true)
						{
							MessageBox.Show("Trigger Price cannot be less than Limit Price.", "Order");
							txtTriggerPrice.Focus();
							return false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Enter Valid Trigger Price.");
				txtTriggerPrice.Focus();
				return false;
			}

			int DiscQty = 0;
            try
            {
                DiscQty = Convert.ToInt32(this.txtDiscQty.Text);
                // For NSE, BSE and NFO, a non-zero disclosed quantity must not exceed the quantity
                // and must be at least 10% of it. With quantity 100, 5 is rejected and 10 passes.
                // Zero means nothing disclosed and is allowed.
                if (ContractObj.Exchange == Obbetro.Exchange.NSE.ToString() || (ContractObj.Exchange == Obbetro.Exchange.BSE.ToString() || ContractObj.Exchange == Obbetro.Exchange.NFO.ToString()))
                {
                    if (DiscQty > quantity)
                    {
                        MessageBox.Show("Disclosed quantity cannot be greater than quantity", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    if (DiscQty < (quantity * 0.1) && DiscQty > 0)
                    {
                        MessageBox.Show("Disclosed quantity should be atleast 10 % of quantity", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
                else if (ContractObj.Exchange == Obbetro.Exchange.MCX.ToString())
                {
                    if (DiscQty > quantity)
                    {
                        MessageBox.Show("Disclosed quantity cannot be greater than quantity", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    if (DiscQty < (quantity * 0.25) && DiscQty > 0)
                    {
                        MessageBox.Show("Disclosed quantity should be atleast 25 % of quantity", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }
			catch (Exception ex)
			{
				MessageBox.Show("Enter Valid Disclosed Quantity.");
				txtDiscQty.Focus();
				return false;
			}
			if (rboCoverOrder.Checked == true)
			{
				try
				{
					// PriceObj is refreshed with the latest quote before the range check.
					PriceObj = this.m_ctlData.GetLastPriceAndVolume(ContractObj);
					double triggerprice = Convert.ToDouble(txtCoTriggerPrice.Text);
					// The range text is two numbers joined by '-', for example "95.5-104.5",
					// giving min 95.5 and max 104.5 whichever half comes first. A trigger of 105
					// is rejected. Text without two numeric parts throws and is reported as an
					// invalid cover-order trigger.
					string[] triggerpricerange = txtTriggerPriceRange.Text.Split('-').ToArray();
					double maxvalue = Convert.ToDouble(triggerpricerange[0]) > Convert.ToDouble(triggerpricerange[1]) ? Convert.ToDouble(triggerpricerange[0]) : Convert.ToDouble(triggerpricerange[1]);
					double minvalue = Convert.ToDouble(triggerpricerange[0]) > Convert.ToDouble(triggerpricerange[1]) ? Convert.ToDouble(triggerpricerange[1]) : Convert.ToDouble(triggerpricerange[0]);
					if (triggerprice > maxvalue || triggerprice < minvalue)
					{
						MessageBox.Show("Trigger Price must be between range.", "Order");
						txtCoTriggerPrice.Focus();
						return false;
					}

				}
				catch (Exception ex)
				{
					MessageBox.Show("Enter Valid Trigger Price for cover order.", "Order");
					txtCoTriggerPrice.Focus();
					return false;
				}

			}

			return true;
		}
		#endregion

		#region ValidateBracketOrderParams
		/// <summary>
		/// Checks the bracket square-off, stop-loss and optional trailing values.
		/// NumberStyles.AllowDecimalPoint alone accepts digits with an optional point, so "2.5"
		/// parses but "-1", " 3" or "1,000" fail. TryParse does not throw, so the catch blocks act
		/// only as a fallback.
		/// </summary>
		private bool ValidateBracketOrderParams()
		{
			double qdCompensatoryValue;
			try
			{
                if (!double.TryParse(SquareOffTextBox.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out qdCompensatoryValue))
                {
                    MessageBox.Show("Enter Valid Square Off Value.", "Bracket Order");
                    SquareOffTextBox.Focus();
                    return false;
                }
                // In ticks mode the square-off must be whole. For example, 2.5 is rejected because
                // Math.Truncate gives 2, while 3 passes. LTP-relative and absolute modes allow
                // decimals.
                if ((TicksSqOffRadioBtn.Checked == true && ((Math.Truncate(qdCompensatoryValue) != qdCompensatoryValue))))
                {
                    MessageBox.Show("Enter non decimal Square Off Value ", "Bracket Order");
                    SquareOffTextBox.Focus(); 
                    return false;
                }

            }
			catch
			{
				MessageBox.Show("Enter Valid Square Off Value.");
				SquareOffTextBox.Focus();
				return false;
			}
			try
			{
                if (!double.TryParse(StopLossTextBox.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out qdCompensatoryValue))
                {
                    MessageBox.Show("Enter Valid Stop Loss Value.", "Bracket Order");
                    StopLossTextBox.Focus();
                    return false;
                }
                // The stop-loss follows the same whole-number rule when its ticks mode is
                // selected. qdCompensatoryValue is reused from the square-off parse.
                if ((TicksSLRadioBtn.Checked == true && ((Math.Truncate(qdCompensatoryValue) != qdCompensatoryValue))))
                {
                    MessageBox.Show("Enter non decimal Stop Loss Value ", "Bracket Order");
                    StopLossTextBox.Focus();
                    return false;
                }

            }
			catch
			{
				MessageBox.Show("Enter Valid Stop Loss Value.");
                StopLossTextBox.Focus();
				return false;
			}
			// The trailing value is checked only for format, with no whole-number requirement, and
			// only when trailing is enabled.
			if (TrailingStopLossChkBox.Checked == true)
			{

				try
				{

					double value;
                    if (!double.TryParse(trailingTicksTextBox.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
                    {
                        MessageBox.Show("Enter Valid Trailing Ticks Value.", "Bracket Order");
                        trailingTicksTextBox.Focus();
                        return false;
                    }

                }
				catch (Exception ex)
				{
					MessageBox.Show("Enter Valid Trailing Ticks Value.");
					trailingTicksTextBox.Focus();
					return false;
				}
			}
			return true;
		}
		#endregion

		#region Validate2LegParams

		/// <summary>
		/// Validates leg 2 in the same style as ValidateCombination. Lot size comes from the leg's
		/// own contract, but the MCX exemption is decided by leg 1's exchange, and the price rule
		/// follows the shared order-type combo.
		/// </summary>
		private bool Validate2LegParams()
		{
			
			if (ctlContract2Leg.ContractObj == null)
			{
				MessageBox.Show("Contract of 'Leg 2' is not valid.", "Order");
				return false;
			}
			int quantity = 1;
			try
			{
				quantity = Convert.ToInt32(txtQty2Leg.Text);
				if (quantity == 0)
				{
					MessageBox.Show("Quantity cannot be zero.", "Order");
					txtQty2Leg.Focus();
					return false;
				}
				int lots = (quantity / ctlContract2Leg.ContractObj.LLotSize);
				if (!ContractObj.Exchange.Trim().Contains("MCX"))
				{
					if (quantity - (lots * ctlContract2Leg.ContractObj.LLotSize) > 0)
					{
						MessageBox.Show("Quantity must be a multiple of Lot size, Lot size = " + ctlContract2Leg.ContractObj.LLotSize, "Order");
						txtQty2Leg.Focus();
						return false;
					}
				}

			}
			catch
			{
				MessageBox.Show("Enter Valid Quantity.");
				txtQty2Leg.Focus();
				return false;
			}

			double priceValue = 0;
			try
			{
				priceValue = Convert.ToDouble(txtPrice2Leg.Text);

				if (cboOrderType.Text == "LIMIT" && priceValue <= 0)
				{
							MessageBox.Show("Price cannot be zero.", "Order");
							txtPrice2Leg.Focus();
							return false;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Enter Valid Price.");
				txtPrice2Leg.Focus();
				return false;
			}


			// The exchange match is checked only after quantity and price pass, so an exchange
			// mismatch is reported after any input errors on this leg.
			if (ContractObj.Exchange != ctlContract2Leg.ContractObj.Exchange)
			{
				MessageBox.Show("Exchange for 'Leg 2' does not match with 'Leg 1'.");
				return false;
			}

			int DiscQty = 0;
			try
			{
				DiscQty = Convert.ToInt32(this.txtDiscQty2lOrder.Text);

				// The match on "fo" is case-sensitive. When it matches, a zero disclosed quantity
				// is replaced in the text box by the full leg quantity, so this validation also
				// changes the input.
				if (ContractObj.Exchange.Contains("fo"))
				{
					if (DiscQty == 0)
					{
						this.txtDiscQty2lOrder.Text = quantity.ToString(CultureInfo.InvariantCulture);
					}
					else if (DiscQty > quantity)
					{
						MessageBox.Show("Disclosed quantity 'Leg 2' cannot be greater than quantity", "Order");
						return false;
					}
				}

			}
			catch (Exception ex)
			{
				MessageBox.Show("Enter Valid 'Leg 2' Disclosed Quantity.");
				txtDiscQty2lOrder.Focus();
				return false;
			}

			return true;
		}

		#endregion              

		#region Validate3LegParams

		/// <summary>
		/// Same checks as Validate2LegParams, applied to the leg 3 contract and boxes. Here too the
		/// MCX lot exemption and the "fo" disclosed-quantity rule follow leg 1's exchange.
		/// </summary>
		private bool Validate3LegParams()
		{

            if (ctlContract3Leg.ContractObj == null)
            {
                MessageBox.Show("Contract of 'Leg 3' is not valid.", "Order");
                return false;
            }
            int quantity = 1;
            try
            {
                quantity = Convert.ToInt32(txtQty3Leg.Text);
                if (quantity == 0)
                {
                    MessageBox.Show("Quantity cannot be zero.", "Order");
                    txtQty3Leg.Focus();
                    return false;
                }
                int lots = (quantity / ctlContract3Leg.ContractObj.LLotSize);
                if (!ContractObj.Exchange.Trim().Contains("MCX"))
                {
                    if (quantity - (lots * ctlContract3Leg.ContractObj.LLotSize) > 0)
                    {
                        MessageBox.Show("Quantity must be a multiple of Lot size, Lot size = " + ctlContract3Leg.ContractObj.LLotSize, "Order");
                        txtQty3Leg.Focus();
                        return false;
                    }
                }

            }
            catch
            {
                MessageBox.Show("Enter Valid Quantity.");
                txtQty3Leg.Focus();
                return false;
            }

            double priceValue = 0;
            try
            {
                priceValue = Convert.ToDouble(txtPrice3Leg.Text);

                if (cboOrderType.Text == "LIMIT" && priceValue <= 0)
                {
                        MessageBox.Show("Price cannot be zero.", "Order");
                        txtPrice3Leg.Focus();
                        return false;
                     
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Enter Valid Price.");
                txtPrice3Leg.Focus();
                return false;
            }


            if (ContractObj.Exchange != ctlContract3Leg.ContractObj.Exchange)
            {
                MessageBox.Show("Exchange for 'Leg 3' does not match with 'Leg 1'.");
                return false;
            }

            int DiscQty = 0;
            try
            {
                DiscQty = Convert.ToInt32(this.txtDiscQty3lOrder.Text);

                if (ContractObj.Exchange.Contains("fo"))
                {
                    if (DiscQty == 0)
                    {
                        this.txtDiscQty3lOrder.Text = quantity.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (DiscQty > quantity)
                    {
                        MessageBox.Show("Disclosed quantity 'Leg 3' cannot be greater than quantity", "Order");
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Enter Valid 'Leg 3' Disclosed Quantity.");
                txtDiscQty3lOrder.Focus();
                return false;
            }

            return true;
		}

		#endregion              

		#region rboNormalOrder_CheckedChanged

		/// <summary>
		/// Shared reset for the order-style buttons: it hides every optional panel, clears and
		/// disables the leg combos, and shrinks the window to the order-type and normal panels plus
		/// 35 pixels. Callers then show their own panel and add its height. For example, panels of
		/// 60 and 200 give a height of 295. Clearing SelectedIndex can raise the combos' change
		/// events.
		/// </summary>
		private void RadioButtonCommonTasks()
		{
			this.pnlBracket.Hide();
			this.pnlCoverOrder.Hide();
			this.pnl2lOrder.Hide();
			this.pnl3lOrder.Hide();
			this.cbo2lOrder.SelectedIndex = -1;
			this.cbo2lOrder.Enabled = false;
			this.cbo3lOrder.SelectedIndex = -1;
			this.cbo3lOrder.Enabled = false;
			this.Size = new System.Drawing.Size(this.Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + 35);           
		}

		/// <summary>
		/// Regular session order: the order type, product and validity are re-enabled, validity is
		/// reset to its first entry, and ExecType is set to REGULAR.
		/// </summary>
		private void rboNormalOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboNormalOrder.Checked)
				return;

			RadioButtonCommonTasks();
			this.Size = new System.Drawing.Size(this.Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + 35);
			cboOrderType.Enabled = true;
			cboProduct.Enabled = true;
			this.cboValidity.SelectedIndex = 0;
			this.cboValidity.Enabled = true;

			_lorberelOrderType = LorberelOrderType.NormalOrder;
            ExecType = ExecutionType.REGULAR.ToString();
		}

        /// <summary>
        /// Same layout and resets as the normal order, but ExecType becomes AMO while the style
        /// stays NormalOrder.
        /// </summary>
        private void amoRBTN_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            if (!amoRBTN.Checked)
                return;

            RadioButtonCommonTasks();
            this.Size = new System.Drawing.Size(this.Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + 35);
            cboOrderType.Enabled = true;
            cboProduct.Enabled = true;
            this.cboValidity.SelectedIndex = 0;
            this.cboValidity.Enabled = true;

            _lorberelOrderType = LorberelOrderType.NormalOrder;
            ExecType = ExecutionType.AMO.ToString();
        }
        #endregion

        #region rboAfterMarketOrder_CheckedChanged

        /// <summary>
        /// After-market style with quantity 1 passed to FrmAfterMarketOrder. Validity is left as it
        /// was, and the Normal button is disabled, so this form cannot switch back to a normal
        /// order through that button.
        /// </summary>
        private void rboAfterMarketOrder_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            if (!rboAfterMarketOrder.Checked)
                return;

            RadioButtonCommonTasks();
            this.Size = new System.Drawing.Size(this.Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + 35);
            cboOrderType.Enabled = true;
            cboProduct.Enabled = true;

            _lorberelOrderType = LorberelOrderType.AmoOrder;

            FrmAfterMarketOrder(ContractObj, TransType, 1);
            ExecType = ExecutionType.AMO.ToString();

            rboNormalOrder.Enabled = false;
            rboAfterMarketOrder.Enabled = true;
        }
		#endregion

		#region rboCoverOrder_CheckedChanged

		/// <summary>
		/// The timer runs only while the cover order is selected and stops as soon as it is
		/// unchecked. The order type is forced to LIMIT and the product is locked to "CO".
		/// </summary>
		private void rboCoverOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboCoverOrder.Checked)
			{
				timer1.Stop();
				return;
			}
			timer1.Start();
			RadioButtonCommonTasks();

			cboOrderType.SelectedItem = "LIMIT";
			cboOrderType.Enabled = true;
			cboProduct.Text = "CO";
			cboProduct.Enabled = false;

			// Without a contract the cover panel stays hidden, after the common reset has already
			// collapsed the form.
			if (ContractObj == null)
				return;

			pnlCoverOrder.Show();
			this.Size = new System.Drawing.Size(this.Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + pnlCoverOrder.Size.Height + 35);
            txtQty.Text = "1";
            // A bracket style is downgraded to normal first, so FrmCoverOrder runs for normal or
            // bracket styles. For two-leg, three-leg or AMO styles it is skipped.
            if (_lorberelOrderType == LorberelOrderType.BracketOrder)
                _lorberelOrderType = LorberelOrderType.NormalOrder;
            if (_lorberelOrderType == LorberelOrderType.NormalOrder)
			{
				FrmCoverOrder(ContractObj, TransType, (Convert.ToInt32(txtQty.Text)));
			}
			
			FocusOrderForm();

		}

		#endregion

		#region rboBracketOrder_CheckedChanged

		/// <summary>
		/// Shows the bracket panel and colours the exit legs with the side opposite the entry, like
		/// the buy and sell handlers. The quantity is reset to 1 before FrmBracketOrder, which
		/// receives ContractObj even when it is null.
		/// </summary>
		private void rboBracketOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rboBracketOrder.Checked)
				return;

			RadioButtonCommonTasks();

			this.pnlBracket.Show();
			cboProduct.SelectedIndex = 0;
			cboOrderType.Enabled = true;
			cboProduct.Enabled = true;

		   this.Size = new System.Drawing.Size(this.Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + pnlBracket.Size.Height + 35);
		   if (rboBuy.Checked)
		   {
			   BracketOrderGrpBox.BackColor = Color.DarkRed;
			   SquareOffLabel.Text = "SqrOff Sell";
			   StopLossLabel.Text = "StopLoss Sell";
		   }
		   else
		   {
			   BracketOrderGrpBox.BackColor = Color.DarkBlue;
			   SquareOffLabel.Text = "SqrOff Buy";
			   StopLossLabel.Text = "StopLoss Buy";
		   }
			
			_lorberelOrderType = LorberelOrderType.BracketOrder;
			txtQty.Text = "1";
			FrmBracketOrder(ContractObj, TransType,( Convert.ToInt32(txtQty.Text)));
			FocusOrderForm();
		}

		/// <summary>
		/// Depending on the OrderQty setting, the whole quantity or price text is selected so that
		/// typing replaces it.
		/// </summary>
		internal void FocusOrderForm()
		{
			if (main.AppSettings.OrderSettings.OrderQty)
				txtQty.SelectAll();
			else
				txtPrice.SelectAll();
		}
		#endregion

		#region rbo2lOrder_CheckedChanged
		/// <summary>
		/// Shows the leg 2 panel and enables its combo. Frm2LOrder runs unless the order type reads
		/// "SP".
		/// </summary>
		private void rbo2lOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rbo2lOrder.Checked)
				return;

			RadioButtonCommonTasks();
			this.pnl2lOrder.Show();
            cbo2lOrder.Enabled = true;
            cboProduct.SelectedIndex = 0;
            this.Size = new System.Drawing.Size(this.Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + pnl2lOrder.Size.Height + 35);
			cboOrderType.Enabled = true;
			cboProduct.Enabled = true;
			_lorberelOrderType = LorberelOrderType.TwoLegOrder;
            if (cboOrderType.Text != "SP")
            {
                Frm2LOrder();
            }
		}

		#endregion

		#region rbo3lOrder_CheckedChanged

		/// <summary>
		/// Unlike the other styles, this handler does not call RadioButtonCommonTasks. It shows
		/// both leg panels, sizes the window to fit both, selects the first three-leg choice and
		/// forces the order type text to "3L" before calling Frm3LOrder.
		/// </summary>
		private void rbo3lOrder_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (!rbo3lOrder.Checked)
				return;
            cbo3lOrder.Enabled = true;
            cbo3lOrder.SelectedIndex = 0;
            cboProduct.SelectedIndex = 0;
            this.Size = new System.Drawing.Size(this.Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + pnl2lOrder.Size.Height + pnl3lOrder.Size.Height + 35);
			pnl2lOrder.Show();
			pnl3lOrder.Show();
			cboOrderType.Enabled = true;
			cboProduct.Enabled = true;
			_lorberelOrderType = LorberelOrderType.ThreeLegOrder;
			cboOrderType.Text = "3L";
			Frm3LOrder();
		}
		#endregion

	}
}
