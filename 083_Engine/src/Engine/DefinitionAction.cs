/*
 * Wraps another Action so that it carries a collection of definition names and a child-only flag.
 * Invoke hands straight to the wrapped action, IsUndefine always returns false, and disposing this
 * object disposes the wrapped action.
 */
using System;
using System.Collections;
using System.Text;
using depman;
using Action = depman.Action;
using Environment = depman.Environment;

namespace Engine;

public class DefinitionAction : Action {
    protected ICollection m_defs;
    protected Action m_action;
    protected bool m_child_only;
    public DefinitionAction(ICollection defs, Action a, bool b) {
        m_defs = defs;
        m_action = a;
        m_child_only = b;
    }

    /// <summary>
    /// GC.KeepAlive keeps this instance reachable until the inner action's Dispose has returned.
    /// </summary>
    private void ReleaseAction()
    {
        if (m_action != null)
        {
            m_action.Dispose();
        }
        GC.KeepAlive(this);
    }

    public virtual ActionResult Invoke(Environment env, object state)
    {
        return m_action.Invoke(env, state);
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
        return m_child_only;
    }

    public override string ToString()
    {
        StringBuilder str = new StringBuilder();
        str.Append("{DefinitionAction (defines");
        // Each definition is printed in quotes, so the defs a and b give {DefinitionAction
        // (defines "a" "b"): ...}.
        foreach (string d in m_defs) {
            str.Append(" \"");
            str.Append(d);
            str.Append("\"");
        }
        str.Append("): ");
        str.Append(m_action.ToString());
        str.Append("}");
        return str.ToString();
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
