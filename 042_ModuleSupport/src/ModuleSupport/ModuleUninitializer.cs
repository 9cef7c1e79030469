/*
 * Keeps one process-wide stack of cleanup handlers, built in the static constructor together with
 * the lock it shares. The instance subscribes one method to both DomainUnload and ProcessExit.
 * AddHandler pushes handlers under the lock, and when either event fires, every pushed handler
 * runs under that same lock, most recently added first, since a Stack enumerates from its top.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace ModuleSupport
{
	internal class ModuleUninitializer : Stack
	{
		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecurityCritical]
		static ModuleUninitializer()
		{
			ModuleUninitializer.@lock = new object();
			ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler uUnload = new EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += uUnload;
			AppDomain.CurrentDomain.ProcessExit += uUnload;
		}

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool flag = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				// flag becomes true only once the lock is held, so the finally block releases only
				// a lock that was actually taken.
				Monitor.Enter(ModuleUninitializer.@lock, ref flag);
				// Prepares the handler ahead of time so it can later run inside the constrained
				// region of the unload method.
				RuntimeHelpers.PrepareDelegate(handler);
				this.Push(handler);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}

		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(Object source, EventArgs arguments)
		{
			bool flag = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(ModuleUninitializer.@lock, ref flag);
				// Enumerating the Stack visits the handlers in reverse order of registration.
				foreach (EventHandler obj in this)
				{
					obj(source, arguments);
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}
	}
}
