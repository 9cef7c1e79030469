/*
 * Runs an inner Action and feeds its outcome to a continuation or an error handler function.
 * Invoke rewraps any follow-on action in a new LispBind with the same two functions, so they run
 * only when the chain has no next action. Module1.ju on that final result picks between the error
 * handler and the continuation.
 */
using depman;
using alnerex;
using System;
using System.Collections;
using utl_mgd;
using Action = depman.Action;
using Environment = depman.Environment;

namespace Engine;

public class LispBind : Action {
    private Action m_action;
    private Function m_continuation;
    private Function m_error_handler;
    /// <summary>
    /// When which is 0, f is stored as the continuation; any other value stores it as the error
    /// handler, and the other function stays null.
    /// </summary>
    public LispBind(Action a, Function f, int which) {
        m_action = a;
        if (which == 0) {
            m_continuation = f;
        } else {
            m_error_handler = f;
        }
    }
    public LispBind(Action a, Function f, Function e) {
        m_action = a;
        m_continuation = f;
        m_error_handler = e;
    }

    private void ReleaseAction()
    {
        if (m_action != null)
        {
            m_action.Dispose();
        }
        GC.KeepAlive(this);
    }

    public virtual ICollection GetDefs()
    {
        return null;
    }

    public virtual bool IsUndefine()
    {
        return false;
    }

    public virtual bool IsChildOnly()
    {
        return false;
    }

    public virtual ActionResult Invoke(Environment env, object state)
    {
        ActionResult new_state = m_action.Invoke(env, state);
        Action n = new_state.GetNext();
        if (n != null)
        {
            // The pending step keeps the inner action's returned state, and the handlers travel
            // with it unchanged.
            return new ActionResult(new LispBind(n, m_continuation, m_error_handler), new_state.state);
        }
        try
        {
            object val = new_state.GetResult();
            if (Module1.ju(new_state))
            {
                var f = m_error_handler;
                if (f != null)
                {
                    // The handler's value is cast with as, so a value that is not an Action leaves
                    // act null. The result pairs it with the state passed into this call, not
                    // new_state.state.
                    Action act = f.Invoke1(val) as Action;
                    return new ActionResult(act, state);
                } else {
                    return new_state;
                }
            } else {
                var f = m_continuation;
                if (f != null)
                {
                    // The continuation path keeps the state the inner action returned.
                    return Module1.jp(f.Invoke1(val), new_state.state);
                } else {
                    return new_state;
                }
            }
        }
        catch(Condition cond)
        {
            // Condition and ReaderException thrown anywhere in the try, including by either
            // function, are passed to Module1.jp together with the incoming state.
            return Module1.jp(Module1.js(cond), state);
        }
        catch(ReaderException ex)
        {
            return Module1.jp(Module1.jt(ex), state);
        }
    }

    public override string ToString()
    {
        return string.Format("{{LispBind: {0} {1}}}", m_action, m_continuation);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing) {
            ReleaseAction();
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
