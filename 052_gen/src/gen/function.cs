using System;
using Hex;
using Mpl;
using System.Reflection;
using System.Reflection.Emit;


namespace gen
{
/// This IlEmit subclass must be tightly coupled to the transient method generator.
/// It must maintain the semantics of Synchronization between the ILGenerator and the DynamicMethod.
///	Managing Synchronization will involve some deferral of sequential or scoped actions, but that's ok.
/// An IlEmit must be associated with a Closure context to define the references that may be taken
/// Alternatively, the closure itself can access this information by analysis of the Closure structure.

	//DyanmicMethod implementations require an additional Load argument
	//This is because the Closure isn't an instance of a class

	internal class DynamicMethodFunction : MethodFunction
	{
		System.Type        m_delegate_type;
		MethodInfo         m_delegate_invoke;

		public DynamicMethodFunction(string f, Closure clo, Type ty, Type[] tys) : base(f, clo, ty, tys) {
			// The delegate value is defined in the closure as the function is created, because
			// Ordinal and LdClosure both read m_delegate.
			m_delegate = clo.DefineFunctionValue(this, ftype.objfn);
		}

		public unsafe DynamicMethodFunction(void* f, Closure clo) : base(f, clo) {
			m_delegate = clo.DefineFunctionValue(this, ftype.objfn);
		}

		public override int                 Ordinal () { return m_delegate.Ordinal (); }
		/// <summary>
		/// The delegate is loaded before the closure record, so it sits below the record on the
		/// evaluation stack.
		/// </summary>
		public override bool               LdClosure (IlEmit emit)   { m_delegate.LdVal (emit); return (base.LdClosureRecord (emit)); }

		/// <summary>
		/// The delegate type is cached on first use, so the base lookup runs at most once per
		/// function.
		/// </summary>
		public virtual   Type                 GetDelegateType    () { return m_delegate_type   = m_delegate_type   == null ? base  .GetDelegateType    () : m_delegate_type;   }
		public virtual   MethodInfo           GetDelegateInvoke  () { return m_delegate_invoke = m_delegate_invoke == null ? GetDelegateType () .GetMethod ("Invoke") : m_delegate_invoke; }

		/// <summary>
		/// The tail prefix must come directly before the call instruction, which is why it is
		/// emitted first.
		/// </summary>
		public override unsafe void       CallFunc(IlEmit emit, int nargs, bool tail, Tag* einfo, Type rtype, Type[] mplparams)	{
			if (tail)
				emit.emit_tailcall();

			OpCode op = OpCodes.Call;
			// The call goes to the delegate's Invoke method, so the delegate loaded by LdClosure
			// must already be on the stack.
			emit.emit_call(einfo, op, GetDelegateInvoke());
		}
	}
	/// Top Level Function
	internal class DynamicUpdateFunction : DynamicMethodFunction
	{
		static Type[]      m_update_params;
		/// <summary>
		/// The static constructor allocates the shared parameter list once for every update
		/// function: two object arrays.
		/// </summary>
		static DynamicUpdateFunction() { m_update_params = new Type[2]{typeof(object[]), typeof(object[])}; }
		/// <summary>
		/// Exported variables are stored into the state array before the return instruction, so the
		/// caller sees the new state.
		/// </summary>
		public override void           EmitReturn ()           { LoadExportedVariables (jx.Exports ()); emit_return (); }
		// coerce the repertoire of locations into an object array and return new state as 2nd result
		private void LoadExportedVariables (MetaObj[] exports) { int m = 0; if (0 < exports.Length)
		{
			// Null exports are skipped, and their array slots keep whatever the array already
			// held. An empty export list stores nothing.
			do {
				MetaObj   ev = exports [m];
				if (ev != null)
					LoadExportedVariable (ev, m);
				m += 1;
			} while (m < exports.Length);
		}	}
		/// <summary>
		/// Argument 2 is the state array. A primitive value is boxed before Stelem_Ref, for example
		/// an int becomes an object. Values that are already references are stored unchanged.
		/// </summary>
		private void LoadExportedVariable (MetaObj ev, int ord) { Ldarg (2); emit_word (ord); ev.LdVal (this); Type ty; if ((ty = ev.RepresentationType ()) != null && ty.IsPrimitive) emit_instr (System.Reflection.Emit.OpCodes.Box, ty); emit_instr (System.Reflection.Emit.OpCodes.Stelem_Ref); }
	}

}
