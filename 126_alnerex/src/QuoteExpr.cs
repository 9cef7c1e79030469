using System;

namespace alnerex {
    //     (quote <arg>)  ==  '<arg>  ,  we analyze it like that
    [Serializable]
    class QuoteExpr : Expression {
	private object m_val;
	//
	public QuoteExpr(object o) {
	    m_val = o;
	}
	public virtual object execute(Env e) {
	    return m_val;
	}
	public override string ToString() {
	    return string.Format("(quote {0})", m_val);
	}
    }
}
