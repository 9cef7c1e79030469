/*
 * Holds a collection of definitions, a Function and an optional finalizer Function as a
 * depman.Action; Release runs the finalizer when one was supplied, and ToString shows the wrapped
 * Function.
 */
using System.Collections;
using System.Runtime.InteropServices;
using Mpl.Run;
using alnerex;
using depman;
using System;
namespace Engine
{
	public class LispEval : depman.Action, IDisposable
	{
		private ICollection m_defs = null;

		private Function m_func = null;

		private Function m_finalizer = null;

		public LispEval(ICollection defs, Function func, Function finalizer)
		{
			m_defs = defs;
			m_func = func;
			m_finalizer = finalizer;
		}

		public virtual ICollection GetDefs()
		{
			return m_defs;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsUndefine()
		{
			return false;
		}

		/// <summary>
		/// A null m_finalizer makes Release a no-op; otherwise the finalizer is called with no
		/// arguments on every call to Release.
		/// </summary>
		public virtual void Release()
		{
			Function finalizer = m_finalizer;
			if (finalizer != null)
			{
				finalizer.Invoke0();
			}
			GC.KeepAlive(this);
		}

		public override string ToString()
		{
			string result = string.Format("{{LispEval: {0}}}", m_func);
			GC.KeepAlive(this);
			return result;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
