/*
 * Holds one client's account figures. Every field is a double except Category and ClientId, which
 * are strings. As a struct it is copied on assignment, so changing a copy leaves the original
 * untouched.
 */
namespace M4.DataFeed
{
	public struct FundViewData
	{
		public double AdHocValue;

		public double Available;

		public double CashDeposit;

		/// <summary>
		/// One of only two string fields; it is null until assigned.
		/// </summary>
		public string Category;

		public double DpCollateralBenefit;

		public double DpCreditForSale;

		public double DpPledgeCollateral;

		public double ExtremeLossMargin;

		public double ManualCollateral;

		public double MiscellaneousDeposit;

		public double NetMargin;

		public double NotionDeposit;

		public double Overdraft;

		public double PayOut;

		public double PoolCollateralBenefit;

		public double PoolPledgeCollateral;

		public double Premium;

		public double SarCollateralBenefit;

		public double SarCreditForSale;

		public double SpanMargin;

		public double VarMargin;

		public double OptionCreditForSell;

		public double Delivery;

		public double DealerAdhoc;

		public string ClientId;
	}
}
