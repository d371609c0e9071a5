using System;
using System.ComponentModel;

namespace M4.jalvador.platform
{
	/// <summary>The answer of GetActivationsRemainingAsync: Result, or the error in Error.</summary>
	public class GetActivationsRemainingCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly object[] results;

		public GetActivationsRemainingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public int Result
		{
			get
			{
				// Throws before results is read: Error wrapped in TargetInvocationException, or
				// InvalidOperationException on cancel; only then unboxes.
				RaiseExceptionIfNecessary();
				return (int)results[0];
			}
		}
	}
}
