/*
 * Locks arbitrary objects with native critical sections. Each locked object is mapped to a section
 * with a reference count: Enter and TryEnter add 1, while Exit and a failed TryEnter subtract 1. A
 * section whose count falls to 0 goes to a pool for reuse by any object. s_mutex guards both the
 * map and the pool, and pooled sections are deleted when the process exits.
 */
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Engine
{
	/// <summary>
	/// Provides the same functionality as SyncLock, but
	/// this version remains active even under ThreadAbortExceptions.
	/// </summary>
	public class SafeMonitor
	{
		private class CSecRecord
		{
			public unsafe _RTL_CRITICAL_SECTION* csec;

			/// <summary>
			/// Number of Enter or successful TryEnter calls on the object not yet matched by Exit.
			/// </summary>
			public int count;

			public unsafe CSecRecord(_RTL_CRITICAL_SECTION* c, int cn)
			{
				this.csec = c;
				this.count = cn;
			}
		}

		private static Hashtable s_csecmap;

		private static Stack s_csecpool;

		private static SafeMutex s_mutex;

		/// <summary>
		/// Returns the object's section and applies inc to its count. Enter, Enter, Exit, Exit on o
		/// gives counts 1, 2, 1, 0. At 0 the record leaves the map and the section is pooled, but
		/// the same pointer is still returned so that Exit can leave it.
		/// </summary>
		private static unsafe _RTL_CRITICAL_SECTION* GetCriticalSection(object o, int inc)
		{
			s_mutex.WaitOne();
			try
			{
				_RTL_CRITICAL_SECTION* result = null;
				CSecRecord cSecRecord = s_csecmap[o] as CSecRecord;
				if (cSecRecord != null)
				{
					_RTL_CRITICAL_SECTION* ptr = cSecRecord.csec;
					result = ptr;
					int num = cSecRecord.count + inc;
					cSecRecord.count = num;
				}
				else if (s_csecpool.Count == 0)
				{
					// A fresh section is allocated and initialised only when the pool is empty;
					// pooled sections are already initialised.
					_RTL_CRITICAL_SECTION* ptr = (_RTL_CRITICAL_SECTION*)NativeMethods.@new(24u);
					result = ptr;
					NativeMethods.InitializeCriticalSection(ptr);
					cSecRecord = new CSecRecord(ptr, inc);
					s_csecmap[o] = cSecRecord;
				}
				else
				{
					_RTL_CRITICAL_SECTION* ptr = (_RTL_CRITICAL_SECTION*)(int)s_csecpool.Pop();
					result = ptr;
					cSecRecord = new CSecRecord(ptr, inc);
					s_csecmap[o] = cSecRecord;
				}
				if (cSecRecord.count == 0)
				{
					s_csecmap.Remove(o);
					s_csecpool.Push((int)cSecRecord.csec);
				}
				_RTL_CRITICAL_SECTION* result2 = result;
				return result2;
			}
			finally
			{
				s_mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Deletes only the pooled sections, then frees s_mutex itself. Sections still mapped to
		/// objects are not deleted.
		/// </summary>
		private static unsafe void Free()
		{
			s_mutex.WaitOne();
			try
			{
				while (s_csecpool.Count != 0)
				{
					_RTL_CRITICAL_SECTION* ptr = (_RTL_CRITICAL_SECTION*)(int)s_csecpool.Pop();
					NativeMethods.DeleteCriticalSection(ptr);
					NativeMethods.delete(ptr, 24u);
				}
			}
			finally
			{
				s_mutex.Free();
			}
		}

		private static int on_exit()
		{
			Free();
			return 0;
		}

		static unsafe SafeMonitor()
		{
			s_csecmap = new Hashtable();
			s_csecpool = new Stack();
			s_mutex = new SafeMutex("SafeMonitor");
			NativeMethods._onexit_m(&on_exit);
		}

		public static unsafe void Enter(object o)
		{
			NativeMethods.EnterCriticalSection(GetCriticalSection(o, 1));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool TryEnter(object o)
		{
			if (NativeMethods.TryEnterCriticalSection(GetCriticalSection(o, 1)) != 0)
			{
				return true;
			}
			// Takes back the count that the attempt added, so a contended TryEnter does not keep
			// the mapping alive.
			GetCriticalSection(o, -1);
			return false;
		}

		public static unsafe void Exit(object o)
		{
			NativeMethods.LeaveCriticalSection(GetCriticalSection(o, -1));
		}
	}
}
