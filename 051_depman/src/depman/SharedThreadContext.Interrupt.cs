namespace depman
{
    partial class SharedThreadContext
    {
        public int WorkerStackSize
        {
            get { return m_worker_stack_size; }
        }

        /// <summary>
        /// Asks the thread to stop: a cooperative helper is told through its interrupt flag,
        /// any other helper is aborted; the thread itself throws at its next interrupt check.
        /// </summary>
        private unsafe void interrupt(int threadId)
        {
            ThreadData data = get_thread_data(threadId);
            if (data == null)
                return;
            data.interrupt_mutex.WaitOne();
            try
            {
                data.interrupt_requested = true;
                System.Threading.Thread task = data.interruptible_task;
                if (task != null)
                {
                    if (data.coop_interrupt_only)
                        data.interrupt_control_umgd->set_interrupt_requested(true);
                    else
                        new Aborter(task, data.interrupt_control, utl.InterruptControl.New()).Abort();
                }
            }
            finally
            {
                data.interrupt_mutex.ReleaseMutex();
            }
        }
    }
}
