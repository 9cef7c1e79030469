using System;
using Hex;

using cli = System.Reflection;

namespace Generation {

    partial class CtxtFix : Ctxt {
        // free environment
        //
        private MetaObj[] m_free_env;
	// bound environment
	//
	private MetaObj[] m_fix_env;

	private IlEmit m_emit;
	private IlAsm m_asm;
	private Closure m_clo;

	// state
	//
	private int m_captured;
	private Boolean m_continuation;
	private cli::Emit.Label m_fix_body_label;
	private Boolean m_assembling_body;
	private int m_assembling_lambda; //which lambda func we are assembling

	// plain constructor
	//
        public unsafe CtxtFix(Ctxt parent, IlAsm bcasm, Boolean is_continuation,
			    Record16B*fix_vars, Record16B*free_vars) : base (parent)  {
	    m_captured = 0;
	    m_continuation = is_continuation;
	    m_assembling_body = false;
	    m_assembling_lambda = 0;

	    m_emit = bcasm.Emitter();
	    m_asm = bcasm;

	    CreateEnv(*fix_vars, *free_vars, bcasm);
	}

	// NFuncs
	//
	public int Nfuncs() {
	    return m_fix_env.Length;
	}

	public override unsafe MetaObj lookup(void*var) {
	    // While assembling the body, names of the bound functions and enclosing scopes are
	    // visible; inside a lambda, non-continuation functions only see their free environment and
	    // then the root.
	    if (m_assembling_body) {
		MetaObj meta = local_lookup(m_fix_env, var);
		if (meta != null) return meta;
		return Parent().lookup(var);
	    } else {
		MetaObj meta = local_lookup(m_fix_env, var);
		if (meta != null) return meta;
		if (m_continuation) { 
		  return Parent().lookup(var);
		}
		meta = local_lookup(m_free_env, var);
		if (meta != null) return meta;
		return Root().lookup(var);
	    }
	}

	public override void BegCtxt(IlAsm emission) {
	  if (m_continuation) {
	    // we actually use a non-ssa style. assembling the code
	    // for the fix body is invoked in-between the assembly of
	    // the function definitions. consequently we have to use
	    // a branch here.

	    cli::Emit.Label lab = m_emit.new_label();
	    m_fix_body_label = lab;
	    // The branch skips over the function definitions emitted before the body; BegFixBody
	    // defines the target label.
	    m_emit.emit_branch(m_fix_body_label);
	  }
	}

	public override void EndCtxt(IlAsm emission) {
	    if (!m_assembling_body)
		IlAsm.Raise("assembly error: empty FIX body");
	}

	// EmitReturn
	//
	// this can be used in two ways, depending on m_continuation.
	//
	public override void EmitReturn(IlEmit emit) {
	  // In a standalone function's lambda the return is emitted here; in the body or a
	  // continuation, the enclosing context returns.
	  if (!m_assembling_body && !m_continuation) {
	      emit.emit_value_assertion();
	      emit.emit_return();
	  } else {
	    Parent().EmitReturn(emit);
	  }
	}

	// Ctxt::EmitBranch()
	//
	// If the closure is not ours, we pass this up the context
	// because we do not have control over the old body labels
	//
	public override void EmitBranch(IlEmit emit, 
					Closure clo, cli::Emit.Label lab) {
	    if (m_clo == clo)
		emit.emit_branch(lab);
	    else
		Parent().EmitBranch(emit, clo, lab);
	}

	// body assembly directives
	// 
	public void EndFixBody(IlAsm bcasm) {
	    m_assembling_body = false;
	}

	public void BegFixBody(IlAsm bcasm) {
	    if (m_continuation) m_emit.emit_label_def(m_fix_body_label);
	    m_assembling_body = true;
	    bcasm.SetEmitter(m_emit);
	    // The closure instance on the stack is stored in a local so functions can reach it through
	    // m_clo.
	    if (m_clo.HasInstance()) {
		MetaObj inst = 
		    MetaObj.NewMetaObj("clo", 
				       m_emit.DefineLocal(m_clo.GetInstanceType()));
		inst.StVal(m_emit);
		m_clo.SetInstance(inst);
	    }
	}

	// code generation
	//
	public override unsafe void DeclareFunction(int i, Record16B args, Tag *einfo) {
	    m_fix_env[i].DeclareFunction(args, einfo);
	}

	public override IlEmit BegFunction() {
	    // Functions are assembled in order; EndFunction moves to the next index, which must stay
	    // below Nfuncs.
	    return (object) m_fix_env[m_assembling_lambda] as IlEmit;
	}

	public override bool EndFunction() {
	    m_assembling_lambda++;
	    return true;
	}
    }
}
