/*
 * Compiles a sequence of forms. execute runs all of them in order and returns the last value, or
 * nil when there are none.
 */
using System;
using System.Text;
using Engine;

namespace alnerex {
    [Serializable]
    class PrognExpr : Expression {
	private Expression[] m_exprs;
	//
	public PrognExpr(Analyzer i, Env e, PCons args) {
	    int u;
	    //
	    int n = PCons.length(args);
	    // With no forms m_exprs stays null, which execute takes as the empty case.
	    if (n > 0) {
		m_exprs = new Expression[n];
		u = 0;
		if (0 < n) {
		    do {
			Expression x = i.analyze(args.hd, e);
			m_exprs[u] = x;
			args = args.tl;
			u++;
		    } while (u < n);
		}
	    }
	}
	public virtual object execute(Env e) {
	    int u, v;
	    //
	    Expression[] a = m_exprs;
	    if (a != null) {
		int n = a.Length;
		u = 0;
		// v is the last index: with 3 forms v = 2, so forms 0 and 1 run for effect and form 2
		// gives the result. With 1 form v = 0 and the loop is skipped.
		v = n - 1;
		if (0 < v) {
		    do {
			m_exprs[u].execute(e);
			u++;
		    } while (u < v);
		}
		return m_exprs[v].execute(e);
        }
	    return null;
	}
	public override string ToString() {
	    StringBuilder s = new StringBuilder();
	    s.Append("(progn");
	    int u = 0;
	    if (m_exprs != null && 0 < m_exprs.Length) {
		do {
		    s.Append(" ");
		    s.Append(m_exprs[u].ToString());
		    u++;
		} while (u < m_exprs.Length);
	    }
	    s.Append(")");
	    return s.ToString();
	}
	public static Expression NewPrognExpr(Analyzer i, Env e, PCons args) {
	    Expression x;
	    // A single form is analyzed directly, with no progn wrapper. A nil args list still yields
	    // an empty PrognExpr.
	    if (args != null && args.tl == null) {
		x = i.analyze(args.hd, e);
	    } else {
		x = new PrognExpr(i, e, args);
	    }
	    return x;
	}
    }
}
