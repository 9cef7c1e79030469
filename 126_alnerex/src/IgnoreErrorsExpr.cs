/*
 * Compiles two error-catching forms. ignore-errors runs its forms as a progn and turns any
 * Exception into nil. handler-case evaluates one form. If that throws, it builds the handler
 * lambda in the current Env and calls it with the caught exception, whose result becomes the
 * form's value.
 */
using System;
using Engine;

namespace alnerex {
  [Serializable]
  class IgnoreErrorsExpr : Expression {
    private Expression m_expr;
    //
    public IgnoreErrorsExpr(Analyzer i, Env e, PCons args) {
      // A body whose first form is literally nil is rejected as a bad form.
      if (args !=null && args.hd != null) {
	m_expr = PrognExpr.NewPrognExpr(i, e, args);
      } else {
	Module1.aid("Bad ignore-errors form");
      }
    }
    /// <summary>
    /// The value of the forms, or nil when they raise an error.
    /// </summary>
    public virtual object execute(Env e) {
      try {
	return m_expr.execute(e);
      } catch (Exception) {
	return null;
      }
    }
    public override string ToString() {
      return string.Format("(ignore-errors {0})", m_expr);
    }

  }

  [Serializable]
  class HandlerCaseExpr : Expression {
    private Expression m_expr;
    private LambdaExpr m_handler;
    //
    public HandlerCaseExpr(Analyzer i, Env e, PCons args) {
      if (args != null) {
	object a = args.hd;
	if (a != null) {
	  PCons b = args.tl;
	  if (b != null) {
	    a = b.hd;
	    if (a != null) {
	      PCons c = a as PCons;
	      // The handler clause must be a cons with a tail. Its first element is skipped, and the
	      // tail is read as lambda list plus body.
	      if (c != null && c.tl != null) {
		  m_expr = i.analyze(args.hd, e);
		  m_handler = new LambdaExpr(i, e, c.tl);
		  return;
	      }
	    }
	  }
	}
      }
      Module1.aid("Bad handler-case form");
    }
    public virtual object execute(Env e) {
      object o;
      LambdaExpr f;
      //
      try {
	o = m_expr.execute(e);
      } catch (Exception v) {
	// LambdaExpr.execute returns a new lambda bound to e, so the handler sees the variables in
	// scope at the handler-case.
	f = m_handler.execute(e) as LambdaExpr;
	if (f != null) {
	  // Invoke1 receives the caught exception object as the handler's argument.
	  o = f.Invoke1(v);
	  return o;
	} else {
	  throw new Exception("handler-case: could not execute handler", v);
	}
      }
      return o;
    }
    public override string ToString() {
      return string.Format("(handler-case {0} {1})", m_expr, m_handler);
    }
  }
}
