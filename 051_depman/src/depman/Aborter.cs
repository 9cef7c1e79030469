/*
 * Stops a worker thread from a separate background thread: it raises the native, managed and
 * Symbolics interrupt requests, aborts and joins the target, then withdraws the requests and
 * deletes the native interrupt control. SafeRun is the entry point for helper threads. It prepares
 * runtime options and interrupt controls on the new thread before running the task, and discards
 * any exception the task throws.
 */
using System;
using System.Linq;

using Efi;
using utl;

#pragma warning disable 108

namespace depman
{
    class Aborter
    {
        public unsafe Aborter(System.Threading.Thread t, utl_mgd.InterruptControl c, InterruptControl* uc)
        {
            thread = t;
            interrupt_control = c;
            interrupt_control_umgd = uc;
        }
        /// <summary>
        /// Returns at once, because the abort and the wait for the target happen on a background
        /// thread that won't keep the process alive.
        /// </summary>
        public void Abort()
        {
            System.Threading.Thread t = new System.Threading.Thread(Do);
            t.IsBackground = true;
            t.Start();
        }

        private unsafe void Do()
        {
            int id = thread.ManagedThreadId;
            try
            {
                interrupt_control_umgd->set_interrupt_requested(true);
                interrupt_control.BeginRequestInterrupt();
                Symbolics.RequestInterrupt(id);
                thread.Abort();
                thread.Join();
            }
            finally
            {
                Symbolics.UnRequestInterrupt(id);
                interrupt_control.EndRequestInterrupt();
                // The native control is deleted in the finally block, so the pointer given to the
                // constructor must not be used once Abort has run.
                Native.Delete(interrupt_control_umgd);
            }
        }

        private System.Threading.Thread thread;

        private utl_mgd.InterruptControl interrupt_control;
         private unsafe InterruptControl* interrupt_control_umgd;
    }
    class SafeRun
    {
        public unsafe SafeRun(System.Threading.ThreadStart _ts, Lorrevex.RuntimeOptions o, utl_mgd.InterruptControl c, InterruptControl* c_umgd)
        {
            ts = _ts;
            options = o;
            interrupt_control = c;
            interrupt_control_umgd = c_umgd;
        }
        public unsafe void Run()
        {
            try
            {
                options.SyncToThread();
                utl_mgd.InterruptControl.ThreadInitialize(interrupt_control);
                this.interrupt_control_umgd->ThreadInitialize();
                ts();
            }
            catch (Exception)
            {
            }
        }
        System.Threading.ThreadStart ts;
        Lorrevex.RuntimeOptions options;
        utl_mgd.InterruptControl interrupt_control;
        unsafe InterruptControl* interrupt_control_umgd;
    };

};
