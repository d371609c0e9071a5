using System;
using System.ComponentModel;

namespace M4.jalvador.platform
{
	/// <summary>The answer of ListUserDataAsync: Result, or the error in Error.</summary>
	public class ListUserDataCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly object[] results;

		public ListUserDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public object[] Result
		{
			get
			{
				// A failed call throws here, wrapping Error in TargetInvocationException; a
				// cancelled call throws InvalidOperationException instead.
				RaiseExceptionIfNecessary();
				return (object[])results[0];
			}
		}
	}
}
