using System;
using Engine;
using utl_mgd;

namespace alnerex {
  /// this is for anonymous functions (lambdas)
  [Serializable]
  class LambdaExpr : FunctionBase, Expression {
    /// <summary>
    /// Parameter list, the definition-time environment and the analyzed body; each call binds its
    /// arguments in a new Env whose parent is m_parent_env.
    /// </summary>
    private ArgSpec    m_argspec;
    private Env        m_parent_env;
    private Expression m_body;

    public LambdaExpr(Analyzer i, Env e, PCons args) {
      if (args != null) {
	ArgSpec s = new ArgSpec(i, args.hd);
	m_argspec     = s;
	m_parent_env  = e;
	if (args.tl == null) Module1.aid("Lambda has no body");
	Env n = new Env(m_parent_env, s.@params());
	// The body is analyzed against an Env holding the parameters, so references to them resolve as
	// locals; a one-form body is used directly with no progn wrapper.
	m_body = PrognExpr.NewPrognExpr(i, n, args.tl);
      } else {
	Module1.aid("No arguments to lambda");
      }
    }
    //    we can create the one below, which is the
    //    lambda, just with the environment set
    private LambdaExpr(ArgSpec a, Env e, Expression body) {
      m_argspec     = a;
      m_parent_env  = e;
      m_body        = body;
    }
    //    this is called by the assigner, and has the
    //    good environment to explore
    public override object Invoke(object[] args) {
      Expression e = m_body;
      ArgSpec s = m_argspec;
      Env n = new Env(m_parent_env, s.bind(args));
      return e.execute(n);
    }
    //    in this case, called by a defun
    public virtual object execute(Env e) {
      // Each evaluation returns a fresh closure over the current environment; the analyzed lambda
      // itself is never invoked.
      return new LambdaExpr(m_argspec, e, m_body);
    }
    public override string ToString() {
      return "(lambda " + PCons._ToString(m_argspec) + " " + PCons._ToString(m_body) + ")";
    }
  }
  [Serializable]
  class MacroExpr : LambdaExpr {
    public MacroExpr(Analyzer i, Env e, PCons args) :
      base(i, e, args) {
    }
    /// <summary>
    /// A macro evaluates to itself, so it never captures the environment of the place it is
    /// evaluated.
    /// </summary>
    public override object execute(Env e) {
      return this;
    }
  }
}
