/*
 * Compiles (if cond then [else]). Only one branch is evaluated, chosen by Module1.aor on the
 * condition value.
 */
using System;
using Engine;

namespace alnerex {
    [Serializable]
    class IfExpr : Expression {
	private Expression m_cond;
	private Expression m_then;
	private Expression m_else;
	//
	public IfExpr(Analyzer i, Env e, PCons args) {
	    object o;
	    if (args != null) {
		o = args.hd;
		// The null checks mean a literal nil written as the condition or the consequent is
		// reported as malformed.
		if (o != null) {
		    m_cond = i.analyze(o, e);
		    args   = args.tl;
		    if (args != null) {
			o = args.hd;
			if (o != null) {
			    m_then = i.analyze(o, e);
			    args   = args.tl;
			    if (args != null) {
				o = args.hd;
				if (o != null) {
				    m_else = i.analyze(o, e);
				    return;
				} // nil otherwise
			    }
			    // A missing or nil else form becomes a quoted nil. Any forms after the third are
			    // ignored.
			    m_else = new QuoteExpr(null);
			    return;
			} // otherwise error
		    } // otherwise error
		    Module1.aid("Malformed if statement (no consequent");
		} // otherwise error
	    } // otherwise error
	    Module1.aid("Malformed if statement (no arguments)");
	}
	public virtual object execute(Env e) {
	    object o = m_cond.execute(e);
	    if (Module1.aor(o)) {
		object r = m_then.execute(e);
		return r;
	    } else {
		object r = m_else.execute(e);
		return r;
	    }
	}
	public override string ToString() {
	    return string.Format("(if {0} {1} {2})", m_cond, m_then, m_else);
	}
    }
}
