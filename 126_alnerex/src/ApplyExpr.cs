/*
 * Compiles a call form and runs it. The constructor analyzes the head and each argument once,
 * under the analysis Env, into Expression trees. execute evaluates the head first and checks that
 * it is a Function. It then evaluates the arguments left to right into an object array and calls
 * Invoke. A TargetInvocationException from the call is rethrown as a new Exception whose message
 * names the function and the evaluated arguments, except for thread aborts. ToString prints the
 * form back in list syntax.
 */
using System;
using System.Text;
using System.Reflection;
using Engine;
using utl_mgd;

namespace alnerex {
    // this is for all function invocations, basically a list
    // written cons syle,   head can be a symbol  or an expression
    // that returns a function, and arguments can be expressions.
    [Serializable]
    class ApplyExpr : Expression {
	private Expression   m_func;
	private Expression[] m_args;
	//
	private static string dbg_msg(object f, object[] args) {
	    // Joins the printed arguments with ", " and skips the separator after the last one (t = a
	    // - 1). With args 1 and 2 the result ends in "to 1, 2\n"; with no args it ends in "to \n".
	    uint u;
	    uint t;
	    string s = "Lisp applying: " + PCons._ToString(f) + " to ";
	    uint a = (uint)args.Length;
	    u = 0;
	    if (0 < a) {
		t = a - 1;
		do {
		    s = s + PCons._ToString(args[u]);
		    if (u < t) s = s + ", ";
		    u++;
		} while (u < a);
	    }
	    return s + "\n";
	}
	//
	public ApplyExpr(Analyzer i, Env e, object f, PCons args) {
	    m_func = i.analyze(f, e);
	    int u;
	    // The loop advances args by tl exactly n times, so m_args keeps the source order of the
	    // arguments.
	    int n = PCons.length(args);
	    m_args = new Expression[n];
	    u = 0;
	    if (0 < n) {
		do {
		    Expression x = i.analyze(args.hd, e);
		    m_args[u] = x;
		    args = args.tl;
		    u++;
		} while (u < n);
	    }
	}
	public virtual object execute(Env e) {
	    int u;
	    object[] o;
	    int v;
	    object r;
	    object n;
	    Function f;
	    string s;
	    n = m_func.execute(e);
	    if (n == null)
		Module1.aid("Cannot be applied (value is nil): ", m_func);
	    f = n as Function;
	    if (f == null) Module1.aid("Cannot be applied: ", n);
	    v = m_args.Length;
	    o = new object[v];
	    u = 0;
	    if (0 < v) {
		do {
		    // Every argument is evaluated in the caller's Env, after the head and before the call.
		    object x = m_args[u].execute(e);
		    o[u] = x;
		    u++;
		} while (u < v);
	    }
	    try {
		r = f.Invoke(o);
	    } catch (TargetInvocationException exc) {
		if (!ThreadingUtils.IsThreadAbortException(exc)) {
		    // The new exception carries only the inner message, prefixed by the dbg_msg text.
		    s = exc.InnerException.Message;
		    throw new Exception(dbg_msg(m_func, o) + s);
		} else {
		    // Thread-abort exceptions are rethrown unchanged rather than rewrapped.
		    throw exc;
		}
	    }
	    return r;
	}
	public override string ToString() {
	    StringBuilder s = new StringBuilder();
	    s.Append("(");
	    s.Append(m_func.ToString());
	    int u = 0;
	    if (0 < m_args.Length) {
		do {
		    s.Append(" ");
		    s.Append(m_args[u].ToString());
		    u++;
		} while (u < m_args.Length);
	    }
	    s.Append(")");
	    return s.ToString();
	}
    }
}
