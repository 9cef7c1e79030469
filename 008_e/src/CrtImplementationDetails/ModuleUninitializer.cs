/*
 * Keeps one process-wide, lock-guarded stack of EventHandler callbacks and runs them when the
 * current AppDomain unloads or the process exits. The static constructor creates the lock and then
 * the single instance, whose constructor subscribes one handler to both events. AddHandler pushes
 * callbacks under the lock, and SingletonDomainUnload invokes them under the same lock. Stack
 * enumeration starts at the top, so the handler added last runs first.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Threading;

    internal class ModuleUninitializer : Stack
    {
        private static object _lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                // Monitor.Enter with a ref flag sets lockTaken only once the lock is held, so the
                // finally block releases it only if it was acquired.
                Monitor.Enter(_lock, ref lockTaken);
                // Prepares the delegate ahead of time so it can be invoked later during unload or
                // exit.
                RuntimeHelpers.PrepareDelegate(handler);
                base.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }

        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(_lock, ref lockTaken);
                System.Collections.IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // The lock is held for the whole loop, so an AddHandler call on another thread
                    // waits until every handler has run. An exception from a handler ends the loop
                    // and propagates after the lock is released.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler) enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    System.Collections.IEnumerator enumerator2 = enumerator;
                    if (enumerator2 is IDisposable)
                    {
                        (enumerator2 as IDisposable).Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is created before the instance, so it already exists when AddHandler is
            // first called on that instance.
            _lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // Nothing is ever popped, so if both events are raised, every stacked handler runs
            // once for each event.
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }
}
