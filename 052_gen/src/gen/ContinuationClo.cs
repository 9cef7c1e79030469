using Hex;
using Mpl;
using System.Reflection.Emit;


namespace gen
{
	/* ContinuationClo builds a function which begins with an envelope of r_continuationframe
	 * this is sort of the opposite of EnvelopeClo which ends with one, but its simpler than that
	 * because the type is known - ContinuationFrame. So the closure is the same as r_continuationframe
	 * I think the problem was that the record type prevented any other parameters from being added
	 * e.g. checked method parameters added after the frame.
	 */
	internal class ContinuationClo : Closure
	{
		public MethodFunction m_parent;

		/// <summary>
		/// The parent method function is captured so that each continuation function is tied to the
		/// method it continues.
		/// </summary>
		public ContinuationClo (IlAsm il, IlEmit mf) : base (il) { m_parent = mf.GetMethodFunction (); }
		public override unsafe IlEmit   DefineFunction (void* f) { return new ContinuationFunction (f, m_parent, this); }
		/// <summary>
		/// A continuation has no closure instance to load, so loading one raises an error.
		/// </summary>
		public override void     LdVal           (IlEmit     emit) { IlAsm.Raise ("invalid continuation"); }
		public override bool     HasInstance     ()          { return false; /* continuations can have no local vars */ }
	}
}
