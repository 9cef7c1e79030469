/*
 * Adds mutex release operations to SafeWaitHandle. A thread can hold this mutex recursively, so
 * EnsureReleased and disposal call ReleaseMutex until it fails. That drops every hold the calling
 * thread has, whatever its depth.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Engine
{
	public partial class SafeMutex : SafeWaitHandle
	{
		private unsafe void DestroyMutex()
		{
			while (NativeMethods.ReleaseMutex(m_handle) != 0)
			{
			}
			GC.KeepAlive(this);
		}

		public unsafe void ReleaseMutex()
		{
			// Undoes one WaitOne; a thread that waited twice must release twice.
			NativeMethods.ReleaseMutex(m_handle);
			GC.KeepAlive(this);
		}

		public unsafe void EnsureReleased()
		{
			while (NativeMethods.ReleaseMutex(m_handle) != 0)
			{
			}
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
					DestroyMutex();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
