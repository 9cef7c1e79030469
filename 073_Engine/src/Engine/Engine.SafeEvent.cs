/*
 * Adds signal and reset operations to SafeWaitHandle for a native event. DestroyEvent does
 * nothing, so disposing an event only closes its handle. WaitEvent is another name for WaitOne.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Engine
{
	public partial class SafeEvent : SafeWaitHandle
	{
		private void DestroyEvent()
		{
		}

		public void WaitEvent()
		{
			WaitOne();
		}

		public unsafe void Set()
		{
			NativeMethods.SetEvent(m_handle);
			GC.KeepAlive(this);
		}

		public unsafe void Reset()
		{
			NativeMethods.ResetEvent(m_handle);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
					DestroyEvent();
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
