/*
 * Adapts Lisp Function objects into Actions. LispEval calls its function with the Environment and
 * hands the value and the unchanged state to Module1.jp. LispEvalWithState also passes in the
 * state and lets the function return a new one. Condition and ReaderException are caught and
 * turned into results that carry the incoming state. Disposing runs the optional finalizer
 * function instead of disposing any action.
 */
using depman;
using alnerex;
using System;
using System.Collections;
using System.Text;
using utl_mgd;
using Action = depman.Action;
using Environment = depman.Environment;

namespace Engine;

public class LispEval : Action {
    protected ICollection m_defs;
    protected Function m_func;
    protected Function m_finalizer;
    public LispEval(ICollection defs, Function func, Function finalizer) {
        m_defs = defs;
        m_func = func;
        m_finalizer = finalizer;
    }

    private void RunFinalizer()
    {
        if (m_finalizer != null)
        {
            m_finalizer.Invoke0();
        }
        GC.KeepAlive(this);
    }

    public virtual ActionResult Invoke(Environment env, object state)
    {
        try
        {
            return Module1.jp(m_func.Invoke1(env), state);
        }
        catch(Condition cond)
        {
            return Module1.jp(Module1.js(cond), state);
        }
        catch(ReaderException ex)
        {
            return Module1.jp(Module1.jt(ex), state);
        }
    }

    public virtual ICollection GetDefs()
    {
        return m_defs;
    }

    public virtual bool IsUndefine()
    {
        return false;
    }

    public virtual bool IsChildOnly()
    {
        return false;
    }

    public override string ToString()
    {
        // With no definitions, only the function is shown. Otherwise each name is quoted, in the
        // same layout that DefinitionAction uses.
        if (m_defs == null) {
            return string.Format("{{LispEval: {0}}}", m_func);
        } else {
            StringBuilder str = new StringBuilder();
            str.Append("{LispEval (defines");
            foreach (string d in m_defs) {
                str.Append(" \"");
                str.Append(d);
                str.Append("\"");
            }
            str.Append("): ");
            str.Append(m_func.ToString());
            str.Append("}");
            return str.ToString();
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing) {
            RunFinalizer();
        }
        return;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        return;
    }
}

public class LispEvalWithState : LispEval {
    public LispEvalWithState(ICollection defs, Function func, Function finalizer) : base(defs, func, finalizer) {
    }

    public override ActionResult Invoke(Environment env, object state)
    {
        PCons pcons_state;
        try
        {
            var new_state = m_func.Invoke2(env, state);
            // A PCons result is read as a list of a value followed by a new state: for (v s2), v
            // goes with s2, because tl.hd is the second element. Any other result is taken as the
            // value, and the state stays as it was passed in.
            pcons_state = new_state as PCons;
            if (pcons_state != null) {
                return Module1.jp(pcons_state.hd, pcons_state.tl.hd);
            } else {
                return Module1.jp(new_state, state);
            }
        }
        catch(Condition cond)
        {
            return Module1.jp(Module1.js(cond), state);
        }
        catch(ReaderException ex)
        {
            return Module1.jp(Module1.jt(ex), state);
        }
    }
}
