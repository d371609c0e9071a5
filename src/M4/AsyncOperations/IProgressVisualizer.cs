namespace M4.AsyncOperations
{
	/// <summary>
	/// Workers must poll CancelRequested, since nothing here pushes a cancellation to them.
	/// </summary>
	public interface IProgressVisualizer
	{
		bool CancelRequested
		{
			get;
		}

		void SetProgressTitle(string text);

		void SetProgressAction(string text);

		void InitProgress(int min, int max);

		void ReportProgress(int current);

		void Complete();
	}
}
