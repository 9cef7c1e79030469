/*
 * Context for the body of a lambda. BegCtxt switches the assembler to the function's emitter and
 * emits the prolog, and EndCtxt emits the epilog. Parameters resolve through the environment built
 * from the argument record, and let-bound variables become locals of this function. Tracing is
 * enabled if either the compilation-flag check or the function's own setting is true.
 */
using System;
using Hex;

namespace Generation {
    class LambdaContext : Ctxt {
        private IlEmit m_func;
        private MetaObj[] m_env;
	private unsafe Tag *m_einfo;
	private Boolean m_trace;
	private MetaObj m_einfo_local;

	public unsafe LambdaContext(Ctxt parent, IlEmit func, Record16B args, Tag *einfo) 
	    : base(parent) {

	    m_func = func;
	    m_einfo = einfo;
	    m_func.EnableTracing(m_func.IlAssembler().CompilationFlags(2u)
				 || m_func.TracingEnabled());
	    m_env = func.CreateParameterEnv(args);
	}

	public override unsafe MetaObj lookup(void *v) {
	    // Parameters shadow outer bindings of the same key; any miss goes to the parent.
	    MetaObj meta = local_lookup(m_env, v);
	    if (meta != null) return meta;
	    return Parent().lookup(v);
	}

	public override MetaObj DefineLetVar(String nm, Type ty) {
	    return MetaObj.NewMetaObj(nm, m_func.DefineLocal(ty));
	}

	public override unsafe MetaObj DefineLetVar(void*v) {
	    return MetaObj.NewMetaObj(v, m_func.DefineLocal(v));
	}

       public override void BegCtxt(IlAsm bcasm) {
	  bcasm.SetEmitter(m_func);
	  m_func.EmitProlog(bcasm, true);
       }
    
       public override void EndCtxt(IlAsm bcasm) {
	  m_func.EmitEpilog(bcasm);
       }

       /// <summary>
       /// Both queries return false without asking the parent, so they never look past the function
       /// boundary.
       /// </summary>
       public override bool TopLevel() {
	   return false;
       }

       public override bool Alternative() {
	   return false;
       }

       public override void EmitReturn(IlEmit emit) {
	    // A stack probe is emitted before the return is delegated up.
	    m_func.EmitStackProbe(emit.IlAssembler(), false);
	    Parent().EmitReturn(emit);
       }

       private bool ShouldTrace() {
	   return (m_func.IlAssembler().CompilationFlags(2u)
		   || m_func.TracingEnabled());
       }
    }
}
