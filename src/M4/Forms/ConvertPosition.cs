/*
 * A Windows Forms dialog that converts part of an open trading position from one product type to
 * another. GetInstance supplies one shared form; the constructor fills the labels and builds the
 * list of target products from the source product and exchange. ConvertPositionButton_Click checks
 * the quantity against lot size and the available amount, then hands off to PositionConversion.
 * PositionConversion sends the request through the main form's API client, shows the reply and
 * closes the dialog. Key handlers on the form and the quantity box add Enter/Escape shortcuts,
 * digit-only typing and lot-sized Up/Down stepping.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;
using System.Drawing;
using System.Globalization;
using Newtonsoft.Json;

namespace M4.Forms
{
    public class ConvertPosition : Nevron.UI.WinForm.Controls.NForm
    {
        /// <summary>
        /// Available quantity passed in by the caller; the click handler rejects any entered amount
        /// above it.
        /// </summary>
        int _quantity;
        /// <summary>
        /// Static, so it is shared by every instance and overwritten by each constructor; it holds
        /// either "DAY" or "CF".
        /// </summary>
        static string _dayOrNetwise;
        string _srcProduct;
        private static ConvertPosition _instance = null;
        /// <summary>
        /// Static contract read by every handler for exchange, token and lot size; the latest
        /// constructor call sets it.
        /// </summary>
        static DataFeed.Contract _contract;
        static ctlHoldings _adminHolding;
        frmMain _main;
        private static string _historicalStr = "HISTORICAL";

        private IContainer components = null;
        private Label lblQty;
        private NGroupBox gBoxProductType;
        private NComboBox cboNewProductType;
        private Label lblCurrentProdType;
        private Label lblSideValue;
        private Label lblSide;
        private Label lblTradingSymbolValue;
        private Label lblTradingSymbol;
        private Label lblExchangeValue;
        private Label lblExchange;
        private NButton btnConvertPosition;
        private NTextBox txtQuantity;


        /// <summary>
        /// Returns the existing form while it is alive and not disposed, so the arguments of a
        /// later call are ignored until that form is disposed or Escape clears _instance.
        /// </summary>
        public static ConvertPosition GetInstance(ctlHoldings ctlholding,
                                                DataFeed.Contract contractObj,
                                                  string dayOrNetWise,
                                                  string srcProduct,
                                                  string txnType,
                                                  int quantity, frmMain main)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new ConvertPosition(ctlholding, contractObj, dayOrNetWise, srcProduct, txnType, quantity, main);
            }
            return _instance;

        }

        ConvertPosition(ctlHoldings ctlholding,
                                                DataFeed.Contract contract,
                                                  string dayOrNetWise,
                                                  string srcProduct,
                                                  string txnType,
                                                  int quantity, frmMain main)
        {
            // Controls must exist before the labels and combo box below are filled.
            this.InitializeComponent();
            if (new FileInfo(Global.IconPath).Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            if (frmMain.NevronPalette != null)
            {
                this.ApplyPalette(frmMain.NevronPalette);
            }
            _adminHolding = ctlholding;
            _contract = contract;
            _main = main;
            // Lets the form's KeyDown see Enter and Escape before the focused control does.
            this.KeyPreview = true;
            // Any value other than exactly "Daywise" is treated as carry forward.
            _dayOrNetwise = dayOrNetWise == "Daywise" ? "DAY" : "CF";
            lblExchangeValue.Text = _contract.Exchange;
            lblTradingSymbolValue.Text = _contract.StrTrdSymbol;
            lblSideValue.Text = txnType;
            _srcProduct = srcProduct;
            lblCurrentProdType.Text = _srcProduct + "      => ";
            _quantity = quantity;
            txtQuantity.Text = quantity.ToString(CultureInfo.InvariantCulture);
            this.cboNewProductType.Items.Clear();
            // The targets offered depend on the source product: CNC and NRML map to MIS, while MIS
            // maps to CNC on NSE or BSE and to NRML on any other exchange. An unknown source gets
            // all three.
            switch (srcProduct)
            {
                case "CNC": this.cboNewProductType.Items.Add("MIS"); break;
                case "NRML": this.cboNewProductType.Items.Add("MIS"); break;
                case "MIS": if (contract.Exchange == "NSE" || contract.Exchange == "BSE")
                        this.cboNewProductType.Items.Add("CNC");
                    else
                        this.cboNewProductType.Items.Add("NRML");
                    break;
                default:
                    this.cboNewProductType.Items.Add("CNC");
                    this.cboNewProductType.Items.Add("MIS");
                    this.cboNewProductType.Items.Add("NRML");
                    break;
            }
            // Preselecting the first entry keeps the combo text non-empty, so the empty check in
            // the click handler only matters if the list has no items.
            if (this.cboNewProductType.Items.Count > 0)
            { this.cboNewProductType.SelectedIndex = 0; }

        }

        private void ConvertPosition_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter runs the same path as clicking the button.
            if (e.KeyCode == Keys.Return)
            {
                btnConvertPosition.PerformClick();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // The form is hidden, not disposed; clearing _instance makes the next GetInstance
                // build a fresh form.
                this.Hide();
                _instance = null;
                e.SuppressKeyPress = true;
            }
        }
        private void ConvertPositionButton_Click(object sender, EventArgs e)
        {
            int quantity = 0;
            string validity = "";

            try
            {
                if (String.IsNullOrEmpty(cboNewProductType.Text))
                {
                    MessageBox.Show("Product to change should be selected, please select a product type for conversion.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    cboNewProductType.Focus();
                    return;
                }
                if (String.IsNullOrEmpty(txtQuantity.Text))
                {
                    MessageBox.Show("Quantity cannot be null or empty, please check again.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtQuantity.Focus();
                    return;
                }

                // A non-numeric, decimal or too large value throws here and is reported by the
                // catch below as an invalid quantity.
                quantity = Convert.ToInt32(txtQuantity.Text.Trim());
                if (quantity == 0)
                {
                    MessageBox.Show("Quantity cannot be zero.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtQuantity.Focus();
                    return;
                }
                // MCX quantities skip both lot scaling and the lot multiple check.
                if (_contract.Exchange != "MCX")
                {
                    if (Global.InLotsFlag)
                    {
                        // With InLotsFlag the box holds lots, e.g. 3 lots × lot size 50 = 150
                        // units.
                        quantity = quantity * _contract.LLotSize;
                    }
                    // With lot size 50 and 120 units, lots is 2 and the remainder 120 - 100 = 20,
                    // so the entry is rejected.
                    int lots = quantity / _contract.LLotSize;
                    if ((quantity - lots * _contract.LLotSize) > 0)
                    {
                        MessageBox.Show("Quantity must be a multiple of Lot size, Lot size = "
                            + _contract.LLotSize.ToString(), Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                // Validity comes from the day/net mode chosen when the form was built, not from
                // the UI.
                var dwString = "";
                if (_dayOrNetwise == "CF")
                {
                    dwString = " carry forward ";
                    validity = "CF";
                }
                else
                {
                    dwString = " intra-day ";
                    validity = "DAY";
                }
                // The comparison uses the quantity after any lot scaling, so in lots mode 3 lots
                // of 50 must not exceed 150 available.
                if (quantity > _quantity)
                {
                    MessageBox.Show("Quantity cannot be greater than available" + dwString + "quantity.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtQuantity.Focus();
                    return;
                }

            }
            catch
            {
                MessageBox.Show("Enter Valid Quantity.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtQuantity.Focus();
                return;
            }


            var txnType = lblSideValue.Text.Trim();
            var prodToChng = cboNewProductType.Text.Trim();

            // Called outside the try block, so failures in the request are not caught by the catch
            // above but in PositionConversion, which is async void: this call does not wait for it.
            PositionConversion(_contract.Exchange, _contract.Token, UserProfile.LoginId, _srcProduct, prodToChng, quantity.ToString(), validity, txnType);
        }
        /// <summary>
        /// Awaits the API call, parses its JSON into a dynamic object and branches on the "status"
        /// field.
        /// </summary>
        async private void PositionConversion(string Exchange, string Token, string LoginId, string _srcProduct, string prodToChng, string quantity, string validity, string txnType)
        {
            try
            {
            dynamic response = JsonConvert.DeserializeObject<object>(await _main.api1.ConvertPositionRequest(Exchange, Token, LoginId, _srcProduct, prodToChng, quantity, validity, txnType));
            // Only an exact "success" status counts as success; every other value goes to the
            // error branch.
            if (response["status"] == "success")
            {
                // The message is serialized back to JSON text, so a plain string message is shown
                // with its quotes.
                string successMsg = JsonConvert.SerializeObject(response["message"]);
                MessageBox.Show(successMsg, Global.AppName);

            }
            else
            {
                string msg = JsonConvert.SerializeObject(response["message"]);
                // A message containing "unauthorised" in any case ends the whole process after
                // telling the user to log in again.
                if (msg.ToLower().Contains("unauthorised"))
                {
                    MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin", Global.AppName);
                    Environment.Exit(0);
                }
                else
                {
                    MessageBox.Show(msg, Global.AppName);
                }
            }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached after success, after an error reply and after an exception, so the dialog
            // closes in every case once the request finishes.
            this.Close();

        }

        private void txtQuantity_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typed characters are blocked by toggling ReadOnly rather than by setting e.Handled.
            if (!(sender is NTextBox))
            {
                return;
            }
            (sender as NTextBox).ReadOnly = false;
            // Digits, backspace and the period are let through; any other key makes the box
            // read-only for that keystroke, and the next call clears it again.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != '\b' && e.KeyChar != '.')
            {
                (sender as NTextBox).ReadOnly = true;
            }
        }

        private void txtQuantity_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            try
            {
                // Text that does not parse as an integer throws here, and the empty catch leaves
                // the box unchanged.
                int value = Convert.ToInt32(textBox.Text);
                switch (e.KeyCode)
                {
                    // Outside MCX, Up rounds down to a lot multiple and then adds one lot: with
                    // lot size 50, 120 becomes 100 and then 150. On MCX it adds 1.
                    case Keys.Up:
                        if (!_contract.Exchange.Contains("MCX"))
                        {
                            if (value % _contract.LLotSize != 0)
                            {
                                value -= value % _contract.LLotSize;
                            }
                            value += _contract.LLotSize;
                        }
                        else
                        {
                            value++;
                        }
                        break;
                    // Outside MCX, Down either rounds down to a lot multiple (120 to 100) or, if
                    // already a multiple, removes one lot (100 to 50). Both branches only run
                    // while the value is positive.
                    case Keys.Down:
                        if (!_contract.Exchange.Contains("MCX") && value > 0)
                        {
                            if (value % _contract.LLotSize != 0)
                            {
                                value -= value % _contract.LLotSize;
                            }
                            else
                            {
                                value -= _contract.LLotSize;
                            }
                        }
                        else if (value > 0)
                        {
                            value--;
                        }
                        break;
                }
                textBox.Text = value.ToString();
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls at fixed coordinates and wires the button click, the
        /// quantity box key events and the form's KeyDown to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblQty = new Label();
            this.gBoxProductType = new NGroupBox();
            this.cboNewProductType = new NComboBox();
            this.lblCurrentProdType = new Label();
            this.lblSideValue = new Label();
            this.lblSide = new Label();
            this.lblTradingSymbolValue = new Label();
            this.lblTradingSymbol = new Label();
            this.lblExchangeValue = new Label();
            this.lblExchange = new Label();
            this.btnConvertPosition = new NButton();
            this.txtQuantity = new NTextBox();
            this.gBoxProductType.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblQty
            // 
            this.lblQty.AutoSize = true;
            this.lblQty.Location = new Point(265, 67);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new Size(27, 17);
            this.lblQty.TabIndex = 36;
            this.lblQty.Text = "Qty";
            // 
            // gBoxProductType
            // 
            this.gBoxProductType.Controls.Add(this.cboNewProductType);
            this.gBoxProductType.Controls.Add(this.lblCurrentProdType);
            this.gBoxProductType.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.gBoxProductType.Location = new Point(5, 67);
            this.gBoxProductType.Name = "gBoxProductType";
            this.gBoxProductType.Size = new Size(198, 57);
            this.gBoxProductType.Style = default(GroupBoxStyle);
            this.gBoxProductType.TabIndex = 35;
            this.gBoxProductType.TabStop = false;
            this.gBoxProductType.Text = "Product Type";
            // 
            // cboNewProductType
            // 
            this.cboNewProductType.ListProperties.CheckBoxDataMember = "";
            this.cboNewProductType.ListProperties.DataSource = null;
            this.cboNewProductType.ListProperties.DisplayMember = "";
            this.cboNewProductType.Location = new Point(99, 23);
            this.cboNewProductType.Name = "cboNewProductType";
            this.cboNewProductType.Size = new Size(92, 26);
            this.cboNewProductType.TabIndex = 27;
            // 
            // lblCurrentProdType
            // 
            this.lblCurrentProdType.AutoSize = true;
            this.lblCurrentProdType.Location = new Point(3, 27);
            this.lblCurrentProdType.Name = "lblCurrentProdType";
            this.lblCurrentProdType.Size = new Size(0, 17);
            this.lblCurrentProdType.TabIndex = 24;
            // 
            // lblSideValue
            // 
            this.lblSideValue.AutoSize = true;
            this.lblSideValue.Location = new Point(265, 35);
            this.lblSideValue.Name = "lblSideValue";
            this.lblSideValue.Size = new Size(0, 17);
            this.lblSideValue.TabIndex = 34;
            // 
            // lblSide
            // 
            this.lblSide.AutoSize = true;
            this.lblSide.Location = new Point(265, 9);
            this.lblSide.Name = "lblSide";
            this.lblSide.Size = new Size(104, 17);
            this.lblSide.TabIndex = 33;
            this.lblSide.Text = "Transaction Type";
            // 
            // lblTradingSymbolValue
            // 
            this.lblTradingSymbolValue.AutoSize = true;
            this.lblTradingSymbolValue.Location = new Point(97, 35);
            this.lblTradingSymbolValue.Name = "lblTradingSymbolValue";
            this.lblTradingSymbolValue.Size = new Size(0, 17);
            this.lblTradingSymbolValue.TabIndex = 32;
            // 
            // lblTradingSymbol
            // 
            this.lblTradingSymbol.AutoSize = true;
            this.lblTradingSymbol.Location = new Point(97, 9);
            this.lblTradingSymbol.Name = "lblTradingSymbol";
            this.lblTradingSymbol.Size = new Size(95, 17);
            this.lblTradingSymbol.TabIndex = 31;
            this.lblTradingSymbol.Text = "Trading Symbol";
            // 
            // lblExchangeValue
            // 
            this.lblExchangeValue.AutoSize = true;
            this.lblExchangeValue.Location = new Point(8, 35);
            this.lblExchangeValue.Name = "lblExchangeValue";
            this.lblExchangeValue.Size = new Size(0, 17);
            this.lblExchangeValue.TabIndex = 30;
            // 
            // lblExchange
            // 
            this.lblExchange.AutoSize = true;
            this.lblExchange.Location = new Point(8, 9);
            this.lblExchange.Name = "lblExchange";
            this.lblExchange.Size = new Size(62, 17);
            this.lblExchange.TabIndex = 29;
            this.lblExchange.Text = "Exchange";
            // 
            // btnConvertPosition
            // 
            this.btnConvertPosition.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnConvertPosition.Location = new Point(265, 122);
            this.btnConvertPosition.Name = "btnConvertPosition";
            this.btnConvertPosition.Size = new Size(111, 29);
            this.btnConvertPosition.TabIndex = 28;
            this.btnConvertPosition.Text = "Convert Position";
            this.btnConvertPosition.UseVisualStyleBackColor = false;
            this.btnConvertPosition.Click += new EventHandler(this.ConvertPositionButton_Click);
            // 
            // txtQuantity
            // 
            this.txtQuantity.Font = new Font("Open Sans", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtQuantity.Location = new Point(267, 90);
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.Size = new Size(109, 23);
            this.txtQuantity.TabIndex = 27;
            this.txtQuantity.KeyDown += new KeyEventHandler(this.txtQuantity_KeyDown);
            this.txtQuantity.KeyPress += new KeyPressEventHandler(this.txtQuantity_KeyPress);
            // 
            // ConvertPosition
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(379, 151);
            this.Controls.Add(this.lblQty);
            this.Controls.Add(this.gBoxProductType);
            this.Controls.Add(this.lblSideValue);
            this.Controls.Add(this.lblSide);
            this.Controls.Add(this.lblTradingSymbolValue);
            this.Controls.Add(this.lblTradingSymbol);
            this.Controls.Add(this.lblExchangeValue);
            this.Controls.Add(this.lblExchange);
            this.Controls.Add(this.btnConvertPosition);
            this.Controls.Add(this.txtQuantity);
            this.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(395, 190);
            this.MinimumSize = new Size(395, 190);
            this.Name = "ConvertPosition";
            this.ShowInTaskbar = false;
            this.Sizable = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Convert Position";
            this.KeyDown += new KeyEventHandler(this.ConvertPosition_KeyDown);
            this.gBoxProductType.ResumeLayout(false);
            this.gBoxProductType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
