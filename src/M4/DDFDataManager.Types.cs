/*
 * Shared types and static state for DDFDataManager: a mutable record for one instrument's quote,
 * bar and contract fields, a wrapper that pairs bar data with an error flag and message, a
 * per-symbol state holder for simulated prices, and a Win32-style message struct. The static
 * exchange tables and static objects belong to the type, so every DDFDataManager instance reads
 * and writes the same ones.
 */
using ddfplus;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Office.Interop.Excel;
using System.Timers;

namespace M4
{
	public partial class DDFDataManager : DataManager
	{
		/// <summary>
		/// Both delegates take a sender plus the matching ddfplus event args, which is the shape of
		/// a handler for those events.
		/// </summary>
		private delegate void NewConnectionStatusDelegate(object sender, ddfplus.Net.StatusChangeEventArgs e);
		private delegate void NewTimestampDelegate(object sender, ddfplus.Client.NewTimestampEventArgs e);
		/// <summary>
		/// Static and pre-seeded with three exchange keys, each mapped to an empty list. Any other
		/// key throws KeyNotFoundException on lookup unless it is added first, and all instances
		/// share the contents.
		/// </summary>
		public static Dictionary<string, List<string>> IndexExchangeList = new Dictionary<string, List<string>> { { "nse_cm", new List<string>() }, { "bse_cm", new List<string>() }, { "mcx_fo", new List<string>() } };
		#region PriceUpdateStructure
		public class PriceUpdate
		{
			public string Key;
			public int Divisor;
			public string DivFormat;
			public int Precision;
			public DateTime TradeDateTime;
			public string TradingSymbol;
			public string StrSymbol;
			public double Price;
			public long Volume;
			public double Bid;
			public long BidSize;
			public double Ask;
			public long AskSize;
			public double OpenPrice;
			public double HighPrice;
			public double LowPrice;
			public double ClosePrice;
			public double PrevClose;
			public double LowPriceRange;
			public double HighPriceRange;
			public double AvgPrice;
			public int TotBuyQuan;
			public int TotSellQuan;
			public double CurrentOpenInterest;
			public double InitialOpenInterest;
			public int LastTradeQty;
			public double YearlyHigh;
			public double YearlyLow;
			public bool SystemWatch;
			public BarData OhlcBarData;
			public string Exchange;
			public int LotQuantity;
			public string IsinCode;
			public string OptionType;
			public string MarketType;
			public DateTime ExpiryDate;
			public string InstrumentName;
			/// <summary>
			/// Nullable, so an instrument without a strike can be told apart from a strike of zero.
			/// </summary>
			public double? StrikePrice;
			public string Strike;
			public string SeriesExpiry;
			public string Symbol;
			public DateTime ExchangeTradeTime;
			public long QtyWindow;
			public double MovingAvg;
			public string Token;
			public bool AddedinMW;
		}
		#endregion
		#region HistoryRequestAnswer Structure
		public class HistoryRequestAnswer
		{
			public List<BarData> Data;
			public bool HasError;
			public string ErrorMessage;
		}
		#endregion

		#region Indexerexchnagelist
		public static List<string> SubscribedExchangeList = new List<string>();
		#endregion
		#region HistroyManagement
		private class SimulatedSymbol
		{
			public string Symbol;
			public double LastSimPrice;
			public long LastSimVolume;
			public long VolSize;
			public long StartVolume;

			/// <summary>
			/// Only the symbol is set; prices and volumes start at zero.
			/// </summary>
			public SimulatedSymbol(string symbol)
			{
				Symbol = symbol;
			}
		}
		#endregion
		#region DatagridUpdate
		/// <summary>
		/// Static, so each of these objects is shared by all DDFDataManager instances rather than
		/// held per instance.
		/// </summary>
		private static readonly Object _object = new Object();
		private static readonly Object _objectDatagridWrite = new Object();
		#endregion

		/// <summary>
		/// Fields follow the Win32 MSG layout in order, and C# structs default to sequential
		/// layout, so reordering or retyping fields changes that layout.
		/// </summary>
		private struct MSG
		{
			public System.IntPtr hwnd;
			public int message;
			public System.IntPtr wParam;
			public System.IntPtr lParam;
			public int time;
			public int pt_x;
			public int pt_y;
		}
	}
}
