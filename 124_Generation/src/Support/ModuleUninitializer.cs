using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using System.Security;

namespace Support {
	/// <summary>
	/// This is a Stack, so enumeration runs handlers in the reverse of their registration order.
	/// </summary>
	internal class ModuleUninitializer : Stack {

		private static object @lock = new object();
		[SecurityCritical]
		static ModuleUninitializer() {
			_ModuleUninitializer = new ModuleUninitializer();
		}
		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		private ModuleUninitializer() {
			// Attach event handler for AppDomain unloading.
			EventHandler singletonDomainUnload = SingletonDomainUnload;
			AppDomain.CurrentDomain.DomainUnload += singletonDomainUnload;
			// ProcessExit is also hooked because the default domain raises no DomainUnload.
			AppDomain.CurrentDomain.ProcessExit  += singletonDomainUnload;
		}

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler) {
			bool lockSeen = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				// Lock the handler collection to prevent modifications while updating it,
				// ensure that the lock is always released properly.
				Monitor.Enter(@lock, ref lockSeen);

				// Prepare the handler so that it can run during unload.
				RuntimeHelpers.PrepareDelegate(handler);

				// Add the given handler to the collection of handlers to be called.
				this.Push(handler);
			}
			finally {
				// Only try to exit Monitor if we really entered is successfully (recommended pattern).
				if (lockSeen)
					Monitor.Exit(@lock);
			}
		}

		// Pre-JIT this method so that it can run during shutdown.
		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments) {
			bool lockSeen = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				Monitor.Enter(@lock, ref lockSeen);
				// Raise event to notify all registered parties that we are going down.
				foreach (EventHandler handler in this)
					handler.Invoke(source, arguments);
			}
			finally {
				// Only try to exit Monitor if we really entered is successfully (recommended pattern).
				if (lockSeen)
					Monitor.Exit(@lock);
			}
		}
	}
}
