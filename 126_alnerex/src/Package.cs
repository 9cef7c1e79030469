/*
 * A symbol namespace with two Hashtables from name to Symbol: internal for interned names and
 * external for exported ones. Lookups check external first, so an exported symbol hides an
 * internal one of the same name.
 */
using System;
using System.Collections;

namespace alnerex {
    [Serializable]
    class Package {
	private string    m_name;
	private Hashtable m_internal;
	private Hashtable m_external;
	//
	public Package(string name) {
	    m_name     =                    name;
	    m_internal = new Hashtable();
	    m_external = new Hashtable();
	}
	public Symbol intern(string name) {
	    Symbol r;
	    object o;
	    object f = m_external[name];
	    Hashtable i;
	    if (f != null) return (Symbol)f;
	    o = m_internal[name];
	    if (o != null) return (Symbol)o;
	    // A name that has not been seen is created as an internal symbol in this package.
	    r = new SymbolImp(m_name, name);
	    i = m_internal;
	    o =    name;
	    i.Add(o, r);
	    return r;
	}
	public Symbol _export(Symbol s) {
	    Hashtable f, t;
	    string  a, n;
	    f = m_external;
	    a = s.get_name();
	    // Hashtable.Add throws on a duplicate key, so any existing export of that name is removed
	    // first. An internal entry of the same name is left in place.
	    if (f[a] != null) {
		t = m_external;
		n = s.get_name();
		t.Remove(n);
	    }
	    Hashtable o = m_external;
	    a = s.get_name();
	    o.Add(a, s);
	    return      s;
	}
	public Symbol _export(string name) {
	    Symbol       r;
	    object       o;
	    object       f = m_external[name];
	    if (f != null) return (Symbol)f;
	    o = m_internal[name];
	    if (o != null) {
		r = (Symbol)o;
		// Exporting by name moves an internal symbol to the external table, so the same Symbol
		// object is kept.
		m_internal.Remove(name);
	    } else {
		r = new SymbolImp(m_name, name);
	    }
	    m_external.Add(name, r);
	    return r;
	}
	/// <summary>
	/// Only exported symbols are found here; internal ones return null.
	/// </summary>
	public Symbol find_export(string name) {
	    object o = m_external[name];
	    if (o != null)
		return (Symbol)o;
	    return null;
	}
	public string get_name() {
	    return m_name;
	}
    }
}
