using MplPrelude;
using VelriNix;

namespace BrideTro
{
	// Only variable name---no value to make copy of
	public class VariableOnly
	{
		/// <summary>
		/// Shared instance; the public constructor still allows other, distinct instances.
		/// </summary>
		public static VariableOnly singleton = new VariableOnly();
		public VariableOnly() { }
		public override string ToString() { return "VariableOnly"; }
	}

}
