/*
 * Gives an action chain a view of the dependency environment that answers lookups from a per-chain
 * cache. Each lookup takes the shared dependency mutex. It refuses to answer when IsDead reports
 * the chain dead or a cached answer has changed. Otherwise it fetches the dictionary from the
 * tracking environment, passing the chain's add_dep as the dependency callback. A live position
 * with no computed result raises DepNeededException and flags the cache for checking. Caching
 * happens only on threads whose thread-static s_cache_deps flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace depman
{
    partial class CachingEnv : CachingEnvThreadStatic, Environment
    {
        public CachingEnv(DepTrackingEnv e, ActionChainMgd c)
        {
            m_table = new Hashtable();
            m_needs_check = false;
            m_env = e;
            m_chain = c;
        }

        public void set_needs_check(bool b)
        {
            m_needs_check = b;
        }

        public bool needs_check()
        {
            return m_needs_check;
        }

        /// <summary>
        /// The recheck is skipped while no check is pending; when one is pending, do_check compares
        /// every cached answer with a fresh lookup.
        /// </summary>
        public bool check_changed()
        {
            return m_needs_check && do_check();
        }

        /// <summary>
        /// Same as LookupEx with NORMAL scoping. A dead chain or a changed cache falls through to
        /// DepException, which is thrown after the mutex is released.
        /// </summary>
        public virtual IDictionary Lookup(string name)
        {
            DependencySymbol dsym = new DependencySymbol(name);

            m_chain.GetSharedThreadContext().ObtainMutex(false);

            try
            {
                if (!m_chain.IsDead())
                {
                    if (!check_changed())
                    {
                        return GetDictCache(dsym, ScopingMode.NORMAL);
                    }
                }
            }
            finally
            {
                m_chain.GetSharedThreadContext().ReleaseMutex(false);
            }
            throw new DepException();
        }

        public virtual IDictionary LookupEx(string name, ScopingMode m)
        {
            DependencySymbol dsym = new DependencySymbol(name);
            m_chain.GetSharedThreadContext().ObtainMutex(false);
            try
            {
                if (!m_chain.IsDead())
                {
                    if (!check_changed())
                    {
                        return GetDictCache(dsym, m);
                    }
                }
            }
            finally
            {
                m_chain.GetSharedThreadContext().ReleaseMutex(false);
            }
            throw new DepException();
        }

        public DepTrackingEnv GetDepTrackingEnv()
        {
            return m_env;
        }

        public virtual void ExecuteInterruptibly(System.Threading.ThreadStart ts, bool bCoopOnly)
        {
            m_chain.GetSharedThreadContext().ExecuteInterruptibly(ts, bCoopOnly);
        }

        public virtual int GetRegionId()
        {
            return m_env.GetRegionId();
        }

        public SharedThreadContext GetSharedThreadContext()
        {
            return m_chain.GetSharedThreadContext();
        }

        System.Collections.IDictionary GetDictCache(DependencySymbol ds, ScopingMode m)
        {
            IDictionary d;

            CCacheKey k = new CCacheKey(ds, m);

            // ContainsKey is used so that a cached null still counts as a hit. The raw answer is
            // cached and filtered below on every call.
            if (CachingEnvThreadStatic.s_cache_deps && m_table.ContainsKey(k))
            {
                d = m_table[k] as IDictionary;
            }
            else
            {
                d = GetDict(ds, m);
                if (CachingEnvThreadStatic.s_cache_deps)
                {
                    m_table[k] = d;
                }
            }

            // A dictionary is returned only if it holds the symbol's full name, holds "%errors",
            // or the name begins with "__region". For example, a lookup of foo that yields a
            // dictionary holding only bar gives null.
            if (d != null)
            {
                if (d.Contains("%errors") || d.Contains(ds.full) || ds.full.StartsWith("__region"))
                {
                    return d;
                }
            }
            return null;
        }

        private unsafe IDictionary GetDict(DependencySymbol ds, ScopingMode m)
        {
            IDictionary d;

            OnDep on_dep = new OnDep(m_chain.add_dep);
            Position* loc = m_env.Lookup(ds.full, m, DependencyType.DEP_LOOKUP, on_dep);
            if ((loc != null) && !loc->isdead())
            {
                d = loc->cached_iresult();
                if (d != null)
                {
                    return d;
                }
                else
                {
                    // The position has no result yet, so three things happen. The position records
                    // this environment's location, a check is flagged for later lookups, and the
                    // shared mutex is taken once more. DepNeededException then carries the
                    // position out to the caller.
                    loc->set_cached_iresult(m_env.GetLocation());
                    m_needs_check = true;
                    m_chain.GetSharedThreadContext().Mutex.WaitOne();
                    throw new DepNeededException(loc);
                }
            }
            return null;
        }

        /// <summary>
        /// With caching off there is no table to compare, so the pending flag itself is the answer.
        /// Otherwise the first cached answer that IsIdentical rejects clears the whole table and
        /// reports a change with the flag still set. Only a full pass with no differences clears
        /// the flag. A DepNeededException from a fresh lookup escapes after the enumerator is
        /// disposed.
        /// </summary>
        private bool do_check()
        {
            if (!CachingEnvThreadStatic.s_cache_deps)
            {
                return m_needs_check;
            }
            System.Collections.IEnumerator i = m_table.Keys.GetEnumerator();
            try
            {
                while (i.MoveNext())
                {
                    CCacheKey key = (CCacheKey)i.Current;
                    IDictionary orig = m_table[key] as IDictionary;
                    IDictionary now = GetDict(key.Symbol, key.Mode);
                    if (!IsIdentical(key.Symbol, orig, now))
                    {
                        m_table.Clear();
                        return true;
                    }
                }
            }
            finally
            {
                IDisposable d = i as IDisposable;
                if (d != null)
                {
                    d.Dispose();
                }
            }
            m_needs_check = false;
            return false;
        }

        Hashtable m_table;
        bool m_needs_check;
        DepTrackingEnv m_env;
        ActionChainMgd m_chain;

        /// <summary>
        /// Cache key for m_table: the symbol plus the scoping mode, without the dependency type
        /// that CacheKey adds.
        /// </summary>
        public struct CCacheKey
        {
            public CCacheKey(DependencySymbol _ds, ScopingMode _m)
            {
                Symbol = _ds;
                Mode = _m;
            }

            public override int GetHashCode()
            {
                return Symbol.GetHashCode() ^ (int)Mode;
            }

            public DependencySymbol Symbol;
            public ScopingMode Mode;
        };
    };
};
