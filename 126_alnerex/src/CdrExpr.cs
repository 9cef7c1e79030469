/*
 * Compiles (cdr x) with exactly one argument; execute returns the tail of a cons, or nil for nil.
 */
using Engine;
using System;

namespace alnerex {
    [Serializable]
    class CdrExpr : Expression, Settable {
	private Expression m_expr;
	public CdrExpr(Analyzer i, Env e, PCons args) {
	    if (args == null) Module1.aid("No arguments to cdr");
	    if (args.tl != null) Module1.aid("Too many arguments to cdr");
	    m_expr = i.analyze(args.hd, e);
	}
	public virtual object execute(Env e) {
	    object o = m_expr.execute(e);
	    if (o == null) return null;
	    PCons l = o as PCons;
	    if (l != null)
		return l.tl;
	    Module1.aid("Bad argument to cdr: ", o); return null;
	}
	public virtual object set(object o, Env e) {
	    PCons l0, l1;
	    object d;
	    // The new tail must itself be a cons, checked before the target is evaluated; nil is
	    // reported too, because nil as PCons is null.
	    l0 = o as PCons;
	    if (l0 == null) {
		Module1.aid(
		  "Attempt to set cdr to non-cons value: ", o);
	    }
	    d = m_expr.execute(e);
	    l1 = d as PCons;
	    if (l1 != null) {
		// The existing cons is changed in place, so every other reference to it sees the new tail.
		l1.tl = l0;
		return l0;
	    }
	    Module1.aid("Bad argument to cdr: ", d); return null;
	}
	public override string ToString() {
	    return string.Format("(cdr {0})", m_expr);
	}
    }
}
