/*
 * Wraps a Function as a parameterless void method so that it can serve as a ThreadStart; Invoke
 * calls Invoke0 and discards the result.
 */
using System;

namespace Engine
{
	internal class VFunc
	{
		public Function m_function;

		public VFunc(Function f)
		{
			m_function = f;
		}

		public void Invoke()
		{
			m_function.Invoke0();
			GC.KeepAlive(this);
		}
	}
}
