using MplProcBind;
using System;
using System.Reflection.Emit;

namespace gen {
  /// <summary>
  /// Local compilation context for applications.
  /// <br/>The target function is loaded at the beginning of the context and
  /// applied to the arguments at the end of the context.
  /// <br/>If the number of arguments exceeds the maximum number of arguments
  /// of the target function, a separate object array is allocated for the
  /// arguments.
  /// </summary>
  class CtxtApp : Ctxt {
    // private data
    private Type    m_ret;      // return type
    private Type[]  m_params;   // parameter type
    private MetaObj m_func;     // object maintaining function representation
    private int     m_nargs;    // total number of arguments
    private int     m_arg;      // counter to keep track of argument
    private bool    m_tail;     // true if tail call
    private unsafe Hex.Tag* m_einfo;    // error information

    /// <summary>
    /// Initialising constructor
    /// </summary>
    /// <param name="parent">parent compilation context</param>
    /// <param name="func">target function</param>
    /// <param name="nargs">number of arguments</param>
    /// <param name="ty">static function type</param>
    /// <param name="tail_call">is the application in tail call position?</param>
    /// <param name="einfo">error information</param>
    public unsafe CtxtApp(Ctxt parent, MetaObj func, int nargs, o ty, 
                          bool tail_call, Hex.Tag* einfo) : base(parent) {
      m_func = func;
      m_nargs = nargs;
      m_arg = 0;
      m_tail = tail_call;
      m_einfo = einfo;
      // The return and parameter types are taken for exactly nargs arguments, so partial or
      // over-application sees the type at that depth.
      m_ret = IlAsm.GetReturnType(ty, (uint) nargs);
      m_params = IlAsm.GetParameterTypes(ty, (uint) nargs);
    }
    /// <summary>
    /// Action at the beginning of a compilation context.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    public override void BegCtxt(IlAsm bcasm) {
      // The function is null when it is produced by the argument expressions; BegArgs then sets it
      // from the stack.
      if (m_func != null) {
        m_func.LdFuncArg(bcasm.Emitter(), m_ret, m_params);
      }
    }
    /// <summary>
    /// Action at the end of a compilation context.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    public override unsafe void EndCtxt(IlAsm bcasm) {
      // This needs m_func to have been set by the constructor or by BegArgs.
      m_func.ApplyFunc(bcasm.Emitter(), m_nargs, m_tail, m_einfo, m_ret,
                       m_params);
    }
    /// <summary>
    /// Action to take at the beginning of the arguments.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    public override void BegArgs(IlAsm bcasm) {
      var emit = bcasm.Emitter();
      // When no function was given, the function value on the stack is spilled to a fresh object
      // local so that it can be reloaded as a function argument.
      if (m_func == null) {
        var loc  = emit.DefineLocal(IlAsm.ObjType());
        m_func = MetaObj.NewMetaObj("func", loc);
        m_func.StVal(bcasm.Emitter());
        m_func.LdFuncArg(bcasm.Emitter(), m_ret, m_params);
      }
      // When nargs exceeds maxargs, the array of length nargs is pushed before any argument, so
      // each argument's hooks can store into it.
      if (m_nargs > m_func.maxargs()) {
        bcasm.Emitter().emit_word(m_nargs);
        /*
         * If we have too many arguments, allocate a separate array for it.
         */
        bcasm.Emitter().emit_instr(OpCodes.Newarr, typeof(object));
      }
    }
    /// <summary>
    /// Run-time action to take at the beginning of an argument.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    public override void BegArg(IlAsm bcasm) {
      m_func.BegArg(bcasm.Emitter(), m_arg, m_nargs);
    }
    /// <summary>
    /// Run-time action to take at the end of an argument.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    /// <param name="ty">MPL static type of value argument</param>
    public override void EndArg(IlAsm bcasm, o ty) {
      m_func.EndArg(bcasm.Emitter(), m_arg, ty, m_nargs);
      // The counter moves on only after EndArg, so BegArg and EndArg for one argument share the
      // same index.
      m_arg += 1;
    }
    /// <summary>
    /// Run-time action to take at the end of an argument.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    /// <param name="ty">.NET static type of value argument</param>
    public virtual void EndArg(IlAsm bcasm, System.Type ty) {
      m_func.EndArg(bcasm.Emitter(), m_arg, ty, m_nargs);
      m_arg += 1;
    }
  } // CtxtApp
} // gen
