using System;
using System.Linq;
using System.Windows.Forms;
using M4.Forms;
using M4.User_Controls;
using Obbetro.Forms;
using Xunit;

namespace M4.Tests
{
    /// <summary>
    /// Positions and their conversion, demat holdings and pledges, and the fund view, opened from
    /// the main menu.
    /// </summary>
    [Collection("Program")]
    public class PortfolioTests
    {
        private readonly frmMain _main = Session.Main;

        private ctlHoldings OpenPositions()
        {
            // cleared so the positions view does not open filtered to one symbol
            _main.PositionSymbolForFilter = null;
            Ui.Run(() => Session.Call(_main, "mnuRmsHoldings_Click", null, null));
            return Ui.Run(() => ctlHoldings.GetInstance(_main, _main.m_ctlData));
        }

        private static DataGridViewRow Position(ctlHoldings view, string symbol, string product) =>
            view.AdminPositionDataGridView.Rows.Cast<DataGridViewRow>()
                .FirstOrDefault(r => (string)r.Cells["tradingSymbol"].Value == symbol && (string)r.Cells["productType"].Value == product);

        /// <summary>
        /// a missing row counts as a net quantity of 0
        /// </summary>
        private static int NetQty(ctlHoldings view, string symbol, string product) =>
            Ui.Run(() => (int?)Position(view, symbol, product)?.Cells["NetQty"].Value ?? 0);

        /// <summary>Buys a BSE RELIANCE intraday position and opens the convert window on it.</summary>
        private ConvertPosition OpenConvert(ctlHoldings view, int buy)
        {
            var before = NetQty(view, "RELIANCE", "MIS");
            BookTests.Place(_main, "BSE", "RELIANCE", "BUY", buy, "MARKET", product: "MIS");
            // waits for the buy to add exactly its quantity to what the MIS row held before
            Assert.True(Ui.WaitUntil(() => (int?)Position(view, "RELIANCE", "MIS")?.Cells["NetQty"].Value == before + buy));
            return Ui.Run(() =>
            {
                view.AdminPositionDataGridView.ClearSelection();
                Position(view, "RELIANCE", "MIS").Selected = true;
                Session.Call(view, "btnConvertPosition_Click", null, EventArgs.Empty);
                // Single throws unless exactly one convert window is open
                return Application.OpenForms.OfType<ConvertPosition>().Single();
            });
        }

        private static void Convert(ConvertPosition form, string quantity) => Ui.Run(() =>
        {
            Session.Field<TextBox>(form, "txtQuantity").Text = quantity;
            Session.Call(form, "ConvertPositionButton_Click", null, EventArgs.Empty);
        });

        [Fact]
        public void AfterTwoTradesThePositionsWindowShowsTheNetPositions()
        {
            var view = OpenPositions();
            int reliance = NetQty(view, "RELIANCE", "MIS"), hdfc = NetQty(view, "HDFCBANK-EQ", "MIS");
            BookTests.Place(_main, "BSE", "RELIANCE", "BUY", 5, "MARKET", product: "MIS");
            BookTests.Place(_main, "NSE", "HDFCBANK-EQ", "SELL", 2, "MARKET", product: "MIS");

            Assert.True(Ui.WaitUntil(() => NetQty(view, "RELIANCE", "MIS") == reliance + 5 && NetQty(view, "HDFCBANK-EQ", "MIS") == hdfc - 2));
            Assert.Equal("Positions", Ui.Run(() => _main.m_DocMan.ActiveDocument.Text));
        }

        [Fact]
        public void ConvertingMisToCncMovesTheQuantity()
        {
            var view = OpenPositions();
            var form = OpenConvert(view, 6);
            int mis = NetQty(view, "RELIANCE", "MIS"), cnc = NetQty(view, "RELIANCE", "CNC");
            Ui.ClearMessages();

            Convert(form, "2");
            Assert.True(Ui.WaitForMessage("Converted 2 RELIANCE from MIS to CNC"));
            Assert.True(Ui.WaitUntil(() => NetQty(view, "RELIANCE", "MIS") == mis - 2 && NetQty(view, "RELIANCE", "CNC") == cnc + 2));
            // the convert window closes after a conversion it accepts
            Assert.True(Ui.Run(() => form.IsDisposed));
        }

        /// <summary>An empty, zero or too large quantity is refused before anything is sent.</summary>
        [Theory]
        [InlineData("", "Quantity cannot be null or empty")]
        [InlineData("0", "Quantity cannot be zero.")]
        [InlineData("+1", "Quantity cannot be greater than available intra-day quantity.")]
        [InlineData("+1", "Quantity cannot be greater than available intra-day quantity.", true)]
        public void AConversionOfAnEmptyZeroOrTooLargeQuantityIsRefused(string quantity, string message, bool inLots = false)
        {
            var view = OpenPositions();
            var form = OpenConvert(view, 3);
            // one more than the intraday quantity; 9 bought and 3 sold give 7
            if (quantity == "+1") quantity = (Ui.Run(() => (int)Position(view, "RELIANCE", "MIS").Cells["BuyQty"].Value - (int)Position(view, "RELIANCE", "MIS").Cells["SellQty"].Value) + 1).ToString();
            int mis = NetQty(view, "RELIANCE", "MIS");
            Ui.ClearMessages();

            // the flag is global, so its value is put back in finally whatever the conversion does
            bool wasInLots = Global.InLotsFlag;
            Global.InLotsFlag = inLots;
            try
            {
                Convert(form, quantity);
            }
            finally
            {
                Global.InLotsFlag = wasInLots;
            }
            // exactly one message, for the refusal alone
            Assert.StartsWith(message, Assert.Single(Ui.Messages));
            // a refused conversion leaves the window open and the net quantity unchanged
            Assert.False(Ui.Run(() => form.IsDisposed));
            Ui.Run(() => form.Close());
            Assert.Equal(mis, NetQty(view, "RELIANCE", "MIS"));
        }

        [Fact]
        public void HoldingsShowFromTheDataFile()
        {
            Ui.Run(() => Session.Call(_main, "mnuT1Holdings_Click", null, null));
            var view = Ui.Run(() => ctlDematHoldings.GetInstance(_main, _main.m_ctlData, false));

            Assert.True(Ui.WaitUntil(() => view.DematHoldingDataGridView.Rows.Count == 3));
            var rows = Ui.Run(() => view.DematHoldingDataGridView.Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["isin"].Value + " " + r.Cells["dh_trdSymbol"].Value + " " + r.Cells["dh_qty"].Value).ToList());
            Assert.Equal(new[] { "INE002A01018 RELIANCE-EQ 10", "INE467B01029 TCS-EQ 5", "INE009A01021 INFY-EQ 20" }, rows);
        }

        [Fact]
        public void APledgeIsAnsweredAndTheHoldingsReload()
        {
            Ui.Run(() => Session.Call(_main, "mnuT1Holdings_Click", null, null));
            var view = Ui.Run(() => ctlDematHoldings.GetInstance(_main, _main.m_ctlData, false));
            Assert.True(Ui.WaitUntil(() => view.DematHoldingDataGridView.Rows.Count == 3));
            // System.Convert is named in full, since Convert here is the helper above
            Func<int> pledged = () => Ui.Run(() => System.Convert.ToInt32(view.DematHoldingDataGridView.Rows.Cast<DataGridViewRow>()
                .Single(r => (string)r.Cells["isin"].Value == "INE467B01029").Cells["dh_pledgeQty"].Value));
            var before = pledged();
            Ui.OnDialog = form =>
            {
                // the Tag marks a form already filled, so a second sweep over it neither fills nor
                // clicks it again
                if (!(form is frmPledgeUnPledge) || form.Tag != null) return false;
                form.Tag = "filled";
                Session.Field<TextBox>(form, "txtBxQty").Text = "2";
                // clicked after this sweep, since the click ends in a message box of its own
                form.BeginInvoke((Action)(() => Session.Field<Button>(form, "btnSubmit").PerformClick()));
                return true;
            };
            try
            {
                // pledge then unpledge of the same 2 shares, ending at the starting pledged
                // quantity
                foreach (var (button, reply, after) in new[] { ("btnPledge_Click", "Pledged 2 shares", before + 2), ("btnUnpledge_Click", "Unpledged 2 shares", before) })
                {
                    Ui.ClearMessages();
                    Ui.Run(() =>
                    {
                        var row = view.DematHoldingDataGridView.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["isin"].Value == "INE467B01029");
                        view.DematHoldingDataGridView.ClearSelection();
                        row.Selected = true;
                    });
                    Ui.Run(() => Session.Call(view, button, null, EventArgs.Empty));
                    Assert.True(Ui.WaitForMessage(reply));
                    Assert.True(Ui.WaitUntil(() => pledged() == after));
                }
            }
            finally
            {
                // cleared so dialogs in later tests are not answered by this handler
                Ui.OnDialog = null;
            }
        }

        [Fact]
        public void TheFundViewShowsTheFunds()
        {
            Ui.Run(() => _main.mnuAccounts.PerformClick());
            var view = Ui.Run(() => CashPosition.GetInstance(_main, _main.m_ctlData));

            Assert.True(Ui.WaitUntil(() => view.dgvFundView.Rows.Count == 1));
            Assert.Equal("DEMO01", Ui.Run(() => view.dgvFundView.Rows[0].Cells["fv_ClientId"].Value));
            // compared as objects, so the cell must hold a double; an int or decimal 500000 would
            // not be equal
            Assert.Equal(500000.0, Ui.Run(() => view.dgvFundView.Rows[0].Cells["fv_CashDeposit"].Value));
            Assert.Equal("Fund View", Ui.Run(() => _main.m_DocMan.ActiveDocument.Text));
        }
    }
}
