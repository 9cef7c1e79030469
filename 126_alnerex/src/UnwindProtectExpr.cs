/*
 * Compiles (unwind-protect form cleanup). Only the first cleanup form is kept. The finally block
 * runs cleanup whether or not form throws, discards the cleanup value and returns the protected
 * value.
 */
using System;
using Engine;

namespace alnerex {
    [Serializable]
    class UnwindProtectExpr : Expression {
	private Expression m_protected;
	private Expression m_cleanup;
	//
	public UnwindProtectExpr(Analyzer i, Env e, PCons args) {
	    if (args != null && args.tl != null) {
		m_protected = i.analyze(args.hd, e);
		m_cleanup   = i.analyze(args.tl.hd, e);
	    } else {
		Module1.aid("Bad unwind-protect form");
	    }
	}
	public virtual object execute(Env e) {
	    object v;
	    try {
		v = m_protected.execute(e);
	    } finally {
		m_cleanup.execute(e);
	    }
	    return v;
	}
	public override string ToString() {
	    return string.Format("(unwind-protect {0} {1})", m_protected, m_cleanup);
	}
    }
}
