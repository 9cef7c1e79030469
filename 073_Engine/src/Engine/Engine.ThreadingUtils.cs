using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Engine
{
	public abstract class ThreadingUtils
	{
		/// <summary>
		/// Return true if this Exception or any inner Exception is a ThreadAbortException.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsThreadAbortException(Exception A_0)
		{
			if (A_0 != null)
			{
				do
				{
					if (A_0 is ThreadAbortException)
					{
						return true;
					}
					// Walks the inner-exception chain until it ends.
					A_0 = A_0.InnerException;
				}
				while (A_0 != null);
			}
			return false;
		}

		/// <summary>
		/// Create a thread and invoke the function.
		/// </summary>
		public static void Spawn(Function f)
		{
			// VFunc holds f so the thread calls f.Invoke0; being a background thread, it does not
			// keep the process alive.
			var thread = new Thread(new VFunc(f).Invoke);
			thread.IsBackground = true;
			thread.Start();
		}
	}
}
