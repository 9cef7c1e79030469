using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace depman {
  //interface for classes that indicate a binding environment
  //in a non-positional context
  public interface Environment
  {
    IDictionary Lookup(string name);
  }

  //Environment that looks up variables before the position node passd in
  class PositionalEnv : Environment
  {
    unsafe DepManager *m_depman;
    unsafe Position *m_pos;

    public unsafe PositionalEnv(DepManager *d, Position *p)
    {
      m_depman = d; m_pos = p;
    }

    public unsafe IDictionary Lookup(string name)
    {
      return Module1.lp (m_depman, name, 
			 m_pos, ResolveMode.BEFORE, true);
    }
  }

  //Environment that caches variables that it looks up and returns
  //them in subsequent calls
  class CachingEnv : Environment
  {
    Hashtable m_table;
    object m_fail_marker;
    bool m_needs_check;

    Environment m_env;

    IDictionary GetDict(string name)
    {
      return m_env.Lookup(name);
    }
    
    /// <summary>
    /// A missing dictionary and a null entry both map to the fail marker, so "unbound" can be
    /// cached and compared like a value.
    /// </summary>
    object LookupInner(string name, IDictionary d, bool cache)
    {
      object result;

      if (d != null && d [name] != null) {
	result = d [name];
      } else {
	result = m_fail_marker;
      }
      if (cache) {
	m_table [name] = result;
      }
      return result;
    }

    /// <summary>
    /// This returns true when any cached binding differs from a fresh lookup, and then clears the
    /// cache so it is rebuilt on the next pass.
    /// </summary>
    bool do_check()
    {
      object new_val; object cached_val; string name;
      string cached_str; string new_str;
      //If nothing has been cached yet, report the deps as changed
      if (m_table.Count == 0) { return true; }
      //walk through the hashtable, and for each binding in the
      //currently cached environment, compute what its value should
      //be (without caching the result again)
      foreach (string str in m_table.Keys) {
	name = str;
	cached_val = m_table [name];
	new_val = LookupInner(name, GetDict(name), false);
	//if the binding hasn't changed, then its OK
	if (cached_val == m_fail_marker && new_val == m_fail_marker) {
	  continue;
	}
	// Only string values are compared by content, so a non-string binding always counts as
	// changed.
	new_str = new_val as string;
	cached_str = cached_val as string;
	if (new_str != null && cached_str != null && 
	    new_str.Equals(cached_str)) {
	  continue;
	}
	m_table.Clear ();
	return true;
      }
      // The check flag is cleared only when every binding matched, so a changed result is reported
      // again on the next call.
      m_needs_check = false;
      return false;
    }

    public CachingEnv(Environment e)
    {
      m_table = new Hashtable();
      // The environment itself serves as the marker because no looked-up value can be this object.
      m_fail_marker = this;
      m_needs_check = false;
      m_env = e;
    }
    public void set_needs_check ([MarshalAs (UnmanagedType.U1)] bool b) { m_needs_check = b; }
    public bool needs_check () { return m_needs_check; }
    public bool check_changed ()
    {
      // When no check is pending this reports no change without doing any lookups.
      return m_needs_check && do_check ();
    }

    /// <summary>
    /// This records what it finds, including unbound names, so do_check can later spot changes, and
    /// it passes the dictionary through unchanged.
    /// </summary>
    public IDictionary Lookup(string name)
    {
      IDictionary d = m_env.Lookup(name);
      object x;
      if (d != null && d [name] != null) {
	x = d [name];
      } else {
	x = m_fail_marker;
      }
      m_table [name] = x;
      return d;
    }
  }

  //Environment that tracks the bindings used to generate the value for an
  //action node (not all bindings, but the dependent bindings)
  class DepTrackingEnv : Environment
  {
    Environment m_base;
    unsafe ActionChain *m_chain;

    public unsafe DepTrackingEnv(Environment e, ActionChain *c)
    {
      m_base = e; m_chain = c;
    }

    public unsafe IDictionary Lookup(string name)
    {
      // The name is recorded on the chain before the lookup, so it counts as a dependency even
      // when it turns out to be unbound.
      Module1.kq (m_chain, name);
      return m_base.Lookup (name);
    }
  }

}
