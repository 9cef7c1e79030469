/*
 * Compiles (car x) with exactly one argument. execute returns the head of a cons, and nil for nil.
 * As a Settable, set evaluates x and overwrites that cons's head in place, returning the new
 * value; a non-cons is reported through Module1.aid.
 */
using Engine;
using System;

namespace alnerex {
    [Serializable]
    class CarExpr : Expression, Settable {
	private Expression m_expr;
	public CarExpr(Analyzer i, Env e, PCons args) {
	    if (args == null) Module1.aid("No arguments to car");
	    if (args.tl != null) Module1.aid("Too many arguments to car");
	    m_expr = i.analyze(args.hd, e);
	}
	public virtual object execute(Env e) {
	    object o = m_expr.execute(e);
	    if (o == null) return null;
	    PCons l = o as PCons;
	    if (l != null)
		return l.hd;
	    Module1.aid("Bad argument to car: ", o); return null;
	}
	public virtual object set(object o, Env e) {
	    object d = m_expr.execute(e);
	    PCons l = d as PCons;
	    if (l != null) {
		l.hd = o;
		return o;
	    }
	    Module1.aid("Bad argument to car: ", d); return null;
	}
	public override string ToString() {
	    return string.Format("(car {0})", m_expr);
	}
    }
}
