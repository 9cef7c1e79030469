/*
 * Holds the managed side of one action chain: the action to run, its state and result, a
 * CachingEnv built over the given DepTrackingEnv, and a map from dependency keys to the scopes
 * that depend on them. Static dependencies are registered by looking names up in the tracking
 * environment with add_dep as the callback. ClearDeps unregisters the dependencies and empties the
 * map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ppCString = System.String;
namespace depman
{
    partial class ActionChainMgd : IDisposable
    {
        public unsafe ActionChainMgd(ActionChain* p, Action action, DepTrackingEnv env, object state)
        {
            m_chain_umgd = p;
            m_action = action;
            m_env = new CachingEnv(env, this);
            m_state = state;
            m_deps = new System.Collections.Generic.Dictionary<CacheKey, System.Collections.Generic.HashSet<depman.Scope>>();
        }

        public Action action()
        {
            return m_action;
        }

        public CachingEnv GetEnv()
        {
            return m_env;
        }

        public object state()
        {
            return m_state;
        }

        public object result()
        {
            return m_result;
        }

        public void set_result(object r)
        {
            m_result = r;
        }

        public OnDep CreateDepHandler()
        {
            return new OnDep(add_dep);
        }

        /// <summary>
        /// An optional leading prefix picks the scoping mode and is stripped. "CHILD_ONLY:x"
        /// becomes x looked up with CHILD_ONLY, and "EXCLUDE_CHILD:x" becomes x with EXCLUDE_CHILD.
        /// Any other name is looked up unchanged with NORMAL.
        /// </summary>
        public unsafe void AddStaticDep(ppCString name)
        {
            ScopingMode mode = ScopingMode.NORMAL;
            if (name.StartsWith("CHILD_ONLY:"))
            {
                mode = ScopingMode.CHILD_ONLY;
                name = name.Substring(11);
            }
            else if (name.StartsWith("EXCLUDE_CHILD:"))
            {
                mode = ScopingMode.EXCLUDE_CHILD;
                name = name.Substring(14);
            }
            OnDep on_dep = new OnDep(add_dep);
            m_env.GetDepTrackingEnv().Lookup(name, mode, DependencyType.DEP_STATIC, on_dep);
        }

        public void ClearDeps()
        {
            UnregisterDeps();
            m_deps.Clear();
        }

        #region IDisposable Members
        /// <summary>
        /// Only the owned action is disposed, and only on the explicit path; the native chain
        /// pointer and the environment are left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_action != null)
                {
                        m_action.Dispose();
                }
            }

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        private unsafe ActionChain* m_chain_umgd;
        private Action m_action;
        private CachingEnv m_env;
        private object m_state;
        private object m_result;

        private System.Collections.Generic.Dictionary<CacheKey, System.Collections.Generic.HashSet<Scope>> m_deps;
    };
};
