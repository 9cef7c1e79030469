/*
 * Emits IL for one function application. The constructor takes the return and parameter types from
 * the call's type descriptor for the given argument count. If the function meta-object is known at
 * construction, BegCtxt loads it. Otherwise BegArgs stores the function value already on the stack
 * into a fresh local and then loads it from there. BegArg and EndArg wrap each argument in turn,
 * and EndCtxt emits the call itself.
 */
using System;

using cli = System.Reflection;

namespace Generation {
  class CtxtApp : Ctxt {
    private Type m_ret;
    private Type[] m_params;
    private MetaObj m_func;
    private int m_nargs;
    private int m_arg;
    private bool m_tail;
    private unsafe Hex.Tag* m_einfo;

   public unsafe CtxtApp(Ctxt parent, MetaObj func, int nargs, Record16D ty, 
			 bool tail_call, Hex.Tag* einfo) 
      : base(parent) {
      m_func = func;
      m_nargs = nargs;
      m_arg = 0;
      m_tail = tail_call;
      m_einfo = einfo;
      m_ret = IlAsm.GetReturnType(ty, (UInt64) nargs);
      m_params = IlAsm.GetParameterTypes(ty, (UInt64) nargs);
   }

   public override unsafe void BegCtxt(IlAsm bcasm) {
      if (m_func != null)
	m_func.LdFuncArg(bcasm.Emitter(), m_ret, m_params);
   }
    
   public override unsafe void EndCtxt(IlAsm bcasm) {
     m_func.ApplyFunc(bcasm.Emitter(), m_nargs, m_tail, m_einfo, m_ret, 
		      m_params);
   }

   public override void BegArgs(IlAsm bcasm) {
      MetaObj func = MetaObj.NewMetaObj("func", 
					bcasm.Emitter().DefineLocal(IlAsm.ObjType()));
      m_func = func;

      //emit store of function
      //
      func.StVal(bcasm.Emitter());

      //emit load function + coercions to get it on the stack;
      //this is to initialize the function prior to evaluating the
      //arguments.
      //
      func.LdFuncArg(bcasm.Emitter(), m_ret, m_params);

      // possibly create array
      //
      int maxargs = m_nargs;
      
      // When the call passes more arguments than the callee's maxargs, an object array of length
      // nargs is pushed. For example, nargs 5 against maxargs 3 emits the constant 5 followed by
      // newarr object.
      if (maxargs > func.maxargs()) {
	bcasm.Emitter().emit_word(maxargs);
	bcasm.Emitter().emit_instr(cli::Emit.OpCodes.Newarr, typeof(object));
      }
    }

    public override void BegArg(IlAsm bcasm) {
      m_func.BegArg(bcasm.Emitter(), m_arg, m_nargs);
    }

    public override void EndArg(IlAsm bcasm, Record16D ty) {
      m_func.EndArg(bcasm.Emitter(), m_arg, ty, m_nargs);
      // m_arg is the index of the next argument, so EndArg must run exactly once per argument, in
      // order.
      m_arg++;
    }
    
    public virtual void EndArg(IlAsm bcasm, Type ty) {
      m_func.EndArg(bcasm.Emitter(), m_arg, ty, m_nargs);
      m_arg++;
    }
  }
}
