using System;
using System.ComponentModel;

namespace M4.jalvador.platform
{
	/// <summary>The answer of DeincrementLicenseKeyAsync: Result, or the error in Error.</summary>
	public class DeincrementLicenseKeyCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly object[] results;

		public DeincrementLicenseKeyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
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
