/*
 * Contract for receivers of bar, price and timestamp updates; BarData and Periodicity come from
 * DataManager through using aliases.
 */
using System;
using BarData = M4.DataManager.BarData;
using Periodicity = M4.DataManager.Periodicity;

namespace M4
{
	public interface IDataSubscriber
	{
		IntPtr GetHandle();

		void BarUpdate(string Symbol, Periodicity BarType, int BarSize, BarData Bar, bool IsNewBar);

		void PriceUpdate(string Symbol, DateTime TradeDate, double LastPrice, long Volume);

		void NewTimeStamp(DateTime TimeStamp);
	}
}
