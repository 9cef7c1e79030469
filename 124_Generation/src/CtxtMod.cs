namespace Generation;

using NumericCore;
using HostRuntime.Run;
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;

internal class CtxtMod : Ctxt {

	private IlAsm m_ilasm;
	private ModuleBuilder m_module_builder;
	private Hashtable m_cache;
	private uint m_compilation_options;

	private MetaObj[] m_env;
	private int m_envsize;
	private Closure m_clo;
	private IlEmit m_update;

	// If profiling then the call depth.
	private MetaObj m_calldepth;

	/// <summary>
	/// The type builder, when given, selects the closure kind; every later definition, constant and
	/// update emitter goes through this closure.
	/// </summary>
	public CtxtMod(IlAsm ilasm, uint compilation_options, TypeBuilder tb) : base(null) {
		m_ilasm = ilasm;
		m_compilation_options = compilation_options;
		m_envsize = 0;
		m_update = null;
		m_calldepth = null;

		// Choose between the type builder based closure and the module builder based.
		Closure c;
		if (tb != null)
			c = new ModuleTypeClo(ilasm, tb);
		else
			c = new ModuleRecordClo(ilasm);
		m_clo = c;

		m_cache = new Hashtable();
		// Starts with room for four bindings; DefineDynamicVariable doubles it when full, so the
		// capacity is never zero.
		m_env = new MetaObj[4];
	}

	public ModuleBuilder Builder() {
		return m_clo.Builder();
	}

	public Closure ModuleClosure() {
		return m_clo;
	}

	public bool IsMathcadRegion() {
		// Bit 1 of the compilation options; BegCtxt and EndCtxt test the same bit to decide on
		// profiling.
		return (0 != (1 & (m_compilation_options >> 1)));
	}

	public bool IsLightweightModule() {
		// Bit 0 of the compilation options.
		return (0 != (1 & (m_compilation_options)));
	}

	public uint CompilationFlags() {
		return m_compilation_options;
	}

	public MetaObj StackDepth() {
		return m_calldepth;
	}

	public Delegate UpdateDelegate() {
		return m_clo.UpdateDelegate();
	}

	// Ctxt overrides.
	public override unsafe MetaObj lookup(void* v) {
		// Only dynamic variables added by DefineDynamicVariable are searched; a miss raises rather
		// than returning null.
		MetaObj p = Ctxt.local_lookup(m_env, m_envsize, v);
		if (p == null) {
			string nm = IlAsm.Name(v);
			IlAsm.Raise($"Variable: {nm} undefined");
		}
		return p;
	}

	public override void BegCtxt(IlAsm bcasm) {
		// Emit into the IL generator used to update the module's definitions.
		IlEmit emit = m_clo.Update();
		// Kept so later emits, such as the stack depth reset, go to the same update stream that
		// bcasm now uses.
		m_update = emit;
		bcasm.SetEmitter(emit);

		// Emit a call to reset stack depth for profiling?
		if ((0 != (1 & (m_compilation_options >> 1)))) {
			// Setup the stack depth local variable.
			m_calldepth = MetaObj.NewMetaObj("stack_depth", RuntimeSupport.StackDepth);
			// The reset is emitted before the prolog, so each run of the update starts counting
			// depth from a known value.
			m_update.emit_instr(OpCodes.Call, typeof(RuntimeSupport).GetMethod(nameof(RuntimeSupport.ResetStackDepth)));
		}

		m_update.EmitProlog(bcasm, false);
	}

	public override void EndCtxt(IlAsm bcasm) {
		// Same bit 1 as IsMathcadRegion, passed as a flag when the closure is finished.
		int arg = (int)m_compilation_options >>> 1 & 1;
		m_clo.FinishClosure(bcasm, arg != 0);
	}

	public override bool TopLevel() {
		return true;
	}

	public override bool Alternative() {
		return false;
	}

	public override MetaObj DefineLetVar(string nm, System.Type ty) {
		return m_clo.DefineVariable(nm, ty);
	}

	public override unsafe MetaObj DefineLetVar(void* v) {
		return m_clo.DefineVariable(v);
	}

	public override void EmitReturn(IlEmit emit) {
		emit.EmitReturn();
	}

	// Define the interface to builtins.
	public MetaObj MplConstant(double re, double im) {

		// Lookup the constant.
		HashComplex kmp;
		kmp.m_Re = re;
		kmp.m_Im = im;
		// The struct is boxed once so the same key object is used for both the lookup and the Add.
		object key = kmp;
		object cached = m_cache[key];
		if (cached != null) {
			return (MetaObj)cached;
		}

		// Special cases.
		MetaObj v;
		// Zero and one reuse shared NumVal fields instead of defining a new constant in the
		// closure.
		if (re == 0.0 && im == 0.0) {
			v = MetaObj.NewMetaObj("Zero", typeof(NumVal).GetField(nameof(NumVal.Zero)));
		} else if (re == 1.0 && im == 0.0) {
			v = MetaObj.NewMetaObj("One", typeof(NumVal).GetField(nameof(NumVal.One)));
		} else {

			// Define the constant in the closure.
			v = m_clo.DefineConstant(re, im);
		}

		// Associate the constant with the key for a later reference.
		m_cache.Add(key, v);
		return v;
	}

	public unsafe MetaObj DefineDynamicVariable(void* v, int ord) {
		// Emit the variable into the appropriate instruction stream.
		MetaObj p = m_clo.DefineDynamicVariable(v, ord);

		// Make sure there's room.
		MetaObj[] env = m_env;
		int n = env.Length;
		if (m_envsize == n) {
			// Doubling keeps appends cheap: for example, four bindings grow to eight, then
			// sixteen.
			MetaObj[] new_br = new MetaObj[n * 2];
			env.CopyTo(new_br, 0);
			m_env = new_br;
		}

		// Copy in the new binding.
		m_env[m_envsize++] = p;
		return p;
	}

	public MethodInfo GetApplyMethod(System.Type return_type, System.Type[] parameters) {
		return FunctionUtilities.GetCallMethod(return_type, parameters);
	}

	static private char[] m_fid_punctuation = string.Intern(".:").ToCharArray();
}
