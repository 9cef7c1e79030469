/*
 * Keeps a process-wide stack of cleanup handlers and runs them when the application domain unloads
 * or the process exits. The single instance is created by the static field initializer. Its
 * private constructor hooks SingletonDomainUnload to both events. AddHandler and
 * SingletonDomainUnload share one static lock, so registration and execution do not overlap.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;
namespace CrtImplementationDetails {
	class ModuleUninitializer : System.Collections.Stack {
		private static object m_lock = new object();
		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
		[System.Security.SecuritySafeCritical]
		internal void AddHandler(System.EventHandler handler) {
			bool b = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				RuntimeHelpers.PrepareConstrainedRegions();
				// The ref flag is set only once the lock is actually taken, so the finally block
				// releases it only in that case.
				Monitor.Enter(m_lock, ref b);
				// Prepares the handler ahead of time so it can run from the constrained region at
				// unload.
				RuntimeHelpers.PrepareDelegate(handler);
				this.Push(handler);
			} finally {
				if (b)
					Monitor.Exit(m_lock);
			}
		}
		[System.Security.SecurityCritical]
		static ModuleUninitializer() {
    }

		[System.Security.SecuritySafeCritical]
		private ModuleUninitializer() {
						System.EventHandler handler = new System.EventHandler(SingletonDomainUnload);
						System.AppDomain.CurrentDomain.DomainUnload += handler;
						System.AppDomain.CurrentDomain.ProcessExit += handler;
		}

		[System.Security.SecurityCritical]
		[System.Runtime.ConstrainedExecution.PrePrepareMethod]
				private void SingletonDomainUnload(object source, System.EventArgs arguments) {
					bool b = false;
					RuntimeHelpers.PrepareConstrainedRegions();
					try {
						RuntimeHelpers.PrepareConstrainedRegions();
						Monitor.Enter(m_lock, ref b);
						// Stack enumeration runs newest first, so handlers run in reverse order of
						// registration.
						System.Collections.IEnumerator enumObj = GetEnumerator();
						try { for(;enumObj.MoveNext();) {
							System.EventHandler eh = (System.EventHandler)enumObj.Current;
							eh(source, arguments);
						}} finally {
							System.Collections.IEnumerator currentEnum = enumObj;

							System.IDisposable dispEnum;
							dispEnum = currentEnum as System.IDisposable;
			       if (dispEnum != null)
			       {
								dispEnum.Dispose();
			       }
						}
					} finally {
						if (b)
							Monitor.Exit(m_lock);
					}
	}
    }

}
