using System;
using System.ComponentModel;

namespace M4.jalvador.platform
{
	/// <summary>The answer of GetAlertsAsync: Result, or the error in Error.</summary>
	public class GetAlertsCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly object[] results;

		public GetAlertsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public string Result
		{
			get
			{
				// A failed call throws here, wrapping Error in TargetInvocationException; a
				// cancelled call throws InvalidOperationException instead.
				RaiseExceptionIfNecessary();
				return (string)results[0];
			}
		}
	}
}
