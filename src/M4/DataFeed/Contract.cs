using System;
using System.Globalization;

namespace M4.DataFeed
{
    /// <summary>
    /// One tradable instrument of an exchange as the market watch, orders and charts use it. The
    /// per-exchange lists are cached with BinaryFormatter, so it holds only primitive fields.
    /// </summary>
    [Serializable]
    public class Contract
    {
        public string Exchange;
        public string Token;
        public string StrTrdSymbol;
        public string AlternateTrdSymbol;
        public string StrSymbolName;
        public string StrSeries;
        public string StrInstType;
        public string StrOptionType;
        public string StrikePrice;
        public string StrExpiryDate;
        public string DtExpiryData;
        public string StrIsin;
        public string MarketType;
        public long LExpiryDate;
        public int LLotSize;
        public double LTickSize;
        public int LMultiplier;
        public int LPrecision;
        /// <summary>Prices are held in exchange units; 1 unless a feed says otherwise.</summary>
        public int Divisor = 1;
        public double TradingUnitFactor;
        /// <summary>Upper and lower circuit limits, filled from the scrip info reply.</summary>
        public double Hpr;
        public double Lpr;

        /// <summary>
        /// The strike in price units: StrikePrice is scaled by 10^LPrecision x LMultiplier (a
        /// precision below 2 counts as 2, a multiplier below 1 as 1); 0 without a strike.
        /// </summary>
        public double DStrikePrice
        {
            get
            {
                double strike;
                if (!double.TryParse(StrikePrice, NumberStyles.Float, CultureInfo.InvariantCulture, out strike))
                    return 0;
                return strike / (Math.Pow(10, LPrecision > 1 ? LPrecision : 2) * (LMultiplier > 1 ? LMultiplier : 1));
            }
        }

        public Contract()
        {
        }

        /// <summary>
        /// Copies every field of the given contract.
        /// </summary>
        public Contract(Contract contract)
        {
            foreach (var field in typeof(Contract).GetFields())
                field.SetValue(this, field.GetValue(contract));
        }
    }
}
