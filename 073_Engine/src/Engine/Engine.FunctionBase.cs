/*
 * Turns the fixed-arity Invoke0 to Invoke3 calls into one Invoke(object[]) call, so a subclass
 * only implements Invoke.
 */
using System;

namespace Engine
{
	[Serializable]
	public abstract class FunctionBase : Function
	{
		public abstract object Invoke(object[] args);

		public virtual object Invoke0()
		{
			// Passes null rather than an empty array, so an Invoke override must accept null args.
			return Invoke(null);
		}

		public virtual object Invoke1(object A_0)
		{
			object[] array = new object[1];
			array[0] = A_0;
			return Invoke(array);
		}

		public virtual object Invoke2(object A_0, object A_1)
		{
			object[] array = new object[2];
			array[0] = A_0;
			array[1] = A_1;
			return Invoke(array);
		}

		public virtual object Invoke3(object A_0, object A_1, object A_2)
		{
			object[] array = new object[3];
			array[0] = A_0;
			array[1] = A_1;
			array[2] = A_2;
			return Invoke(array);
		}
	}
}
