/*
 * Compiles (defmacro name lambda-list body...). The name must be a Symbol, and the rest becomes a
 * MacroExpr. execute stores into the symbol's global value what MacroExpr.execute returns, which
 * is the MacroExpr itself, closed over the analysis Env.
 */
using System;
using Engine;

namespace alnerex {
    //  this is for macro definitions, also providing the closure over env
    [Serializable]
    class DefmacroExpr : Expression {
	private Symbol    m_sym;
	private MacroExpr m_expr;
	//
	public DefmacroExpr(Analyzer i, Env e, PCons args) {
	    if (args != null) {
		Symbol s = args.hd as Symbol;
		m_sym    = s;
		if (s == null) Module1.aid("Illegal arguments to defmacro: ", args);
		PCons   a = args.tl;
		if (a != null) m_expr = new MacroExpr(i, e, a);
	    } else {
		Module1.aid("No arguments to defmacro");
	    }
	}
	public virtual object execute(Env e) {
	    Symbol s = m_sym;
	    object o = m_expr.execute(e);
	    return s.set_value(o);
	}
    }
}
