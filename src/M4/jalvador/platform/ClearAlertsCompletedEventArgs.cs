using System;
using System.ComponentModel;

namespace M4.jalvador.platform
{
	/// <summary>The end of ClearAlertsAsync; Error holds the failure, if any.</summary>
	public class ClearAlertsCompletedEventArgs : AsyncCompletedEventArgs
	{
		public ClearAlertsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
		}
	}
}
