using System;
using System.ComponentModel;

namespace M4.jalvador.platform
{
	/// <summary>The answer of MarkLicenseAsPaidAsync: Result, or the error in Error.</summary>
	public class MarkLicenseAsPaidCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly object[] results;

		public MarkLicenseAsPaidCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public bool Result
		{
			get
			{
				// Throws before results is read: Error wrapped in TargetInvocationException, or
				// InvalidOperationException when the call was cancelled.
				RaiseExceptionIfNecessary();
				return (bool)results[0];
			}
		}
	}
}
