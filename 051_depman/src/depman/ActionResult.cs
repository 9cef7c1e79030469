/*
 * Defines the value an action returns, which carries either a final result or the next action to
 * run, plus the state to pass on. ConstAction and UndefineAction are fixed actions that finish at
 * once with no next action and pass the incoming state through unchanged.
 */
using System;
using System.Collections.Generic;

namespace depman
{
    public struct ActionResult
    {
        public object result;
        public Action next;

        public object state;
        /// <summary>
        /// This overload is chosen when the argument is typed as Action, including a literal null,
        /// because Action is more specific than object; result is then null.
        /// </summary>
        public ActionResult(Action a, object s)
        {
            result = null;
            next = a;
            state = s;
        }
        public ActionResult(object d, object s)
        {
            result = d;
            next = null;
            state = s;
        }

        public object GetResult()
        {
            return result;
        }

        public Action GetNext()
        {
            return next;
        }

        public object GetState()
        {
            return state;
        }
    };

    public class ConstAction : Action
    {
        /// <summary>
        /// The constant is stored under the key "%result" in a one-entry table.
        /// </summary>
        public ConstAction(object o)
        {
            m_env["%result"] = o;
        }

        #region Action Members

        /// <summary>
        /// Returns the whole table rather than the bare constant, so callers find the value under
        /// "%result"; the env argument is ignored.
        /// </summary>
        public virtual ActionResult Invoke(Environment env, object state)
        {
            ActionResult r;
            r.result = m_env;
            r.next = null;
            r.state = state;
            return r;
        }
        public virtual System.Collections.ICollection GetDefs()
        {
            return null;
        }

        private System.Collections.Hashtable m_env = new System.Collections.Hashtable(1);
        #endregion
        #region IDisposable Members
        public virtual bool IsUndefine()
        {
            return false;
        }
        public virtual bool IsChildOnly()
        {
            return false;
        }
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    };

    public class UndefineAction : Action
    {
        /// <summary>
        /// GetDefs returns c as the undefined variables, every invocation yields v as its result,
        /// and IsChildOnly reports b.
        /// </summary>
        public UndefineAction(System.Collections.ICollection c, object v, bool b)
        {
            m_vars = c;
            m_value = v;
            m_child_only = b;
        }

        #region Action Members

        public virtual ActionResult Invoke(Environment env, object state)
        {
            ActionResult r;
            r.result = m_value;
            r.next = null;
            r.state = state;
            return r;
        }

        public virtual System.Collections.ICollection GetDefs()
        {
            return m_vars;
        }

        private System.Collections.ICollection m_vars;
        private object m_value;
        private bool m_child_only;
        #endregion
        #region IDisposable Members
        public virtual bool IsUndefine()
        {
            return true;
        }
        public virtual bool IsChildOnly()
        {
            return m_child_only;
        }
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    };
};
