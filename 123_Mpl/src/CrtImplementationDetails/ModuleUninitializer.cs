/*
 * Keeps one stack of EventHandler delegates and runs them when the current AppDomain unloads or
 * the process exits. The static constructor creates the lock and the single instance, and that
 * instance's constructor subscribes SingletonDomainUnload to both events. AddHandler pushes
 * handlers under the lock. SingletonDomainUnload takes the same lock and walks the stack, so
 * handlers run last-registered first.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System;
using System.Threading;
using System.Collections;

namespace CrtImplementationDetails
{
        internal class ModuleUninitializer : Stack
        {
            private static Object @lock;
            internal static ModuleUninitializer _ModuleUninitializer;

            [SecurityCritical]
            static ModuleUninitializer()
            {
                // The one lock object is shared by every caller of AddHandler and
                // SingletonDomainUnload.
                @lock = new Object();   
                _ModuleUninitializer = new ModuleUninitializer();
            }
            
            [SecuritySafeCritical]
            private ModuleUninitializer()
            {
                EventHandler onDomainUnload = new EventHandler(SingletonDomainUnload);
                // The same delegate is attached to both DomainUnload and ProcessExit.
                AppDomain.CurrentDomain.DomainUnload += onDomainUnload;
                AppDomain.CurrentDomain.ProcessExit += onDomainUnload;
            }
 
            [SecurityCritical]
            [PrePrepareMethod]
            private void SingletonDomainUnload(object source, EventArgs arguments)
            {
                bool lockTaken = false;
                RuntimeHelpers.PrepareConstrainedRegions();
                try
                {
                    RuntimeHelpers.PrepareConstrainedRegions();
                    // lockTaken becomes true only once the lock is held, so the finally block
                    // releases it only then.
                    Monitor.Enter(@lock, ref lockTaken);
                    IEnumerator enumerator = this.GetEnumerator();
                    try {
						// The stack enumerates newest first, so a handler added after another runs
						// before it.
						while(enumerator.MoveNext()) {    
	                        Object obj = enumerator.Current;
	                        EventHandler handler = (EventHandler)obj;
	                        handler.Invoke(source, arguments);
                        }
                    }
                    finally {
                        // Disposing the enumerator when it supports IDisposable mirrors what a
                        // foreach loop does.
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null) disposable.Dispose();
                    }
                    
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(@lock);
                }
            }

            [SecuritySafeCritical]
            internal void AddHandler(EventHandler handler)
            {
                bool lockTaken = false;
                RuntimeHelpers.PrepareConstrainedRegions();
                try
                {
                    RuntimeHelpers.PrepareConstrainedRegions();
                    Monitor.Enter(@lock,ref lockTaken);
                    // The handler is prepared for constrained execution now, before it is needed
                    // during unload.
                    RuntimeHelpers.PrepareDelegate(handler);
                    Push(handler);
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(@lock);
                }
            }
        }
}
