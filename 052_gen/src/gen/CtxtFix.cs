using MplProcBind;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace gen {
  /// <summary>
  /// Local compilation context for fixpoints.
  /// <br/>A fixpoint context stores the environments of the fix-bound 
  /// functions and of the free variables separately.
  /// <br/>While assembling the function bodies, variables are looked up in
  /// the fix-bound environment, then in the free environment (or the parent
  /// context for continuations), then in the root context. While assembling
  /// the fixpoint body, variables are looked up in the fix-bound environment,
  /// then in the parent context.
  /// <br/>For continuations, the function code is jumped over so that
  /// execution continues at the fixpoint body.
  /// </summary>
  partial class CtxtFix : Ctxt {
    // private data
    private MetaObj[] m_free_env;         // free variables
    private MetaObj[] m_fix_env;          // fix-bound variables
    private int       m_captured;         // how many variables are free in the fix body
    private bool      m_continuation;     // is it a continuation?
    private Label     m_fix_body_label;   // label where function body is
    private bool      m_assembling_body;  // are we assembling the fix body code?
    private int       m_assembling_lambda;// which subsequent lambda are we assembling?
    private IlEmit    m_emit;             // emitter for emitting the branch first
    private IlAsm     m_asm;              // IL assembler context
    private Closure   m_clo;              // closure this fix was originally based on

    /// <summary>
    /// Initialising constructor
    /// </summary>
    /// <param name="parent">parent compilation context</param>
    /// <param name="bcasm">IL assembler context</param>
    /// <param name="is_continuation">is this context based on a 
    /// continuation?</param>
    /// <param name="fix_vars">vector of fix-bound variables</param>
    /// <param name="free_vars">vector of free variables</param>
    public unsafe CtxtFix(Ctxt parent, IlAsm bcasm, bool is_continuation, 
                          q* fix_vars, q* free_vars) : base(parent) {
      m_captured = 0;
      m_continuation = is_continuation;
      m_assembling_body    = false;
      m_assembling_lambda = 0;
      m_emit = bcasm.Emitter();
      m_asm = bcasm;

      // The environments are built last, after the emitter and assembler fields they may depend on
      // have been set.
      CreateEnv(*fix_vars, *free_vars, bcasm);
    }
    /// <summary>
    /// Get the number of function parameters of the fixpoint.
    /// </summary>
    public int Nfuncs() {
      // m_fix_env holds one entry per fix-bound function.
      return m_fix_env.Length;
    }
    /// <summary>
    /// Look up a variable using the fixpoint context's logic. 
    /// <br/>When assembling the fixpoint body, the fix-bound environment is
    /// checked first, then the parent context.
    /// <br/>When assembling the functions, the fix-bound environment is
    /// checked first; for continuations the parent context follows, otherwise
    /// the free environment and then the root context.
    /// </summary>
    /// <param name="var">pointer to variable</param>
    public unsafe override MetaObj lookup(void* var) {
      // The order of these lookups sets shadowing: fix-bound names hide parent or free names of
      // the same identity.
      if (m_assembling_body) {
        /*
         * In the fixpoint body, the functions are looked up in the
         * fixpoint, then in the parent context.
         */
        var fix = local_lookup(m_fix_env, var);
        if (fix != null) return fix;
        else             return Parent().lookup(var);
      } else {
        /*
         * In the function bodies, the fix env has to be checked first,
         * then the parent for continuations, else free, then root.
         */
        var lam = local_lookup(m_fix_env, var);
        if (lam != null)                     return lam;
        else if (m_continuation)             return Parent().lookup(var);
        else {
          // Non-continuation functions are compiled as separate methods, so only the captured free
          // variables and root globals are visible to them, never the enclosing locals.
          var fre = local_lookup(m_free_env, var);
          if (fre != null)                   return fre;
          else                               return Root().lookup(var);
        }
      }
    }
    /// <summary>
    /// Actions to take at the beginning of a compilation context.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    public override void BegCtxt(IlAsm bcasm) {
      if (m_continuation) {
        // in a continuation, first jump over everything to come
        m_fix_body_label = m_emit.new_label();
        m_emit.emit_branch(m_fix_body_label);
      }
    }
    /// <summary>
    /// Actions to take at the end of a compilation context.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    public override void EndCtxt(IlAsm bcasm) {
      // The flag is still true only if BegFixBody ran without a later EndFixBody, so its absence
      // means no fix body was assembled.
      if (!m_assembling_body) 
        IlAsm.Raise("assembly error: empty FIX body");
    }
    /// <summary>
    /// Emit a return instruction.
    /// </summary>
    public override void EmitReturn(IlEmit emit) {
      // The body and continuation code run inside the parent's method, so the parent's return is
      // used; separate function methods check the value and return themselves.
      if (m_assembling_body || m_continuation) {
        Parent().EmitReturn(emit);
      } else {
        emit.emit_value_assertion();
        emit.emit_return();
      }
    }
    /// <summary>
    /// Emit a branch to the specified label if the target closure is the
    /// closure of this context; otherwise the branch is delegated to the
    /// parent context.
    /// </summary>
    /// <param name="emit">code emission context</param>
    /// <param name="clo">target closure</param>
    /// <param name="lab">target label</param>
    public override void EmitBranch(IlEmit emit, Closure clo, Label lab) {
      // A branch to a label is valid only inside this closure's own code; other closures are
      // passed upward until one matches.
      if (m_clo == clo) {
        emit.emit_branch(lab);
      } else {
        Parent().EmitBranch(emit, clo, lab);
      }
    }
    /// <summary>
    /// Actions to take at the end of the fixpoint body.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    public void EndFixBody(IlAsm bcasm) {
      m_assembling_body = false;
    }
    /// <summary>
    /// Actions to take at the beginning of the fixpoint body.
    /// </summary>
    /// <param name="bcasm">IL assembler context</param>
    public void BegFixBody(IlAsm bcasm) {
      // The label has to be defined here because BegCtxt branched to it for continuations.
      if (m_continuation) 
        m_emit.emit_label_def(m_fix_body_label);

      m_assembling_body = true;
      // The body is emitted with the emitter saved at construction, undoing any switch made for
      // function bodies.
      bcasm.SetEmitter(m_emit);

      if (m_clo.HasInstance()) {
        MetaObj mo;
        /*
         * store the closure instance in a local variable
         */
        mo  = MetaObj.NewMetaObj("clo", m_emit.DefineLocal(m_clo.GetInstanceType()));
        // StVal is expected to pop the closure instance, which must be on the stack when the body
        // begins.
        mo.StVal(m_emit);
        m_clo.SetInstance(mo);
      }
    }
    /// <summary>
    /// Actions to take for the specified function, 
    /// corresponding to a <code>lambda</code> definition, 
    /// right before opening.
    /// </summary>
    /// <param name="i">function number</param>
    /// <param name="args">function arguments</param>
    /// <param name="einfo">error information</param>
    public unsafe override void DeclareFunction(int i, q args, Hex.Tag* einfo) {
      m_fix_env[i].DeclareFunction(args, einfo);
    }
    /// <summary>
    /// Actions to take for the next function assembly.
    /// </summary>
    public override IlEmit BegFunction() {
      // Functions must be assembled in fix-env order, since the index only moves forward in
      // EndFunction.
      return (object) m_fix_env[m_assembling_lambda] as IlEmit;
    }
    /// <summary>
    /// Actions to take for the next function assembly.
    /// </summary>
    public override bool EndFunction() {
      m_assembling_lambda += 1;
      return true;
    }
  } // CtxtFix
} // gen
