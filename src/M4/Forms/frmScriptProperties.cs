/*
 * Shows one contract's properties as a read-only two-column grid in a dialog that has at most one
 * live instance at a time. GetInstance saves the main form in a static field, disposes any earlier
 * window that is still alive, and builds a new one whose constructor makes that main form its
 * owner. On Load, FetchScripProperties looks the contract up again in the main form's
 * NewContractDictionary by exchange and numeric token. SecurityInfo turns the found contract into
 * key/value pairs, and each key with a label in _propertyDisplayMap becomes a grid row. Escape
 * hides the window and clears the static instance, so the next GetInstance call builds a fresh
 * one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Obbetro;
using M4.DataFeed;

namespace M4.Forms
{
    public partial class frmScriptProperties : Form
    {

        /// <summary>
        /// The window last handed out by GetInstance; it is null before the first call and again
        /// after Escape.
        /// </summary>
        private static frmScriptProperties _instance;
        /// <summary>
        /// Static and assigned by GetInstance before the constructor runs, because both the
        /// constructor (for Owner) and FetchScripProperties (for the contract lookup) read it.
        /// </summary>
        private static frmMain main;
        /// <summary>
        /// Only its Exchange and Token1 are read, and they serve as keys to find the current
        /// contract in the main form's dictionary.
        /// </summary>
        private readonly NewContract _contract;

        /// <summary>
        /// Turns SecurityInfo keys into row labels. Keys missing from this map are skipped when
        /// rows are filled, except "expiry", which is indexed directly. Rows appear in the order
        /// SecurityInfo's dictionary enumerates them, not in the order of this list.
        /// </summary>
        private readonly Dictionary<string, string> _propertyDisplayMap = new Dictionary<string, string>
        {
            {"trading_symbol","Trading symbol"},
            {"tick_size","Tick size"},
            {"symbol","Symbol"},
            {"strike","Strike"},
            {"series","Series"},
            {"instrument_name","Intrument Name"},
            {"precision","Precision"},
            {"option_type","Option type"},
            {"open_interest","Open interest"},
            {"multiplier","Multiplier"},
            {"lower_circuit_limit","Lower circuit limit"},
            {"isin","Isin"},
            {"instrument_token","Token"},
            {"higher_circuit_limit","Higher circuit limit"},
            {"expiry","Expiry"},
            {"exchange","Exchange"},
            {"close_price","Close price"},
            {"change_in_oi","Change in oi"},
            {"board_lot_quantity","Board lot qty"},
            {"max_single_qty","Max single qty"},
            {"tradable","Tradeble"},
            {"is_index","Is index"},
            {"raw_tick_size","Raw tick size"},
            {"display_name","Display name"},
            {"company_name","Company name"},
            {"circuit_rating","Circuit rating"},
            {"comments","Comments"},
            {"price_denominator","Price denominator"},
            {"price_numerator","Price numerator"},
            {"max_order_size","Max order size"},
            {"list_date","List date"},
            {"issue_start_date","Issue start date"},
            {"issue_rate","Issue rate"},
            {"instrument_type","Instrument type"},
            {"freeze","Freeze"},
            {"raw_expiry","Raw expiry"},
            {"underlying_token","Underlying token"},
            {"expiry_string","Expiry string"},
            {"local_update_time","Local update time"},
            {"market_type","Market type"},
            {"price_units","Price units"},
            {"qty_unit","Qty unit"},
            {"last_trading_date","Last trading date"},
            {"tender_period_end_date","Tender period end date"},
            {"delivery_start_date","Delivery start date"},
            {"price_quotation","Price quotation"},
            {"general_denominator","General denominator"},
            {"tender_period_start_date","Tender period start date"},
            {"delivery_units","Delivery units"},
            {"delivery_end_date","Delivery end date"},
            {"trading_unit_factor","Trading unit factor"},
            {"delivery_unit_factor","Delivery unit factor"},
            {"book_closure_end_date","Book closure end date"},
            {"book_closure_start_date","Book closure start date"},
            {"no_delivery_date_end","No delivery date end"},
            {"no_delivery_date_start","No delivery date start"},
            {"re_admission_date","Re admission date"},
            {"record_date","Record date"},
            {"warning","Warning"},
            {"dpr","DPR"},
            {"trade_to_trade","Trade to trade"}
        };


        /// <summary>
        /// Private, so windows are created only through GetInstance, which sets main first.
        /// </summary>
        private frmScriptProperties(NewContract contract)
        {
            // Ownership must be set before InitializeComponent, and it depends on the static main
            // field already holding the caller's form.
            Owner = main;
            _contract = contract;
            InitializeComponent();

            // The custom icon is used only when its file exists; otherwise the form keeps its
            // default icon.
            if (new FileInfo(Global.IconPath).Exists)
            {
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            // KeyPreview lets the form see Escape before the grid does, even when the grid has
            // focus.
            KeyPreview = true;
            KeyDown += frmScriptProperties_KeyDown;
        }


        /// <summary>
        /// Sets main on every call. A new window is always returned; when the previous one is still
        /// alive it is disposed first, which closes it and keeps a single dialog open.
        /// </summary>
        public static frmScriptProperties GetInstance(NewContract contract, frmMain _main)
        {
            main = _main;
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new frmScriptProperties(contract);
            }
            else
            {
                _instance.Dispose();
                _instance = new frmScriptProperties(contract);
            }
            return _instance;
        }

        private void frmScriptProperties_Load(object sender, EventArgs e)
        {
            FetchScripProperties();
        }

        /// <summary>
        /// Runs when the form loads. It re-reads the contract by exchange and token, builds its
        /// property pairs, titles the window, and writes one row per displayed property.
        /// </summary>
        private async void FetchScripProperties()
        {
            // No contract (none known by that symbol, e.g. a start from the contract cache with no
            // contract master csv beside it): the grid stays empty, as for an unknown token below.
            if (_contract == null)
                return;
            var exchange = _contract.Exchange;
            // The inner dictionary is keyed by int, so the token is converted before the lookup.
            var token = Convert.ToInt32(_contract.Token1);
            NewContract newContract = null;

            // Both levels are checked, so an unknown exchange or token leaves newContract null and
            // the grid empty instead of raising KeyNotFoundException.
            if (main.NewContractDictionary.ContainsKey(exchange) && main.NewContractDictionary[exchange].ContainsKey(token))
            {
                newContract = main.NewContractDictionary[exchange][token];
            }

            if (newContract == null)
            {
                return;
            }

            var data = SecurityInfo(newContract);
            if (data == null)
            {
                return;
            }

            // i is the index of the next row to write; it advances only after a row receives
            // values.
            var i = 0;
            // The title is set only once a contract has been found, so an empty grid keeps the
            // designer's title.
            Text = "ScripInfo: " + newContract.Exchange + ", " + newContract.TrdSymbol;

            foreach (var row in data)
            {
                // A row is added before the skip test below. A skipped key therefore adds a row
                // without advancing i, the next key writes into that row, and each skip leaves one
                // unwritten row at the bottom.
                scriptPropertynGridView.Rows.Add();
                if (row.Key == "expiry")
                {

                    DateTime dt = new DateTime();
                    if (_propertyDisplayMap["expiry"] != null && _propertyDisplayMap["expiry"] != "")
                    {
                        dt = Global.UnixBaseTime.AddSeconds(Convert.ToDouble(row.Value)).ToLocalTime();
                    }
                    
                    scriptPropertynGridView.Rows[i].Cells["scriptProperty"].Value = _propertyDisplayMap[row.Key];
                    scriptPropertynGridView.Rows[i].Cells["propertyValue"].Value = String.Format("{0:dd/MM/yyyy HH:mm:ss}", dt);
                   
                }
                else
                {
                    // Besides keys with no label, this drops instrument_name for NSE and BSE
                    // contracts and series for NFO, BFO and NCD contracts.
                    if (!_propertyDisplayMap.ContainsKey(row.Key) ||
                        (((newContract.Exchange == Exchange.NSE) || (newContract.Exchange == Exchange.BSE)) && row.Key == "instrument_name") ||
                        (((newContract.Exchange == Exchange.NFO) || (newContract.Exchange == Exchange.BFO) || (newContract.Exchange == Exchange.NCD)) && row.Key == "series"))
                        continue;

                    scriptPropertynGridView.Rows[i].Cells["scriptProperty"].Value = _propertyDisplayMap[row.Key];
                    scriptPropertynGridView.Rows[i].Cells["propertyValue"].Value = row.Value;
                }
                i++;
            }
            // Adds one more empty row after all properties have been written.
            scriptPropertynGridView.Rows.Add();
        }


        /// <summary>
        /// Escape hides the window rather than closing it. Clearing _instance makes the next
        /// GetInstance call build a new window instead of reusing this one. SuppressKeyPress keeps
        /// the key from reaching the grid.
        /// </summary>
        private void frmScriptProperties_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Hide();
                _instance = null;
                e.SuppressKeyPress = true;
            }
        }
         
        /// <summary>
        /// Builds the key/value pairs the grid shows. Most values are stringified here, but a few
        /// (Multiplier, Isin, Token1, InstName, expiry, Exchange, change_in_oi, LotSize) are stored
        /// as they are and formatted by the grid. Keys must be unique, because Dictionary.Add
        /// throws on a duplicate.
        /// </summary>
        private Dictionary<string, object> SecurityInfo(NewContract newContract)
        {
            var scriptInfo = new Dictionary<string, object>();
            string format;
            

            // A precision of exactly 4 gives four decimals; any other value gives two. For
            // example, a tick size of 0.05 becomes "0.0500" at precision 4 and "0.05" otherwise.
            // The same format is used for the tick size and both circuit limits.
            if (newContract.Precision == 4)
                format = "{0:0.0000}";
            else
                format = "{0:0.00}";
            scriptInfo.Add("trade_to_trade", newContract.trade_to_trade.ToString());
            scriptInfo.Add("dpr", newContract.dpr.ToString());
            scriptInfo.Add("warning", newContract.warning.ToString());
            scriptInfo.Add("record_date", newContract.record_date.ToString());
            scriptInfo.Add("re_admission_date", newContract.re_admission_date.ToString());
            scriptInfo.Add("no_delivery_date_start", newContract.no_delivery_date_start.ToString());
            scriptInfo.Add("no_delivery_date_end", newContract.no_delivery_date_end.ToString());
            scriptInfo.Add("book_closure_start_date", newContract.book_closure_start_date.ToString());
            scriptInfo.Add("book_closure_end_date", newContract.book_closure_end_date.ToString());
            scriptInfo.Add("delivery_unit_factor", newContract.delivery_unit_factor.ToString());
            scriptInfo.Add("trading_unit_factor", newContract.trading_unit_factor.ToString());
            scriptInfo.Add("delivery_end_date", newContract.delivery_end_date.ToString());
            scriptInfo.Add("delivery_units", newContract.delivery_units.ToString());
            scriptInfo.Add("tender_period_start_date", newContract.tender_period_start_date.ToString());
            scriptInfo.Add("general_denominator", newContract.general_denominator.ToString());
            scriptInfo.Add("price_quotation", newContract.price_quotation.ToString());
            scriptInfo.Add("delivery_start_date", newContract.delivery_start_date.ToString());
            scriptInfo.Add("tender_period_end_date", newContract.tender_period_end_date.ToString());
            scriptInfo.Add("last_trading_date", newContract.last_trading_date.ToString());
            scriptInfo.Add("qty_unit", newContract.qty_unit.ToString());
            scriptInfo.Add("price_units", newContract.price_units.ToString());
            scriptInfo.Add("market_type", newContract.MarketType.ToString());
            scriptInfo.Add("local_update_time", newContract.local_update_time.ToString());
            scriptInfo.Add("expiry_string", newContract.expiry_string.ToString());
            scriptInfo.Add("max_single_qty", newContract.max_single_qty.ToString());
            scriptInfo.Add("tradable", newContract.tradable.ToString());
            scriptInfo.Add("is_index", newContract.is_index.ToString());
            scriptInfo.Add("raw_tick_size", newContract.raw_tick_size.ToString());
            scriptInfo.Add("display_name", newContract.display_name.ToString());
            scriptInfo.Add("company_name", newContract.CompanyName.ToString());
            scriptInfo.Add("circuit_rating", newContract.circuit_rating.ToString());
            scriptInfo.Add("comments", newContract.comments.ToString());
            scriptInfo.Add("price_denominator", newContract.price_denominator.ToString());
            scriptInfo.Add("price_numerator", newContract.price_numerator.ToString());
            scriptInfo.Add("max_order_size", newContract.max_order_size.ToString());
            scriptInfo.Add("list_date", newContract.list_date.ToString());
            scriptInfo.Add("issue_start_date", newContract.issue_start_date.ToString());
            scriptInfo.Add("issue_rate", newContract.issue_rate.ToString());
            // instrument_type and instrument_name below both come from InstName; the fill loop
            // hides instrument_name on some exchanges.
            scriptInfo.Add("instrument_type", newContract.InstName.ToString());
            scriptInfo.Add("freeze", newContract.freeze.ToString());
            scriptInfo.Add("raw_expiry", newContract.raw_expiry.ToString());
            scriptInfo.Add("underlying_token", newContract.underlying_token.ToString());
            scriptInfo.Add("trading_symbol", newContract.TrdSymbol.ToString());
            scriptInfo.Add("tick_size", string.Format(format, newContract.TickSize));
            scriptInfo.Add("symbol", newContract.Symbol.ToString());
            scriptInfo.Add("strike", newContract.Strike.ToString());
            scriptInfo.Add("series", newContract.Series.ToString());
            scriptInfo.Add("precision", newContract.Precision.ToString());
            scriptInfo.Add("option_type", newContract.OptionTp.ToString());
            scriptInfo.Add("open_interest", newContract.open_interest.ToString());
            scriptInfo.Add("multiplier", newContract.Multiplier);
            scriptInfo.Add("lower_circuit_limit", string.Format(format, newContract.LowDpr));
            scriptInfo.Add("isin", newContract.Isin);
            scriptInfo.Add("instrument_token", newContract.Token1);
            scriptInfo.Add("instrument_name", newContract.InstName);
            scriptInfo.Add("higher_circuit_limit", string.Format(format, newContract.HighDpr));
            // An expiry of "0" is left out entirely, so such contracts get no Expiry row and the
            // date conversion in FetchScripProperties is skipped.
            if (newContract.expiry != "0")
                scriptInfo.Add("expiry", newContract.expiry);
            scriptInfo.Add("exchange", newContract.Exchange);
            scriptInfo.Add("change_in_oi", newContract.change_in_oi);
            scriptInfo.Add("board_lot_quantity", newContract.LotSize);

            return scriptInfo;

        }

    }
}
