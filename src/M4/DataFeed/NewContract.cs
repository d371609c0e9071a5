namespace M4.DataFeed
{
    /// <summary>
    /// One row of an exchange's contract master (the {EXCH}scrip.csv of the data server), with
    /// every column the scrip properties window shows.
    /// </summary>
    public class NewContract
    {
        /// <summary>
        /// Public fields with no constructor or checks. Any field never assigned keeps the language
        /// default: zero, false or null.
        /// </summary>
        public Obbetro.Exchange Exchange;
        public int Token1;
        public string TrdSymbol;
        public string Symbol;
        public string Series;
        public string InstName;
        public string OptionTp;
        public int Strike;
        public string Isin;
        public string CompanyName;
        public string MarketType;
        public int LotSize;
        public decimal TickSize;
        public int Multiplier;
        public int Precision;
        public decimal HighDpr;
        public decimal LowDpr;
        public int change_in_oi;
        public int open_interest;
        /// <summary>
        /// Expiry is held three ways: expiry, raw_expiry and expiry_string. Nothing in this class
        /// keeps them in step.
        /// </summary>
        public string expiry;
        public int raw_expiry;
        public string expiry_string;
        public int underlying_token;
        public int freeze;
        public int issue_rate;
        /// <summary>
        /// Dates are held as the strings given and are never parsed here.
        /// </summary>
        public string issue_start_date;
        public string list_date;
        public int max_order_size;
        public int price_numerator;
        public int price_denominator;
        public string comments;
        public string circuit_rating;
        public string display_name;
        public string raw_tick_size;
        public bool is_index;
        public bool tradable;
        public int max_single_qty;
        public string local_update_time;
        public string price_units;
        public string qty_unit;
        public string last_trading_date;
        public string tender_period_end_date;
        public string delivery_start_date;
        public int price_quotation;
        public string general_denominator;
        public string tender_period_start_date;
        public string delivery_units;
        public string delivery_end_date;
        public double trading_unit_factor;
        public int delivery_unit_factor;
        public string book_closure_end_date;
        public string book_closure_start_date;
        public string no_delivery_date_end;
        public string no_delivery_date_start;
        public string re_admission_date;
        public string record_date;
        public string warning;
        public string dpr;
        public bool trade_to_trade;
    }
}
