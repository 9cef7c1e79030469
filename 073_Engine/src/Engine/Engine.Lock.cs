/*
 * Wraps a native wait handle and the name it was created with, and closes the handle when
 * disposed. Subclasses supply the handle and add release or signal operations.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Engine
{
	public abstract class SafeWaitHandle : IDisposable
	{
		protected string m_name;

		protected unsafe void* m_handle;

		protected unsafe SafeWaitHandle(string A_0, void* A_1)
		{
			m_name = A_0;
			m_handle = A_1;
		}

		private unsafe void DestroyHandle()
		{
			NativeMethods.CloseHandle(m_handle);
			GC.KeepAlive(this);
		}

		private unsafe void FinalizeHandle()
		{
			NativeMethods.CloseHandle(m_handle);
			GC.KeepAlive(this);
		}

		public unsafe void WaitOne()
		{
			// The wait result is ignored, so this call reports neither a timeout nor a failure.
			NativeMethods.WaitForSingleObject(m_handle, uint.MaxValue);
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool WaitOneWithTimeout(int A_0)
		{
			int result;
			// Returns false only when the wait result is 258; every other result, including an
			// error, gives true.
			if (NativeMethods.WaitForSingleObject(m_handle, (uint)A_0) == 258)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			GC.KeepAlive(this);
			return result != 0;
		}

		/// <summary>
		/// Same as Dispose: the native handle is closed, so the object must not be used afterwards.
		/// </summary>
		public void Free()
		{
			Dispose();
			GC.KeepAlive(this);
		}

		public override string ToString()
		{
			return m_name;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// Both branches close the handle; the flag only picks which private method does it.
			if (A_0)
			{
				DestroyHandle();
			}
			else
			{
				FinalizeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
