namespace M4.AsyncOperations
{
    /// <summary>
    /// What a progress service is handed to build a visualizer for a worker.
    /// </summary>
    internal class ProgressWorkerParams
    {
    }
}
