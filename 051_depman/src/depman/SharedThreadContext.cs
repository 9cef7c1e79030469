/*
 * Holds the state shared by the threads working on one dependency manager: the dependency mutex,
 * runtime options, the cache-deps setting, and a map from managed thread id to ThreadData. Threads
 * register, then run SyncToThread to copy the settings onto themselves. They poll their interrupt
 * flag at mutex boundaries and around helper runs, raising SafeAbortException when it is set.
 * ExecuteInterruptibly runs a task on a helper thread that an interrupter can abort, and
 * ClearInterrupt resets a thread's flags afterwards.
 */
using System.Collections;
using System.Linq;
using System.Threading;

namespace depman
{
    partial class SharedThreadContext
    {
        public SharedThreadContext(int worker_stack_size)
        {
            m_thread_map = new Hashtable();
            m_mutex = new utl_mgd.SafeMutex("DependencyMutex");
            m_data_mutex = new utl_mgd.SafeMutex("ThreadDataMutex");
            m_runtime_options = new Lorrevex.RuntimeOptions();
            m_worker_stack_size = worker_stack_size;
            m_cache_deps = true;
        }

        public utl_mgd.SafeMutex Mutex
        {
            get
            {
                return this.m_mutex;
            }
        }

        public Lorrevex.RuntimeOptions RuntimeOptions
        {
            get
            {
                return m_runtime_options;
            }
        }

        public bool CacheDeps
        {
            get
            {
                return m_cache_deps;
            }
            set
            {
                m_cache_deps = value;
            }
        }

        /// <summary>
        /// The current thread must be registered. The interrupt check comes after WaitOne, so the
        /// mutex is already held when SafeAbortException is raised.
        /// </summary>
        public void ObtainMutex(bool bCheckInterrupt)
        {
            this.m_mutex.WaitOne();
            if (bCheckInterrupt && get_thread_data(Thread.CurrentThread.ManagedThreadId).interrupt_requested)
            {
                throw new SafeAbortException();
            }
        }

        /// <summary>
        /// The interrupt check follows the release, so raising here doesn't skip releasing.
        /// </summary>
        public void ReleaseMutex(bool bCheckInterrupt)
        {
            this.m_mutex.EnsureReleased(1);
            if (bCheckInterrupt && get_thread_data(Thread.CurrentThread.ManagedThreadId).interrupt_requested)
            {
                throw new SafeAbortException();
            }
        }

        public void Abort(int threadId)
        {
            interrupt(threadId);
        }

        private void check_interrupt()
        {
            if (get_thread_data(Thread.CurrentThread.ManagedThreadId).interrupt_requested)
            {
                throw new SafeAbortException();
            }
        }

        /// <summary>
        /// Runs ts on a new background helper thread and waits for it. The helper is recorded and
        /// started under interrupt_mutex, so an interrupter sees either no task or a started one
        /// (an unstarted thread cannot be aborted and joined). Cooperative
        /// mode waits without limit. Otherwise the wait is polled so that a pending interrupt
        /// aborts the caller even while the helper is still running.
        /// </summary>
        public unsafe void ExecuteInterruptibly(ThreadStart ts, bool bCoopOnly)
        {
            Thread interruptible = null;
            ThreadData data = this.get_thread_data(Thread.CurrentThread.ManagedThreadId);
            data.interrupt_mutex.WaitOne();
            try
            {
                check_interrupt();
                // The helper runs through SafeRun, which prepares the caller's interrupt controls
                // on the new thread and swallows the task's exceptions, so a failing task just
                // ends the helper.
                interruptible = new Thread(new SafeRun(ts, m_runtime_options, data.interrupt_control, data.interrupt_control_umgd).Run, m_worker_stack_size);
                interruptible.Name = "EngineHelperThread";
                interruptible.IsBackground = true;
                data.interruptible_task = interruptible;
                data.coop_interrupt_only = bCoopOnly;
                interruptible.Start();
            }
            finally
            {
                data.interrupt_mutex.ReleaseMutex();
            }

            // Example of the polled wait: a helper that finishes after 2.5 seconds with no
            // interrupt fails the first Join(1000), fails one Join in the loop and succeeds on the
            // next. If the flag is seen set, SafeAbortException leaves the helper running and
            // interruptible_task still recorded.
            if (bCoopOnly)
            {
                interruptible.Join();
            }
            else if (!interruptible.Join(1000))
            {
                while (true)
                {
                    if (!get_thread_data(Thread.CurrentThread.ManagedThreadId).interrupt_requested)
                    {
                        if (!interruptible.Join(1000))
                        {
                            continue;
                        }
                        break;
                    }
                    else
                    {
                        throw new SafeAbortException();
                    }
                }
            }
            data.interruptible_task = null;

            // The flag is checked again even after a clean finish, so an interrupt raised while
            // the helper ran still surfaces here.
            if (get_thread_data(Thread.CurrentThread.ManagedThreadId).interrupt_requested)
            {
                throw new SafeAbortException();
            }
        }

        public void CheckInterrupt()
        {
            if (get_thread_data(Thread.CurrentThread.ManagedThreadId).interrupt_requested)
            {
                throw new SafeAbortException();
            }
        }

        /// <summary>
        /// Resets the thread's flag and task. The native interrupt flag and the cooperative mode
        /// are reset only when the last run was cooperative.
        /// </summary>
        public unsafe void ClearInterrupt(int threadId)
        {
            ThreadData data = get_thread_data(threadId);
            data.interrupt_requested = false;
            data.interruptible_task = null;
            if (data.coop_interrupt_only)
            {
                data.interrupt_control_umgd->set_interrupt_requested(false);
                data.coop_interrupt_only = false;
            }
        }

        /// <summary>
        /// A fresh ThreadData replaces any entry already stored for the same id.
        /// </summary>
        public void RegisterThread(int threadId)
        {
            ThreadData data = new ThreadData();
            m_data_mutex.WaitOne();
            try
            {
                m_thread_map[threadId] = data;
            }
            finally
            {
                m_data_mutex.ReleaseMutex();
            }
        }

        public void UnregisterThread(int threadId)
        {
            clear_thread_data(threadId);
        }

        /// <summary>
        /// Must run on each thread that uses CachingEnv, because s_cache_deps is thread-static; a
        /// later change to CacheDeps reaches only the threads that sync again.
        /// </summary>
        public void SyncToThread()
        {
            m_runtime_options.SyncToThread();
            CachingEnvThreadStatic.s_cache_deps = m_cache_deps;
        }

        SharedThreadContext GetSharedThreadContext()
        {
            return this;
        }

        private ThreadData get_thread_data()
        {
            return get_thread_data(Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// The lock covers only the map read, so callers use the returned object unlocked; an
        /// unregistered id gives null.
        /// </summary>
        private ThreadData get_thread_data(int threadId)
        {
            m_data_mutex.WaitOne();
            ThreadData data;
            try
            {
                data = m_thread_map[threadId] as ThreadData;
            }
            finally
            {
                m_data_mutex.ReleaseMutex();
            }
            return data;
        }

        private void clear_thread_data(int threadId)
        {
            m_data_mutex.WaitOne();
            try
            {
                m_thread_map.Remove(threadId);
            }
            finally
            {
                m_data_mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Maps managed thread id to ThreadData, guarded by m_data_mutex.
        /// </summary>
        private Hashtable m_thread_map;
        /// <summary>
        /// The dependency mutex that CachingEnv lookups take.
        /// </summary>
        private utl_mgd.SafeMutex m_mutex;
        private utl_mgd.SafeMutex m_data_mutex;

        private bool m_abort_requested;
        private Lorrevex.RuntimeOptions m_runtime_options;
        /// <summary>
        /// Stack size given to each helper thread that ExecuteInterruptibly creates.
        /// </summary>
        private int m_worker_stack_size;
        private bool m_cache_deps;

    };

};
