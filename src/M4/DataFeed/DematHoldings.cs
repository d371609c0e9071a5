/*
 * Holds one holdings row as plain fields. Every field except BuyAvg is a string, so callers must
 * parse numeric-looking text before doing arithmetic with it.
 */
namespace M4.DataFeed
{
	public struct DematHoldings
	{
		public string WithheldQty;

		public string UsedQty;

		public string TrdSymbol;

		public string series;

		public string TargetProduct;

		public string T1Qty;

		public string Qty;

		public string Product;

		public string Price;

		public string NseLtp;

		public string Isin;

		public string InstruToken;

		public string HoldingUpdateQty;

		public string Haircut;

		public string Exchange;

		public string CollateralUpdateQty;

		public string CollateralType;

		public string CollateralQty;

		public string ClientId;

		/// <summary>
		/// The only numeric field here; it is 0 in a default-constructed struct.
		/// </summary>
		public double BuyAvg;

		public string BseLtp;

		public string pledgeQty;

		public string lastTransactionType;

		public string dailyPledgeQty;

		public string pendingQty;

		public string freeQty;

		public string symbol;
	}
}
