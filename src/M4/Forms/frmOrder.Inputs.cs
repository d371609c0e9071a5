/*
 * Handles input on the order form. Three radio-button handlers copy their checked state into
 * application settings. Leave handlers move focus to the next field, depending on which order kind
 * is checked or enabled. txtTriggerPrice_KeyDown steps a price by one tick on Up/Down, and
 * txtPrice_KeyPress filters typed characters and caps decimal places. The KeyDown handler reloads
 * ContractObj from main.ContractDictionary using its current exchange and token, so ContractObj
 * must already be set.
 */
using System;
using System.Windows.Forms;
using M4.DataFeed;
using System.Text.RegularExpressions;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
	public partial class frmOrder : NForm
	{
		/// <summary>
		/// Only updates the in-memory settings value; nothing here saves the settings.
		/// </summary>
		private void AbsoluteSLRadioBtn_CheckedChanged(object sender, EventArgs e)
		{
			if (AbsoluteSLRadioBtn.Checked)
				Properties.Settings.Default.BOAbsSLRadioBtn = true;
			else
				Properties.Settings.Default.BOAbsSLRadioBtn = false;
		}

		private void generic_leave(object sender, EventArgs e)
		{
			if (rboBracketOrder.Enabled == true)
			{
				btnSubmit.Focus();
			}
		}

		/// <summary>
		/// With bracket orders enabled and disclosed quantity disabled, focus skips straight from
		/// price to the square-off box.
		/// </summary>
		private void txtPrice_Leave(object sender, EventArgs e)
		{
			if (rboBracketOrder.Enabled == true && txtDiscQty.Enabled == false)
			{
				SquareOffTextBox.Focus();
			}
		}

		private void LTPSqOffRadioBtn_CheckedChanged(object sender, EventArgs e)
		{
			if (LTPSqOffRadioBtn.Checked)
				Properties.Settings.Default.BOLTPSqOffRadioBtn = true;
			else
				Properties.Settings.Default.BOLTPSqOffRadioBtn = false;
		}

		private void LTPSLRadioBtn_CheckedChanged(object sender, EventArgs e)
		{
			if (LTPSLRadioBtn.Checked)
                Properties.Settings.Default.BOLTPSLRadioBtn = true;
			else
                Properties.Settings.Default.BOLTPSLRadioBtn = false;
		}
		
		private void txtCoTriggerPrice_Leave(object sender, EventArgs e)
		{
			btnSubmit.Focus();
		}

		/// <summary>
		/// Cover orders continue to the trigger price, bracket orders to the square-off box.
		/// </summary>
		private void txtDiscQty_Leave(object sender, EventArgs e)
		{
			if (rboCoverOrder.Checked)
			{
				txtCoTriggerPrice.Focus();
			}
			if (rboBracketOrder.Checked)
			{
				SquareOffTextBox.Focus();
			}
		}

		private void cboOrderType_Leave(object sender, EventArgs e)
		{
        }

		private void cboValidity_Leave(object sender, EventArgs e)
		{
			if (rboBracketOrder.Checked || rboCoverOrder.Checked)
			{
				txtQty.Focus();
			}
		}

		/// <summary>
		/// When trailing stop loss is checked, focus follows the normal tab order instead of
		/// jumping to submit.
		/// </summary>
		private void StopLossTextBox_Leave(object sender, EventArgs e)
		{
			if (rboBracketOrder.Enabled == true && TrailingStopLossChkBox.Checked == false)
			{
				btnSubmit.Focus();
			}
		}

		private void trailingTicksTextBox_Leave(object sender, EventArgs e)
		{
			if (rboBracketOrder.Enabled == true)
			{
				btnSubmit.Focus();
			}
		}

        private void txtTriggerPrice_KeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            if (txt == null) return;
            try
            {
                ContractObj = main.ContractDictionary[ContractObj.Exchange][ContractObj.Token];
                // A multiplier of zero or less is treated as 1. One tick is LTickSize / (Divisor *
                // LMultiplier); for example, 5 / (100 * 1) = 0.05, so Up turns 10.00 into 10.05.
                ContractObj.LMultiplier = (ContractObj.LMultiplier > 0) ? ContractObj.LMultiplier : 1;
                double dtxt = Convert.ToDouble(txt.Text.Trim());
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        dtxt += ContractObj.LTickSize / (ContractObj.Divisor * ContractObj.LMultiplier);
                        txt.Text = dtxt.ToString();
                        break;
                    case Keys.Down:
                        // Down does nothing once the value is zero or below.
                        if (dtxt > 0)
                            dtxt -= ContractObj.LTickSize / (ContractObj.Divisor * ContractObj.LMultiplier);
                        txt.Text = dtxt.ToString();
                        break;
                }
                // A zero Divisor makes the step infinite, and the text is reset to "0". Unparsable
                // text or a missing dictionary entry is swallowed by the catch, leaving the text
                // unchanged.
                if (double.IsInfinity(dtxt) || double.IsNaN(dtxt))
                {
                    txt.Text = "0";
                }
            }
            catch { }
        }

        private void txtPrice_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Non-MCX contracts accept only digits, '.' and control keys. MCX, or no contract at
            // all, also accepts '-'.
            if (ContractObj != null && ContractObj.Exchange != "MCX")
            {
                if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                {
                    e.Handled = true;
                }
            }
            else if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != '-')
            {
                e.Handled = true;
            }
            var txt = sender as TextBox;
            if (txt != null)
            {
                // Rejects a second decimal point.
                if (e.KeyChar == '.' && txt.Text.IndexOf('.') > -1)
                {
                    e.Handled = true;
                }
            }
            if (ContractObj == null)
            {
                // Once the text holds a point followed by two digits, further non-control keys are
                // blocked unless a selection will be replaced. The check is on the whole text, not
                // the caret position, so it also applies to digits typed before the point.
                if (txt != null && !char.IsControl(e.KeyChar) && Regex.IsMatch(txt.Text.Trim(), @"\.\d\d") && string.IsNullOrWhiteSpace(txt.SelectedText))
                {
                    e.Handled = true;
                }
            }
            else
            {
                if (string.Compare(ContractObj.Exchange.ToString(), "CDS", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    if (txt != null && !char.IsControl(e.KeyChar) && Regex.IsMatch(txt.Text.Trim(), @"\.\d\d") && string.IsNullOrWhiteSpace(txt.SelectedText))
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    // CDS contracts allow four decimal digits instead of two.
                    if (txt != null && !char.IsControl(e.KeyChar) && Regex.IsMatch(txt.Text.Trim(), @"\.\d\d\d\d") && string.IsNullOrWhiteSpace(txt.SelectedText))
                    {
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
