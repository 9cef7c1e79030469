/*
 * Owns a native PerformanceTimer through a pointer and exposes start, stop and elapsed time,
 * destroying and deleting the timer on disposal.
 */
using System;

using utl;

namespace depman
{
    public unsafe class NodeTimer : IDisposable
    {
        public PerformanceTimer* m_timer;

        private void finalize_timer()
        {
            PerformanceTimer* timer = m_timer;
            if (timer != null)
            {
                timer->Destroy();
                Native.Delete(timer);
            }
        }

        /// <summary>
        /// The field is nulled before the timer is freed, so a second Dispose finds nothing to
        /// delete.
        /// </summary>
        private void release_timer()
        {
            PerformanceTimer* timer = m_timer;
            if (timer != null)
            {
                m_timer = null;
                timer->Destroy();
                Native.Delete(timer);
            }
        }

        /// <summary>
        /// Start, Stop and GetElapsed dereference m_timer directly, so it must be non-null and not
        /// yet released.
        /// </summary>
        public void Start()
        {
            m_timer->Start();
        }

        public void Stop()
        {
            m_timer->Stop();
        }

        public double GetElapsed()
        {
            return m_timer->GetElapsed();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                release_timer();
            }
            else
            {
                finalize_timer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    };
};
