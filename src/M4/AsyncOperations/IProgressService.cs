/*
 * Builds an IProgressVisualizer from the given ProgressWorkerParams, which callers then drive
 * through its methods.
 */
namespace M4.AsyncOperations
{
	internal interface IProgressService
	{
		IProgressVisualizer CreateVisualizer(ProgressWorkerParams workerParams);
	}
}
