using System.Collections.Generic;

namespace depman
{
    /// <summary>
    /// The native side of an action chain: the node it computes, and which change of that node it
    /// computes for.
    /// </summary>
    unsafe struct ActionChain
    {
        long m_h;

        class Data { public PositionData position; public int generation; }

        public static ActionChain* New(PositionData p)
        {
            ActionChain* c = (ActionChain*)NativeMethods.AllocateMemory((ulong)sizeof(ActionChain));
            c->m_h = Handles.New(new Data { position = p, generation = p.generation });
            return c;
        }

        /// <summary>
        /// The node was removed or changed since the chain started.
        /// </summary>
        public bool IsDead()
        {
            Data d = (Data)Handles.Get(m_h);
            return d.position.dead || d.position.generation != d.generation;
        }

        public SharedThreadContext GetSharedThreadContext()
        {
            return ((Data)Handles.Get(m_h)).position.thread_context;
        }

        public static void Delete(ActionChain* c)
        {
            Handles.Free(c->m_h);
            NativeMethods.delete(c, (ulong)sizeof(ActionChain));
        }
    }

    partial class ActionChainMgd
    {
        /// <summary>
        /// Records that the computation looked up ds in scope s.
        /// </summary>
        public void add_dep(Scope s, DependencySymbol ds, ScopingMode m, DependencyType t)
        {
            CacheKey k = new CacheKey(ds, m, t);
            HashSet<Scope> scopes;
            if (!m_deps.TryGetValue(k, out scopes))
            {
                scopes = new HashSet<Scope>();
                m_deps[k] = scopes;
            }
            scopes.Add(s);
        }

        /// <summary>
        /// Full names of everything the computation depended on.
        /// </summary>
        public void GetDeps(StringVoid f)
        {
            foreach (CacheKey k in m_deps.Keys)
                f(k.Name);
        }

        public unsafe bool IsDead()
        {
            return m_chain_umgd->IsDead();
        }

        public unsafe SharedThreadContext GetSharedThreadContext()
        {
            return m_chain_umgd->GetSharedThreadContext();
        }

        /// <summary>
        /// Dependencies are read from the chain when its computation ends, so there is nothing
        /// registered elsewhere to withdraw.
        /// </summary>
        public void UnregisterDeps()
        {
        }
    }
}
