/*
 * Presents a cascade of combo boxes for picking one tradable contract: exchange, normal or spread,
 * instrument name, symbol, expiry, strike and type, and finally the trading symbol. Each level's
 * items come from dictionaries on the main form, keyed by joining the earlier selections with
 * underscores. Setting a box's selected index raises its handler, which clears and refills the
 * boxes after it, so one choice ripples down the chain. Add, or Enter, passes the chosen trading
 * symbol to the owner the form was built for: a backtest control, an alert control, or a chart,
 * which the form then reloads. Escape closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using M4.DataFeed;
using Nevron.UI.WinForm.Controls;
using PiCHARTLib;

namespace M4.Forms
{
    /// <summary>
    /// Each constructor sets only one of _BackTest, _alerts and CtlChart. AddBtn_Click tests them
    /// in that order, so the constructor that was used decides where the selected symbol goes.
    /// </summary>
    public class frmSymbolSelectionAlertsBacktest : Form
    {
        /// <summary>
        /// Owner used when the form is opened from a backtest; its symbol and exchange text boxes
        /// receive the selection.
        /// </summary>
        private ctlBacktest _BackTest;

        /// <summary>
        /// Owner used when the form is opened from alerts; besides the symbol, its product-type
        /// list is rebuilt to suit the exchange.
        /// </summary>
        private ctlAlert _alerts;

        /// <summary>
        /// Owner used when the form is opened from a chart; choosing a new symbol resets the chart
        /// and reloads its data.
        /// </summary>
        internal ctlChart CtlChart;

        /// <summary>
        /// Source of every lookup table the combo handlers read: NormOrSpread, InstName, Symbols,
        /// TrdSymbols, Expiry, Strike, the token map and the contract dictionary.
        /// </summary>
        private frmMain _main;

        private IContainer components;

        private NUIPanel nuiPanel1;

        private Panel symPanel;

        internal ComboBox cboTrdSymbol;

        internal ComboBox cboSymbol;

        internal NButton AddBtn;

        internal ComboBox cboExpiry;

        internal ComboBox cboNormOrSpread;

        internal ComboBox cboStrike;

        internal ComboBox cboType;

        internal ComboBox cboInstName;

        internal ComboBox cboExng;

        /// <summary>
        /// Fills cboExng with display names from Global.ExchangeMap for each exchange in the user
        /// profile. The Contains check adds a name only once, even when several profile entries map
        /// to it. The other two constructors repeat this setup and differ only in which owner field
        /// they set.
        /// </summary>
        public frmSymbolSelectionAlertsBacktest(ctlBacktest backTest, frmMain frmMain)
        {
            this._main = frmMain;
            this._BackTest = backTest;
            this.InitializeComponent();
            FileInfo fileInfo = new FileInfo(Global.IconPath);
            if (fileInfo.Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            List<string>.Enumerator enumerator = UserProfile.Exchanges.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string current = enumerator.Current;
                if (!this.cboExng.Items.Contains(Global.ExchangeMap[current]))
                {
                    this.cboExng.Items.Add(Global.ExchangeMap[current]);
                }
            }
            // With KeyPreview on, the form's KeyDown sees Enter and Escape before the focused
            // combo box does, so Enter adds and Escape closes from any box.
            base.KeyPreview = true;
            this.KeyDown += this.frmSymbolSelectionAlertsBacktest_KeyDown;
            this.Focus();
        }

        /// <summary>
        /// Alert-owner variant; _BackTest and CtlChart stay null, so Add takes the alert branch.
        /// </summary>
        public frmSymbolSelectionAlertsBacktest(ctlAlert alerts, frmMain main)
        {
            this._alerts = alerts;
            this._main = main;
            this.InitializeComponent();
            FileInfo fileInfo = new FileInfo(Global.IconPath);
            if (fileInfo.Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            List<string>.Enumerator enumerator = UserProfile.Exchanges.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string current = enumerator.Current;
                if (!this.cboExng.Items.Contains(Global.ExchangeMap[current]))
                {
                    this.cboExng.Items.Add(Global.ExchangeMap[current]);
                }
            }
            base.KeyPreview = true;
            this.KeyDown += this.frmSymbolSelectionAlertsBacktest_KeyDown;
            this.Focus();
        }

        /// <summary>
        /// Chart-owner variant; _BackTest and _alerts stay null, so Add takes the chart-reload
        /// branch.
        /// </summary>
        public frmSymbolSelectionAlertsBacktest(ctlChart ctlChart, frmMain frmMain)
        {
            this.CtlChart = ctlChart;
            this._main = frmMain;
            this.InitializeComponent();
            FileInfo fileInfo = new FileInfo(Global.IconPath);
            if (fileInfo.Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            List<string>.Enumerator enumerator = UserProfile.Exchanges.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string current = enumerator.Current;
                if (!this.cboExng.Items.Contains(Global.ExchangeMap[current]))
                {
                    this.cboExng.Items.Add(Global.ExchangeMap[current]);
                }
            }
            base.KeyPreview = true;
            this.KeyDown += this.frmSymbolSelectionAlertsBacktest_KeyDown;
            this.Focus();
        }

        /// <summary>
        /// Rebuilds the strike list from a five-part key, for example "NFO_NORMAL_OPT_ABC_28MAR24"
        /// for exchange, segment, instrument, symbol and expiry. An unknown key leaves the list
        /// empty. Nothing happens while the symbol box is blank.
        /// </summary>
        private void PopulateStrikePrice()
        {
            if (this.cboSymbol.Text != "")
            {
                this.cboStrike.Items.Clear();
                if (this._main.Strike.ContainsKey(string.Concat(new string[]
                {
                    this.cboExng.Text,
                    "_",
                    this.cboNormOrSpread.Text,
                    "_",
                    this.cboInstName.Text,
                    "_",
                    this.cboSymbol.Text,
                    "_",
                    this.cboExpiry.Text
                })))
                {
                    this.cboStrike.Items.AddRange(this._main.Strike[string.Concat(new string[]
                    {
                        this.cboExng.Text,
                        "_",
                        this.cboNormOrSpread.Text,
                        "_",
                        this.cboInstName.Text,
                        "_",
                        this.cboSymbol.Text,
                        "_",
                        this.cboExpiry.Text
                    })].ToArray());
                }
                // ResetText clears any leftover strike text, so with no matching strikes the box
                // shows blank rather than a stale value.
                this.cboStrike.ResetText();
                if (this.cboStrike.Items.Count > 0)
                {
                    this.cboStrike.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Loads expiries from the four-part key exchange_segment_instrument_symbol and preselects
        /// the first one. Selecting it raises cboExpiry_SelectedIndexChanged, which fills strikes
        /// for options.
        /// </summary>
        private void PopulateExpiry()
        {
            if (this.cboSymbol.Text != "")
            {
                this.cboExpiry.Items.Clear();
                string key = string.Concat(new string[]
                {
                    this.cboExng.Text,
                    "_",
                    this.cboNormOrSpread.Text,
                    "_",
                    this.cboInstName.Text,
                    "_",
                    this.cboSymbol.Text
                });
                if (this._main.Expiry.ContainsKey(key))
                {
                    this.cboExpiry.Items.AddRange(this._main.Expiry[this.cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text].ToArray());
                }
                this.cboExpiry.ResetText();
                if (this.cboExpiry.Items.Count > 0)
                {
                    this.cboExpiry.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Runs when the normal/spread choice changes. It enables instrument and symbol, disables
        /// type, strike and expiry until an instrument calls for them, and reloads instrument names
        /// from the two-part key exchange_segment. SelectedText puts "CE" into the type box as text
        /// without choosing an index.
        /// </summary>
        private void PopulateInstrumentComboboxBasedOnExchange()
        {
            this.cboInstName.Enabled = true;
            this.cboSymbol.Enabled = true;
            this.cboType.Enabled = false;
            this.cboStrike.Enabled = false;
            this.cboExpiry.Enabled = false;
            this.cboType.ResetText();
            this.cboType.SelectedText = "CE";
            this.cboInstName.Items.Clear();
            this.cboSymbol.Items.Clear();
            if (this._main.InstName.ContainsKey(this.cboExng.Text + "_" + this.cboNormOrSpread.Text))
            {
                this.cboInstName.Items.AddRange(this._main.InstName[this.cboExng.Text + "_" + this.cboNormOrSpread.Text].ToArray());
            }
            // On NSE and BSE "EQ" is preferred over the first item. Any selection made here raises
            // cboInstName_SelectedIndexChanged, which loads the symbols.
            if (this.cboExng.Text == "NSE" || this.cboExng.Text == "BSE")
            {
                this.cboInstName.SelectedItem = "EQ";
            }
            else
            {
                if (this.cboInstName.Items.Count > 0)
                {
                    this.cboInstName.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Refills the segment list for the current exchange and selects index 0. Because the box
        /// is Sorted, that is the alphabetically first entry, and selecting it starts the
        /// instrument cascade.
        /// </summary>
        private void PopulateNormOrSpreadCombobox()
        {
            this.cboNormOrSpread.Items.Clear();
            if (this._main.NormOrSpread.ContainsKey(this.cboExng.Text))
            {
                this.cboNormOrSpread.Items.AddRange(this._main.NormOrSpread[this.cboExng.Text].ToArray());
            }
            this.cboNormOrSpread.SelectedIndex = 0;
        }

        /// <summary>
        /// Reloads trading symbols for the four-part key and preselects the first. For instrument
        /// names that start with FUT or OPT it also reloads expiries.
        /// </summary>
        private void FillTrdSymbolComboBox()
        {
            if (!(this.cboSymbol.Text == null || this.cboSymbol.Text.Trim() == ""))
            {
                this.cboTrdSymbol.Items.Clear();
                string key = string.Concat(new string[]
                {
                    this.cboExng.Text,
                    "_",
                    this.cboNormOrSpread.Text,
                    "_",
                    this.cboInstName.Text,
                    "_",
                    this.cboSymbol.Text
                });
                if (this._main.TrdSymbols.ContainsKey(key))
                {
                    this.cboTrdSymbol.Items.AddRange(this._main.TrdSymbols[this.cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text].ToArray());
                }
                if (this.cboTrdSymbol.Items.Count > 0)
                {
                    this.cboTrdSymbol.SelectedIndex = 0;
                }
                if (this.cboInstName.Text.StartsWith("FUT") || this.cboInstName.Text.StartsWith("OPT"))
                {
                    this.PopulateExpiry();
                }
            }
        }

        /// <summary>
        /// Empties and disables everything below the segment box. cboType's items are not cleared,
        /// because they are the fixed CE and PE entries added in InitializeComponent. The exchange
        /// and segment boxes are left alone.
        /// </summary>
        public void ClearAndDisablecbs()
        {
            this.cboInstName.Items.Clear();
            this.cboSymbol.Items.Clear();
            this.cboExpiry.Items.Clear();
            this.cboStrike.Items.Clear();
            this.cboTrdSymbol.Items.Clear();
            this.cboInstName.Enabled = false;
            this.cboSymbol.Enabled = false;
            this.cboExpiry.Enabled = false;
            this.cboType.Enabled = false;
            this.cboStrike.Enabled = false;
            this.cboTrdSymbol.Enabled = false;
        }

        /// <summary>
        /// A new exchange wipes the segment list and every box below it, then reloads segments.
        /// Selecting index 0 raises the segment handlers, which rebuild the instrument list. If the
        /// exchange has no segment entry, the whole chain stays empty and disabled.
        /// </summary>
        private void cboExng_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.cboExng.Text))
            {
                this.cboNormOrSpread.Items.Clear();
                this.ClearAndDisablecbs();
                if (this._main != null)
                {
                    if (this._main.NormOrSpread.ContainsKey(this.cboExng.Text))
                    {
                        this.cboNormOrSpread.Items.AddRange(this._main.NormOrSpread[this.cboExng.Text].ToArray());
                        if (this.cboNormOrSpread.Items.Count > 0)
                        {
                            this.cboNormOrSpread.Enabled = true;
                            this.cboNormOrSpread.SelectedIndex = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads symbols for exchange_segment_instrument. Selecting the first symbol raises
        /// cboSymbol_SelectedIndexChanged, which may fill trading symbols, expiries and, through
        /// the expiry handler, strikes. Only after that cascade has run does this method set which
        /// boxes are enabled for the instrument kind.
        /// </summary>
        private void cboInstName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.cboInstName.Text))
            {
                this.cboSymbol.Items.Clear();
                this.cboExpiry.Items.Clear();
                this.cboStrike.Items.Clear();
                this.cboExpiry.Enabled = false;
                this.cboStrike.Enabled = false;
                this.cboType.Enabled = false;
                string key = this.cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text;
                if (this._main.Symbols.ContainsKey(key))
                {
                    this.cboSymbol.Items.AddRange(this._main.Symbols[key].ToArray());
                    if (this.cboSymbol.Items.Count > 0)
                    {
                        this.cboSymbol.Enabled = true;
                        this.cboSymbol.SelectedIndex = 0;
                    }
                }
                // The tests use substring matches and run in order, so a name containing "OPT",
                // "IO" or "SO" takes the option branch even if it also contains "FUT". Setting the
                // type index to 0 raises cboType_SelectedIndexChanged when the index actually
                // changes, which rebuilds trading symbols from the seven-part key. Names that
                // match no branch keep whatever enabled state the symbol cascade left.
                if (this.cboInstName.Text.Contains("OPT") || this.cboInstName.Text.Contains("IO") || this.cboInstName.Text.Contains("SO"))
                {
                    this.cboStrike.Enabled = true;
                    this.cboType.Enabled = true;
                    this.cboExpiry.Enabled = true;
                    this.cboType.SelectedIndex = 0;
                }
                else
                {
                    if (this.cboInstName.Text.Contains("FUT") || this.cboInstName.Text.Contains("IF") || this.cboInstName.Text.Contains("SF"))
                    {
                        this.cboStrike.Enabled = false;
                        this.cboType.Enabled = false;
                        this.cboExpiry.Enabled = true;
                    }
                    else
                    {
                        if (this.cboInstName.Text.Contains("INDICES"))
                        {
                            this.cboStrike.Enabled = false;
                            this.cboExpiry.Enabled = false;
                            this.cboType.Enabled = false;
                        }
                        else
                        {
                            if (this.cboInstName.Text.Contains("UND"))
                            {
                                this.cboStrike.Enabled = false;
                                this.cboType.Enabled = false;
                                this.cboExpiry.Enabled = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One four-part key, such as "NFO_NORMAL_FUT_ABC", serves both the trading-symbol and the
        /// expiry lookups. Expiries load only for instruments whose name contains OPT or FUT.
        /// Selecting the first expiry raises the expiry handler.
        /// </summary>
        private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.cboSymbol.Text))
            {
                this.cboTrdSymbol.Items.Clear();
                this.cboExpiry.Items.Clear();
                this.cboStrike.Items.Clear();
                string key = this.cboExng.Text + "_" + this.cboNormOrSpread.Text + "_" + this.cboInstName.Text + "_" + this.cboSymbol.Text;
                if (this._main.TrdSymbols.ContainsKey(key))
                {
                    this.cboTrdSymbol.Items.AddRange(this._main.TrdSymbols[key].ToArray());
                }
                if (this.cboTrdSymbol.Items.Count > 0)
                {
                    this.cboTrdSymbol.Enabled = true;
                    this.cboTrdSymbol.SelectedIndex = 0;
                }
                if (this._main.Expiry.ContainsKey(key))
                {
                    if (this.cboInstName.Text.Contains("OPT") || this.cboInstName.Text.Contains("FUT"))
                    {
                        this.cboExpiry.Items.AddRange(this._main.Expiry[key].ToArray());
                        if (this.cboExpiry.Items.Count > 0)
                        {
                            this.cboExpiry.Enabled = true;
                            this.cboExpiry.SelectedIndex = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For options, reloads strikes for the chosen expiry and resets the type to its first
        /// entry. It then reads month and year from fixed positions of the expiry text, which must
        /// be at least seven characters long. For "28MAR24", month is "MAR" and year is "24". For
        /// futures on symbol "abc" this builds "ABC24MARFUT" and selects it in the trading-symbol
        /// box when that exact item exists.
        /// </summary>
        private void cboExpiry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.cboExpiry.Text))
            {
                if (this.cboInstName.Text.Contains("OPT"))
                {
                    this.cboStrike.Items.Clear();
                    string key = string.Concat(new string[]
                    {
                        this.cboExng.Text,
                        "_",
                        this.cboNormOrSpread.Text,
                        "_",
                        this.cboInstName.Text,
                        "_",
                        this.cboSymbol.Text,
                        "_",
                        this.cboExpiry.Text
                    });
                    this.cboStrike.Items.AddRange(this._main.Strike[key].ToArray());
                    if (this.cboStrike.Items.Count > 0)
                    {
                        this.cboStrike.Enabled = true;
                        this.cboStrike.SelectedIndex = 0;
                    }
                    this.cboType.SelectedIndex = 0;
                    this.cboType.Enabled = true;
                }
                string month = this.cboExpiry.Text.Substring(2, 3);
                string year = this.cboExpiry.Text.Substring(5, 2);
                if (this.cboInstName.Text.Contains("FUT"))
                {
                    string futureSymbol = this.cboSymbol.Text + year + month + "FUT";
                    futureSymbol = futureSymbol.ToUpper();
                    if (this.cboTrdSymbol.Items.Contains(futureSymbol))
                    {
                        this.cboTrdSymbol.Text = futureSymbol;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the seven-part key, for example "NFO_NORMAL_OPT_ABC_28MAR24_100_CE", and reloads
        /// trading symbols whose key equals it. Dictionary keys are unique, so AddRange runs at
        /// most once. Any exception is caught and discarded, which leaves the trading-symbol list
        /// however far it had been rebuilt.
        /// </summary>
        private void cboStrike_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string key = string.Concat(new string[]
                {
                    this.cboExng.Text,
                    "_",
                    this.cboNormOrSpread.Text,
                    "_",
                    this.cboInstName.Text,
                    "_",
                    this.cboSymbol.Text,
                    "_",
                    this.cboExpiry.Text,
                    "_",
                    this.cboStrike.Text,
                    "_",
                    this.cboType.Text
                });
                this.cboTrdSymbol.Items.Clear();
                Dictionary<string, List<string>> trdSymbols = this._main.TrdSymbols;
                foreach (string current in trdSymbols.Keys)
                {
                    if (current == key)
                    {
                        this.cboTrdSymbol.Items.AddRange(trdSymbols[key].ToArray());
                    }
                }
                if (this.cboTrdSymbol.Items.Count > 0)
                {
                    this.cboTrdSymbol.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same rebuild as the strike handler: a change of option type swaps the seven-part key's
        /// last part, for example CE to PE, and repicks the trading symbol.
        /// </summary>
        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string key = string.Concat(new string[]
                {
                    this.cboExng.Text,
                    "_",
                    this.cboNormOrSpread.Text,
                    "_",
                    this.cboInstName.Text,
                    "_",
                    this.cboSymbol.Text,
                    "_",
                    this.cboExpiry.Text,
                    "_",
                    this.cboStrike.Text,
                    "_",
                    this.cboType.Text
                });
                this.cboTrdSymbol.Items.Clear();
                Dictionary<string, List<string>> trdSymbols = this._main.TrdSymbols;
                foreach (string current in trdSymbols.Keys)
                {
                    if (current == key)
                    {
                        this.cboTrdSymbol.Items.AddRange(trdSymbols[key].ToArray());
                    }
                }
                if (this.cboTrdSymbol.Items.Count > 0)
                {
                    this.cboTrdSymbol.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The segment box also has a TextChanged handler. A selection that changes the text runs
        /// both handlers, and each rebuilds cboInstName, so whichever runs last decides that list.
        /// </summary>
        private void cboNormOrSpread_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.PopulateInstrumentComboboxBasedOnExchange();
        }

        /// <summary>
        /// Stops at the first matching item. If none matches, the current trading-symbol selection
        /// is left as it is. The strike text is used untrimmed, and the type suffix is compared
        /// case-sensitively against the uppercased type.
        /// </summary>
        private void BankniftyWeeklynMonthlyContractFix()
        {
            // The last five characters of the expiry are read as month (3) then year (2).
            // "28MAR24" gives yearMonth "24MAR". With strike 100 and type CE, the first item of at
            // most 21 characters that contains "24MAR100" and ends in "CE" gets selected.
            string month = this.cboExpiry.Text.Substring(this.cboExpiry.Text.Length - 5, 3);
            string yearMonth = this.cboExpiry.Text.Substring(this.cboExpiry.Text.Length - 2, 2) + month;
            foreach (string item in this.cboTrdSymbol.Items)
            {
                if (item.Length <= 21 && item.Contains((yearMonth + this.cboStrike.Text).ToUpper()) && item.Substring(item.Length - 2).Equals(this.cboType.Text.ToUpper()))
                {
                    this.cboTrdSymbol.SelectedItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Parses the date with Convert.ToDateTime. If the date's month differs from the current
        /// month, the result is 5. Otherwise it counts the Thursdays from day 1 through the date's
        /// day of the current month and year. Only the month is compared, so a date in the same
        /// month of another year is counted against this year's calendar.
        /// </summary>
        private int FindIndexOfExpiryDate(string date)
        {
            DateTime dateTime = Convert.ToDateTime(date);
            int day = dateTime.Day;
            int month = dateTime.Month;
            DateTime now = DateTime.Now;
            int result;
            if (now.Month != month)
            {
                result = 5;
            }
            else
            {
                int thursdayCount = 0;
                // Counts days 1 through day inclusive. For example, if the 1st is a Thursday and
                // the date is the 15th, the Thursdays fall on the 1st, 8th and 15th, giving 3.
                for (int i = 0; i < day; i++)
                {
                    DateTime dateTime2 = new DateTime(now.Year, now.Month, i + 1);
                    if (dateTime2.DayOfWeek == DayOfWeek.Thursday)
                    {
                        thursdayCount++;
                    }
                }
                result = thursdayCount;
            }
            return result;
        }

        /// <summary>
        /// All eight combo boxes route KeyPress here, so every box gets the same type-ahead from
        /// AutoSearch.
        /// </summary>
        private void cboSymbol_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (sender is ComboBox)
            {
                this.AutoSearch(sender as ComboBox, e, false);
            }
        }

        /// <summary>
        /// Type-ahead search. Backspace with the caret at position 0 or 1 clears the whole text;
        /// otherwise backspace is left to the box's default handling. Any other key forms a search
        /// string, which is the full text plus the key when nothing is highlighted, or the text
        /// before the caret plus the key. FindString matches an item by prefix without regard to
        /// case.
        /// </summary>
        public void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
            string searchString = "";
            if (e.KeyChar == '\b')
            {
                if (xcb.SelectionStart <= 1)
                {
                    xcb.Text = "";
                }
            }
            else
            {
                if (xcb.Text.Length >= xcb.SelectionStart && xcb.SelectionStart >= 0)
                {
                    if (xcb.SelectionLength == 0)
                    {
                        searchString = xcb.Text + e.KeyChar.ToString();
                    }
                    else
                    {
                        // Example: the text is "ABC" with the caret after "AB" and "C"
                        // highlighted. Typing 'D' searches "ABD", so the highlighted completion is
                        // replaced rather than extended.
                        searchString = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar.ToString();
                    }
                    // On a match the item is selected and its unmatched tail is highlighted; a
                    // length of the full text simply runs the highlight to the end. Handled is set
                    // whether or not a match was found, so a key that matches nothing is dropped
                    // and never reaches the box.
                    int index = xcb.FindString(searchString);
                    if (index != -1)
                    {
                        xcb.SelectedText = "";
                        xcb.SelectedIndex = index;
                        xcb.SelectionStart = searchString.Length;
                        xcb.SelectionLength = xcb.Text.Length;
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when a trading symbol is selected; otherwise the form stays open. The backtest
        /// branch copies exchange and symbol into the owner, shows the symbol on its button, and
        /// closes.
        /// </summary>
        private void AddBtn_Click(object sender, EventArgs e)
        {
            if (this._BackTest != null)
            {
                if (this.cboTrdSymbol.SelectedItem != null)
                {
                    this._BackTest.txtSymbol.Clear();
                    this._BackTest.txtExchange.Text = this.cboExng.SelectedItem.ToString();
                    this._BackTest.txtSymbol.Text = this.cboTrdSymbol.SelectedItem.ToString();
                    this._BackTest.btnSymbolBackTestAdd.Text = this._BackTest.txtSymbol.Text.Trim();
                    base.Close();
                }
            }
            else
            {
                if (this._alerts != null)
                {
                    if (this.cboTrdSymbol.SelectedItem != null)
                    {
                        this._alerts.txtSymbol.Clear();
                        this._alerts.ExchangeTextBox.Text = this.cboExng.SelectedItem.ToString();
                        this._alerts.txtSymbol.Text = this.cboTrdSymbol.SelectedItem.ToString();
                        this._alerts.btnAlertSelectSymbol.Text = this._alerts.txtSymbol.Text.Trim();
                        // Exchanges whose name contains MCX, NFO, BFO or CDS get MIS and NRML. All
                        // others get MIS and CNC. In both cases the first entry is preselected.
                        if (this.cboExng.SelectedItem.ToString().Contains("MCX") || this.cboExng.SelectedItem.ToString().Contains("NFO") || this.cboExng.SelectedItem.ToString().Contains("BFO") || this.cboExng.SelectedItem.ToString().Contains("CDS"))
                        {
                            this._alerts.ProdTypeCb.Items.Clear();
                            this._alerts.ProdTypeCb.Items.Add("MIS");
                            this._alerts.ProdTypeCb.Items.Add("NRML");
                            this._alerts.ProdTypeCb.SelectedIndex = 0;
                        }
                        else
                        {
                            this._alerts.ProdTypeCb.Items.Clear();
                            this._alerts.ProdTypeCb.Items.Add("MIS");
                            this._alerts.ProdTypeCb.Items.Add("CNC");
                            this._alerts.ProdTypeCb.SelectedIndex = 0;
                        }
                        base.Close();
                    }
                }
                else
                {
                    if (this.CtlChart != null)
                    {
                        // Splitting with an empty separator array splits on whitespace. For a
                        // chart title such as "ABC 5 Min", the first token is the current symbol,
                        // the second-to-last is the bar size, and the last is the interval word.
                        string[] intervalstr = this.CtlChart.document.Text.Split(new char[0]);
                        string text = this.cboTrdSymbol.Text;
                        Contract contract = this.CtlChart._contract;
                        // A title's first token cannot contain spaces, so for index series the
                        // chosen name is stripped of whitespace before it is compared with that
                        // token.
                        if (this.CtlChart._contract.StrSeries == "INDEX")
                        {
                            text = Regex.Replace(text, "\\s", "");
                        }
                        // Re-selecting the symbol already on the chart only shows a warning and
                        // returns focus to the symbol box; the form stays open.
                        if (intervalstr[0] == text)
                        {
                            MessageBox.Show("You are fetching the same scrip.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            this.cboSymbol.Select();
                        }
                        else
                        {
                            if (this.cboTrdSymbol.SelectedItem == null)
                            {
                                return;
                            }
                            // Clears pivot and drawing state before the reload. ChangeScripFlag
                            // stays set for the whole reload and is cleared at its end.
                            this.CtlChart._changedchart = -1;
                            this.CtlChart.pivotCalculate = -1.0;
                            this.CtlChart.pivotdrawn = false;
                            this.CtlChart.Camarilladraw = false;
                            this.CtlChart.WoodiePivotdraw = false;
                            this.CtlChart.FibonacciPivotdraw = false;
                            this.CtlChart.ChangeScripFlag = true;
                            this.CtlChart.MultiframeFlag = false;
                            this.CtlChart.CheckDaySepnPivot();
                            // When the chart has indicators or trendlines, the template is saved
                            // before the line lists are cleared. ApplyTemplateMtFnViewScrip is
                            // called with the earlier contract once the new data has loaded.
                            if (this.CtlChart.addedIndicatorMap.Count != 0 || this.CtlChart.StockChartX1.GetObjectEndRecord(ObjectType.Trendline, "key") > 0)
                            {
                                this._main.SaveTemplateMtFnViewScrip();
                                this.CtlChart.m_horzLines.Clear();
                                this.CtlChart.m_vertLines.Clear();
                            }
                            this.CtlChart.IndexPriceStyle();
                            // Looks up the contract for the symbol still shown, before m_Symbol is
                            // replaced, and drops its watch and subscriptions under the key
                            // exchange_token. Moving this after the reassignment would unsubscribe
                            // the new symbol instead.
                            Contract contract2 = this.CtlChart.m_ctlData.ReturnContractGivenExcgAndTrdSymbol(this.CtlChart._contract.Exchange, this.CtlChart.m_Symbol);
                            if (contract2 != null)
                            {
                                string clsKey = contract2.Exchange + "_" + contract2.Token;
                                this.CtlChart.m_ctlData.RemoveSymbolWatch(clsKey, this.CtlChart);
                                this.CtlChart.m_ctlData.RemoveAllsubscriptionsChart(clsKey);
                            }
                            this.CtlChart.exchange = this.cboExng.SelectedItem.ToString();
                            this.CtlChart.m_Symbol = this.cboTrdSymbol.SelectedItem.ToString();
                            // These are token matches through LINQ Contains on the split array,
                            // not substring tests. With "ABC 5 Min", Minutely is chosen and
                            // m_BarSize becomes 5. Daily, Weekly and Monthly use bar size 1 and
                            // the month-based day count. If no interval word matches, the previous
                            // periodicity and bar size remain.
                            if (intervalstr.Contains("Min"))
                            {
                                this.CtlChart.m_Periodicity = DataManager.Periodicity.Minutely;
                                this.CtlChart.m_BarSize = Convert.ToInt32(intervalstr[intervalstr.Length - 2]);
                                this.CtlChart.ChartDays = this.CtlChart.localvardays;
                            }
                            else
                            {
                                if (intervalstr.Contains("Hour"))
                                {
                                    this.CtlChart.m_Periodicity = DataManager.Periodicity.Hourly;
                                    this.CtlChart.m_BarSize = Convert.ToInt32(intervalstr[intervalstr.Length - 2]);
                                    this.CtlChart.ChartDays = this.CtlChart.localvardays;
                                }
                                else
                                {
                                    if (intervalstr.Contains("Daily"))
                                    {
                                        this.CtlChart.m_Periodicity = DataManager.Periodicity.Daily;
                                        this.CtlChart.m_BarSize = 1;
                                        this.CtlChart.ChartDays = this.CtlChart.Localvarmonths;
                                    }
                                    else
                                    {
                                        if (intervalstr.Contains("Weekly"))
                                        {
                                            this.CtlChart.m_Periodicity = DataManager.Periodicity.Weekly;
                                            this.CtlChart.m_BarSize = 1;
                                            this.CtlChart.ChartDays = this.CtlChart.Localvarmonths;
                                        }
                                        else
                                        {
                                            if (intervalstr.Contains("Monthly"))
                                            {
                                                this.CtlChart.m_Periodicity = DataManager.Periodicity.Monthly;
                                                this.CtlChart.m_BarSize = 1;
                                                this.CtlChart.ChartDays = this.CtlChart.Localvarmonths;
                                            }
                                        }
                                    }
                                }
                            }
                            this.CtlChart.m_Bars = 0;
                            this.CtlChart.InitChartForm();
                            // Data is requested here only when CAsync is false; otherwise the form
                            // closes right after InitChartForm.
                            if (!this.CtlChart.CAsync)
                            {
                                this.CtlChart.RealTimeUpdates = false;
                                // Places the loading label slightly left of centre. For a width of
                                // 800, half is 400 and 10% of that is 40, so x is 360.
                                int labelX = this.CtlChart.StockChartX1.Width / 2 - 10 * (this.CtlChart.StockChartX1.Width / 2) / 100;
                                // Daily, weekly and monthly labels show only the symbol and
                                // interval word. Intraday labels add bar size and days, as in
                                // "Requesting...ABC 5 Min 10 Days" when ChartDays is 10.
                                if (this.CtlChart.m_Periodicity == DataManager.Periodicity.Daily || this.CtlChart.m_Periodicity == DataManager.Periodicity.Monthly || this.CtlChart.m_Periodicity == DataManager.Periodicity.Weekly)
                                {
                                    this.CtlChart.lblLoading.Text = "Requesting..." + this.CtlChart.m_Symbol + " " + intervalstr[intervalstr.Length - 1];
                                }
                                else
                                {
                                    this.CtlChart.lblLoading.Text = string.Concat(new object[]
                                    {
                                        "Requesting...",
                                        this.CtlChart.m_Symbol,
                                        " ",
                                        this.CtlChart.m_BarSize,
                                        " ",
                                        intervalstr[intervalstr.Length - 1],
                                        " ",
                                        this.CtlChart.ChartDays,
                                        " Days"
                                    });
                                }
                                this.CtlChart.lblLoading.Location = new Point(labelX, 150);
                                this.CtlChart.lblLoading.Visible = true;
                                // The label and status are shown before InitRTChart is called and
                                // cleared as soon as it returns.
                                this._main.ShowStatus(this.CtlChart.lblLoading.Text, Color.Black);
                                this.CtlChart.InitRTChart();
                                this.CtlChart.lblLoading.Visible = false;
                                this._main.ShowStatus("");
                                this.RestoreChartSettings();
                                this.CtlChart.ChangeChartName();
                                if (this._main.AppSettings.ChartColorSettings.FloatingToolbar)
                                {
                                    this.CtlChart.ToolbarChartMenu.Location = new Point(5, 20);
                                    this.CtlChart.ToolbarMenuLocation();
                                }
                                this.CtlChart.TemplatePath();
                                // The template is reapplied when the drawings directory exists or
                                // the chart has trendlines, using the contract object read at the
                                // start of this branch.
                                if (Directory.Exists(this._main.Pathdrawing) || this.CtlChart.StockChartX1.GetObjectEndRecord(ObjectType.Trendline, "key") > 0)
                                {
                                    this._main.ApplyTemplateMtFnViewScrip(contract);
                                }
                                this.CtlChart.ChartChange = false;
                                this.CtlChart.ChangeScripFlag = false;
                            }
                            base.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the default template only when the settings enable it. ChartFeature and
        /// RestoreDaySepnPivot always run, the second matching the CheckDaySepnPivot call made
        /// before the reload.
        /// </summary>
        private void RestoreChartSettings()
        {
            this.CtlChart.EnableDefTemp = this._main.AppSettings.ChartColorSettings.DefaultTemplate;
            if (this.CtlChart.EnableDefTemp)
            {
                this.CtlChart.ApplyTemplate();
                this._main.UpdateStyle(true);
            }
            this.CtlChart.ChartFeature();
            this.CtlChart.RestoreDaySepnPivot();
        }

        /// <summary>
        /// Enter clicks Add and suppresses the key press, so the focused combo box does not also
        /// handle it. Escape closes the form. Other keys pass through untouched.
        /// </summary>
        private void frmSymbolSelectionAlertsBacktest_KeyDown(object sender, KeyEventArgs e)
        {
            Keys keyCode = e.KeyCode;
            if (keyCode != Keys.Return)
            {
                if (keyCode == Keys.Escape)
                {
                    base.Close();
                }
            }
            else
            {
                this.AddBtn.PerformClick();
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Rebuilds the instrument list for exchange_segment, skipping any entry exactly equal to
        /// "INDEX". For MCX with segment NORMAL, only names starting with FUT or OPT are kept. On
        /// NSE "EQ" is chosen by setting the text when that item exists; on other exchanges the
        /// first item is selected.
        /// </summary>
        private void cboNormOrSpread_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.cboExng.Text))
            {
                this.ClearAndDisablecbs();
                if (this._main.InstName.ContainsKey(this.cboExng.Text + "_" + this.cboNormOrSpread.Text))
                {
                    string[] array = this._main.InstName[this.cboExng.Text + "_" + this.cboNormOrSpread.Text].ToArray();
                    for (int i = 0; i < array.Length; i++)
                    {
                        string text = array[i];
                        if (!text.Equals("INDEX"))
                        {
                            if (this.cboExng.Text.Equals("MCX") && this.cboNormOrSpread.Text.Equals("NORMAL"))
                            {
                                if (text.StartsWith("FUT") || text.StartsWith("OPT"))
                                {
                                    this.cboInstName.Items.Add(text);
                                }
                            }
                            else
                            {
                                this.cboInstName.Items.Add(text);
                            }
                        }
                    }
                    if (this.cboInstName.Items.Count > 0)
                    {
                        this.cboInstName.Enabled = true;
                        if (this.cboExng.Text == Obbetro.Exchange.NSE.ToString())
                        {
                            if (this.cboInstName.Items.Contains("EQ"))
                            {
                                this.cboInstName.Text = "EQ";
                            }
                        }
                        else
                        {
                            this.cboInstName.SelectedIndex = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the selected trading symbol in the exchange's token map, then uses the value
        /// found as the key into ContractDictionary. When a contract is found for a futures or
        /// options instrument, the expiry, strike and type boxes are set to the contract's values,
        /// but only for values already in their lists. This keeps the upper boxes consistent with a
        /// trading symbol picked directly.
        /// </summary>
        private void cboTrdSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            string trdsymbol = this._main.TradingSymbolTokenMapDictionary[this.cboExng.Text][this.cboTrdSymbol.Text];
            string exchange = this.cboExng.Text;
            Contract contract = null;
            if (this._main.ContractDictionary.ContainsKey(exchange) && this._main.ContractDictionary[exchange].ContainsKey(trdsymbol))
            {
                contract = this._main.ContractDictionary[exchange][trdsymbol];
            }
            if (contract != null)
            {
                if (this.cboInstName.Text.Contains("FUT") || this.cboInstName.Text.Contains("OPT"))
                {
                    if (this.cboExpiry.Items.Contains(contract.StrExpiryDate))
                    {
                        this.cboExpiry.Text = contract.StrExpiryDate;
                    }
                    if (contract.StrInstType.Contains("OPT"))
                    {
                        string strike = contract.StrikePrice;
                        if (this.cboStrike.Items.Contains(strike))
                        {
                            this.cboStrike.Text = strike;
                        }
                        if (this.cboType.Items.Contains(contract.StrOptionType))
                        {
                            this.cboType.Text = contract.StrOptionType;
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Only cboType gets fixed items, CE and PE. Every combo shares one
        /// KeyPress handler. cboNormOrSpread is Sorted, so index 0 is the alphabetically first
        /// segment rather than the first in dictionary order. cboTrdSymbol alone has no
        /// AutoCompleteMode set.
        /// </summary>
        private void InitializeComponent()
        {
            this.nuiPanel1 = new NUIPanel();
            this.symPanel = new Panel();
            this.cboExpiry = new ComboBox();
            this.cboNormOrSpread = new ComboBox();
            this.cboTrdSymbol = new ComboBox();
            this.cboStrike = new ComboBox();
            this.cboType = new ComboBox();
            this.cboSymbol = new ComboBox();
            this.cboInstName = new ComboBox();
            this.cboExng = new ComboBox();
            this.AddBtn = new NButton();
            ((Control)this.nuiPanel1).SuspendLayout();
            this.symPanel.SuspendLayout();
            base.SuspendLayout();
            ((Control)this.nuiPanel1).Controls.Add(this.symPanel);
            ((Control)this.nuiPanel1).Controls.Add(this.AddBtn);
            ((Control)this.nuiPanel1).Dock = DockStyle.Top;
            ((Control)this.nuiPanel1).Location = new Point(0, 0);
            ((Control)this.nuiPanel1).Name = "nuiPanel1";
            ((Control)this.nuiPanel1).Size = new Size(799, 141);
            ((Control)this.nuiPanel1).TabIndex = 54;
            ((Control)this.nuiPanel1).Text = "nuiPanel1";
            this.symPanel.Controls.Add(this.cboExpiry);
            this.symPanel.Controls.Add(this.cboNormOrSpread);
            this.symPanel.Controls.Add(this.cboTrdSymbol);
            this.symPanel.Controls.Add(this.cboStrike);
            this.symPanel.Controls.Add(this.cboType);
            this.symPanel.Controls.Add(this.cboSymbol);
            this.symPanel.Controls.Add(this.cboInstName);
            this.symPanel.Controls.Add(this.cboExng);
            this.symPanel.Location = new Point(9, 21);
            this.symPanel.Name = "symPanel";
            this.symPanel.Size = new Size(697, 25);
            this.symPanel.TabIndex = 73;
            this.cboExpiry.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cboExpiry.Font = new Font("Open Sans", 9f);
            this.cboExpiry.Location = new Point(304, 0);
            this.cboExpiry.Name = "cboExpiry";
            this.cboExpiry.Size = new Size(90, 25);
            this.cboExpiry.TabIndex = 59;
            this.cboExpiry.SelectedIndexChanged += this.cboExpiry_SelectedIndexChanged;
            this.cboExpiry.KeyPress += this.cboSymbol_KeyPress;
            this.cboNormOrSpread.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cboNormOrSpread.Dock = DockStyle.Left;
            this.cboNormOrSpread.Font = new Font("Open Sans", 9f);
            this.cboNormOrSpread.Location = new Point(50, 0);
            this.cboNormOrSpread.Name = "cboNormOrSpread";
            this.cboNormOrSpread.Size = new Size(75, 25);
            this.cboNormOrSpread.Sorted = true;
            this.cboNormOrSpread.TabIndex = 52;
            this.cboNormOrSpread.SelectedIndexChanged += this.cboNormOrSpread_SelectedIndexChanged;
            this.cboNormOrSpread.TextChanged += this.cboNormOrSpread_TextChanged;
            this.cboNormOrSpread.KeyPress += this.cboSymbol_KeyPress;
            this.cboTrdSymbol.Dock = DockStyle.Right;
            this.cboTrdSymbol.Font = new Font("Open Sans", 9f);
            this.cboTrdSymbol.Location = new Point(510, 0);
            this.cboTrdSymbol.Name = "cboTrdSymbol";
            this.cboTrdSymbol.Size = new Size(187, 25);
            this.cboTrdSymbol.TabIndex = 58;
            this.cboTrdSymbol.SelectedIndexChanged += this.cboTrdSymbol_SelectedIndexChanged;
            this.cboTrdSymbol.KeyPress += this.cboSymbol_KeyPress;
            this.cboStrike.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cboStrike.Font = new Font("Open Sans", 9f);
            this.cboStrike.Location = new Point(439, 0);
            this.cboStrike.Name = "cboStrike";
            this.cboStrike.Size = new Size(70, 25);
            this.cboStrike.TabIndex = 56;
            this.cboStrike.SelectedIndexChanged += this.cboStrike_SelectedIndexChanged;
            this.cboStrike.KeyPress += this.cboSymbol_KeyPress;
            this.cboType.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cboType.Font = new Font("Open Sans", 9f);
            this.cboType.Items.AddRange(new object[]
            {
                "CE",
                "PE"
            });
            this.cboType.Location = new Point(394, 0);
            this.cboType.Name = "cboType";
            this.cboType.Size = new Size(45, 25);
            this.cboType.TabIndex = 55;
            this.cboType.SelectedIndexChanged += this.cboType_SelectedIndexChanged;
            this.cboType.KeyPress += this.cboSymbol_KeyPress;
            this.cboSymbol.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cboSymbol.Font = new Font("Open Sans", 9f);
            this.cboSymbol.Location = new Point(200, 0);
            this.cboSymbol.Name = "cboSymbol";
            this.cboSymbol.Size = new Size(105, 25);
            this.cboSymbol.TabIndex = 54;
            this.cboSymbol.SelectedIndexChanged += this.cboSymbol_SelectedIndexChanged;
            this.cboSymbol.KeyPress += this.cboSymbol_KeyPress;
            this.cboInstName.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cboInstName.Font = new Font("Open Sans", 9f);
            this.cboInstName.Location = new Point(125, 0);
            this.cboInstName.Name = "cboInstName";
            this.cboInstName.Size = new Size(75, 25);
            this.cboInstName.TabIndex = 53;
            this.cboInstName.SelectedIndexChanged += this.cboInstName_SelectedIndexChanged;
            this.cboInstName.KeyPress += this.cboSymbol_KeyPress;
            this.cboExng.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cboExng.Dock = DockStyle.Left;
            this.cboExng.Font = new Font("Open Sans", 9f);
            this.cboExng.Location = new Point(0, 0);
            this.cboExng.Name = "cboExng";
            this.cboExng.Size = new Size(50, 25);
            this.cboExng.TabIndex = 51;
            this.cboExng.SelectedIndexChanged += this.cboExng_SelectedIndexChanged;
            this.cboExng.KeyPress += this.cboSymbol_KeyPress;
            ((Control)this.AddBtn).Location = new Point(712, 21);
            ((Control)this.AddBtn).Name = "AddBtn";
            ((Control)this.AddBtn).Size = new Size(75, 25);
            ((Control)this.AddBtn).TabIndex = 72;
            ((Control)this.AddBtn).Text = "Add";
            this.AddBtn.UseVisualStyleBackColor = false;
            ((Control)this.AddBtn).Click += this.AddBtn_Click;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(799, 75);
            base.Controls.Add(this.nuiPanel1);
            base.MaximizeBox = false;
            base.MaximumSize = new Size(815, 114);
            base.MinimizeBox = false;
            base.Name = "frmSymbolSelectionAlertsBacktest";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Symbol";
            ((Control)this.nuiPanel1).ResumeLayout(false);
            this.symPanel.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
