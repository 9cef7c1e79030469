/*
 * Provides two Symbol implementations. SymbolImp holds a name, a package, a value and a flag that
 * separates never-assigned from assigned-nil. It serializes itself by hand and rebuilds its
 * "package.name" full name on load. TaggedSymbol pairs a base symbol with a tag and forwards every
 * name and value operation to the base. A tagged and an untagged use of one symbol therefore share
 * a single value. GlobalVar relies on not_set to decide when to resolve a symbol through
 * reflection.
 */
using System;
using System.Runtime.Serialization;
using Engine;

namespace alnerex {
    [Serializable]
    class SymbolImp : Symbol, ISerializable {
	private string m_name;
	private string m_package;
	private object m_value;
	//
	private string m_fullname;
	private bool   m_not_set;
	//
	public SymbolImp(SerializationInfo info, StreamingContext context) {
	    m_name    = info.GetString("m_name");
	    string   p = info.GetString("m_package");
	    m_package  =   p;
	    object[] o = new object[2];
	    o[0] =   p;
	    o[1] = m_name;
	    m_fullname = string.Format("{0}.{1}", o);
	    bool       v = info.GetBoolean("is_value");
	    if (v) {
		string         u;
		System.Type    t = typeof(object);
		u         = "m_value";
		m_value = info.GetValue(u, t);
	    }
	    m_not_set = info.GetBoolean("m_not_set");
	}
	public SymbolImp(string package, string name) {
	    m_name     =    name;
	    m_package  = package;
	    // New symbols start unset, so GlobalVar will try to resolve them on first use.
	    m_not_set  = true;
	    object[] o = new object[2];
	    o[0] = m_package;
	    o[1] = m_name;
	    m_fullname = string.Format("{0}.{1}", o);
	}
	public virtual void GetObjectData(SerializationInfo info,
					  StreamingContext context) {
	    info.AddValue("m_name", m_name);
	    info.AddValue("m_package", m_package);
	    object o = m_value;
	    bool   n = m_not_set;
	    if (o != null) {
		System.Type t = o.GetType();
		// A non-serializable value is dropped and the symbol marked unset, so after loading it is
		// resolved again. The live symbol keeps its state.
		if (t.IsSerializable) {
		    info.AddValue("is_value", true);
		    info.AddValue("m_value", m_value);
		} else {
		    info.AddValue("is_value", false);
		    n = true;
		}
	    } else {
		// A null value keeps the current flag, so an assigned nil is still read back as set after
		// loading.
		info.AddValue("is_value", false);
	    }
	    info.AddValue("m_not_set", n);
	}
	public override string ToString() {
	    return m_name;
	}
	public virtual string get_name() {
	    return m_name;
	}
	public virtual string get_fullname() {
	    return m_fullname;
	}
	public virtual string get_package() {
	    return m_package;
	}
	public virtual object get_value() {
	    return m_value;
	}
	public virtual object set_value(object o) {
	    // Assigning clears the flag even when o is null, which marks the symbol as explicitly nil.
	    m_not_set = false;
	    m_value   = o;
	    return o;
	}
	public virtual bool not_set() {
	    return m_not_set;
	}
	public virtual Symbol get_base() {
	    return this;
	}
	public virtual Symbol get_tag() {
	    return null;
	}
    }

    [Serializable]
    class TaggedSymbol : Symbol {
	private Symbol m_base;
	private Symbol m_tag;
	//
	public TaggedSymbol(Symbol @base, Symbol tag) {
	    m_base = @base;
	    m_tag  =  tag;
	}
	public Symbol GetBase() {
	    return m_base;
	}
	public Symbol GetTag() {
	    return m_tag;
	}
	public override string ToString() {
	    string       s;
	    string       u =  m_base.ToString();
	    // With base x and tag int the result is "x:int".
	    s = u + ":"   + m_tag.ToString();
	    return  s;
	}
	public virtual string get_name() {
	    return  m_base.get_name();
	}
	public virtual string get_fullname() {
	    return  m_base.get_fullname();
	}
	public virtual string get_package() {
	    return  m_base.get_package();
	}
	public virtual object get_value() {
	    return  m_base.get_value();
	}
	public virtual object set_value(object o) {
	    // Writes go to the base symbol, so they are visible through the untagged symbol too.
	    return     m_base.set_value(o);
	}
	public virtual bool not_set() {
	    return  m_base.not_set();
	}
	public virtual Symbol get_base() {
	    return m_base;
	}
	public virtual Symbol get_tag() {
	    return m_tag;
	}
    }
}
