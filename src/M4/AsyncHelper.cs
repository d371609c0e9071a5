using System.ComponentModel;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// Runs work in the synchronization context (normally the UI thread) an operation was made in.
    /// </summary>
    public static class AsyncHelper
    {
        /// <summary>
        /// Captures the calling thread's synchronization context.
        /// </summary>
        public static AsyncOperation CreateOperation()
        {
            return AsyncOperationManager.CreateOperation(null);
        }

        /// <summary>
        /// Runs the work in the operation's context and waits for it.
        /// </summary>
        public static void Send(AsyncOperation operation, MethodInvoker work)
        {
            operation.SynchronizationContext.Send(state => work(), null);
        }
    }
}
