using System.Threading;

namespace Mpl.Run
{
    /// <summary>
    /// Run-time state that long computations (the plot library, 082_Efi) read: whether the
    /// calculation was asked to stop, and the stack size of the threads they start.
    /// </summary>
    public static class Rts
    {
        /// <summary>
        /// Stack size in bytes for worker threads; 0 gives the process default.
        /// </summary>
        public static int m_worker_stack_size = 0;

        /// <summary>
        /// True when an abort of the calling thread is pending, as the engine's interrupt
        /// requests it.
        /// </summary>
        public static bool IsCancellationRequested()
        {
            return (Thread.CurrentThread.ThreadState & ThreadState.AbortRequested) != 0;
        }
    }
}
