/*
 * Per-thread interrupt state kept by SharedThreadContext: the helper thread in flight, the
 * cooperative-only flag, the requested flag, and a native InterruptControl it owns. Dispose
 * deletes the native control once and nulls the pointer, so later calls return early.
 */
using System;
using System.Threading;

using utl;

namespace depman
{
    unsafe partial class ThreadData: IDisposable
    {
        public Thread interruptible_task;
        public bool coop_interrupt_only;
        public utl_mgd.InterruptControl interrupt_control;
        public InterruptControl* interrupt_control_umgd;
        public bool interrupt_requested;
        public utl_mgd.SafeMutex interrupt_mutex;

        private void finalize_interrupt_control()
        {
            Native.Delete(interrupt_control_umgd);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (interrupt_control_umgd == null)
            {
                return;
            }
            if (disposing)
            {
                Native.Delete(interrupt_control_umgd);
            }
            else
            {
                finalize_interrupt_control();
            }
            interrupt_control_umgd = null;
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    };
};
