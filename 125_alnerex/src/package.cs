/*
 * Symbols and the packages that name them. SymbolImp holds a name, a package name, a value and an
 * unset flag, and writes its value during serialization only when the value's type is
 * serializable. TaggedSymbol wraps a base symbol with an optional tag and label set, and forwards
 * name and value calls to that base, so setting a value through a tagged symbol changes the base.
 * Package maps names to symbols in two tables, internal and exported; intern looks in the exported
 * table first, then the internal one, and otherwise creates an internal symbol.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using utl=utl_mgd;
using Engine;
namespace alnerex {
[Serializable]

  class SymbolImp : Symbol, ISerializable {
    
    private string m_name;
    private string m_package;
    private object m_value;
    private string m_fullname;
    private bool   m_not_set;
    
    /// <summary>
    /// The full name is rebuilt from package and name rather than read back; when is_value is false
    /// the value stays null.
    /// </summary>
    public SymbolImp(SerializationInfo info, StreamingContext context) {
      m_name = info.GetString("m_name");
      m_package = info.GetString("m_package");
      m_fullname = String.Format("{0}.{1}",m_package,m_name);
      if (info.GetBoolean("is_value")) {
	m_value = info.GetValue("m_value",typeof(object));
      }
      m_not_set = info.GetBoolean("m_not_set");
      GC.KeepAlive(this);
    }

    public SymbolImp(string package, string name) {
      m_name = name;
      m_package = package;
      // The flag stays true until set_value is called, even if that call sets null.
      m_not_set = true;
      m_fullname = String.Format("{0}.{1}",m_package,m_name);
      GC.KeepAlive(this);
    }
    
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
      info.AddValue("m_name",m_name);
      info.AddValue("m_package",m_package);
      bool not_set = m_not_set;
      // A null value writes is_value false and keeps the flag as it is.
      if (m_value != null) {
	// Only the value's own type is checked, not the objects it refers to.
	if (m_value.GetType().IsSerializable) {
	  info.AddValue("is_value",true);
	  info.AddValue("m_value",m_value);
	} else {
	  info.AddValue("is_value",false);
	  // Setting the flag here, before it is written below, marks the copy as unset. The live
	  // symbol's flag is left as it was.
	  not_set = true;
	}
      } else {
	info.AddValue("is_value",false);
      }
      info.AddValue("m_not_set",not_set);
      GC.KeepAlive(this);
    }

    public override string ToString() {
      return m_name;
    }

    public override string get_name() { return m_name; }
    public override string get_fullname() { return m_fullname; }
    public override string get_package() { return m_package; }

    public override object get_value() { return m_value; }

    public override object set_value(object o) {
      m_not_set = false;
      m_value = o;
      return o;
    }

    public override bool   not_set() { return m_not_set; }
    
    /// <summary>
    /// An untagged symbol is its own base, with no tag, no labels and no wild mark.
    /// </summary>
    public override Symbol Base { get { return this; } }
    public override Symbol Tag { get { return null; } }
    public override utl.LabelSet Labels { get { return null; } }
    public override Boolean Wild { get { return false; } }

    public override Symbol WithWild(Boolean bWild) {
      if (bWild != Wild) {
	// Wildness lives in the label set, so a wild plain symbol becomes a TaggedSymbol with no tag
	// and an empty label set marked wild.
	Symbol result = new TaggedSymbol(this, null, utl.LabelTrie.WithWild(utl.LabelTrie.Empty(), bWild));
	GC.KeepAlive(this);
	return result;
      } else {
	GC.KeepAlive(this);
	return this;
      }
    }
  }

[Serializable]

  class TaggedSymbol : Symbol {
    
    private Symbol m_base;
    private Symbol m_tag;
    private utl.LabelSet m_labels;
    
    public TaggedSymbol(Symbol @base, Symbol tag, utl.LabelSet labels) {
      m_base = @base;
      m_tag = tag;
      m_labels = labels;
    }

    /// <summary>
    /// Prints the base name, then the labels if there are any, then ":" and the tag. Example: base
    /// foo tagged bar prints "foo:bar".
    /// </summary>
    public override string ToString() {
      string result = m_base.ToString();
      utl.LabelSet labels = m_labels;
      if (labels != null && !labels.Empty()) {
	result = result + m_labels.ToString();
      }
      Symbol tag = m_tag;
      if (tag != null) {
	result = result + ":" + tag.ToString();
      }
      GC.KeepAlive(this);
      return result;
    }

    public override string get_name() {
      string result = m_base.get_name();
      GC.KeepAlive(this);
      return result;
    }
    
    public override string get_fullname() {
      string result = m_base.get_fullname();
      GC.KeepAlive(this);
      return result;
    }
    
    public override string get_package() {
      string result = m_base.get_package();
      GC.KeepAlive(this);
      return result;
    }

    public override object get_value() {
      object result = m_base.get_value();
      GC.KeepAlive(this);
      return result;
    }

    public override object set_value(object o) {
      object result = m_base.set_value(o);
      GC.KeepAlive(this);
      return result;
    }

    public override bool not_set() {
      bool result = m_base.not_set();
      GC.KeepAlive(this);
      return result;
    }
    
    public override Symbol Base { get { return m_base; } }
    public override Symbol Tag { get { return m_tag; } }
    public override utl.LabelSet Labels { get { return m_labels; } }
    public override Boolean Wild {
      get {
	// Wild only when a label set exists and reports itself wild.
	int result = ((m_labels != null && m_labels.Wild()) ? 1 : 0);
	GC.KeepAlive(this);
	return (byte)result != 0;
      }
    }

    public override Symbol WithWild(Boolean bWild) {
      if (bWild != Wild) {
	// Keeps base and tag and changes only the wildness of the labels.
	Symbol result = new TaggedSymbol(Base, Tag, utl.LabelTrie.WithWild(Labels, bWild));
	GC.KeepAlive(this);
	return result;
      } else {
	GC.KeepAlive(this);
	return this;
      }
    }
  }

[Serializable]

  class Package {
        
    private string m_name;
    private Dictionary<string,Symbol> m_internal;
    private Dictionary<string,Symbol> m_external;
    
    public Package(string name) {
      m_name = name;
      m_internal = new Dictionary<string, Symbol>();
      m_external = new Dictionary<string, Symbol>();
    }
    
    public Symbol intern(string name) {
      Symbol s = null;
      if (m_external.TryGetValue(name, out s)) {
	GC.KeepAlive(this);
	return s;
      }
      if (m_internal.TryGetValue(name, out s)) {
	GC.KeepAlive(this);
	return s;
      }
      s = new SymbolImp(m_name,name);
      // Add cannot clash here, since both lookups above missed.
      m_internal.Add(name,s);
      GC.KeepAlive(this);
      return s;
    }
    /// <summary>
    /// Replaces any exported entry of the same name. An internal symbol of that name stays in
    /// place, but intern checks exported symbols first, so the exported one wins.
    /// </summary>
    public Symbol _export(Symbol s) {
      if (m_external.ContainsKey(s.get_name())) {
                m_external.Remove(s.get_name());
      }
            m_external.Add(s.get_name(),s);
      GC.KeepAlive(this);
      return s;
    }
    
    /// <summary>
    /// An already exported name returns its symbol; an internal one moves to the exported table;
    /// otherwise a new symbol is created there.
    /// </summary>
    public Symbol _export(string name) {
      Symbol s = null;
      if (m_external.TryGetValue(name, out s)) {
	GC.KeepAlive(this);
	return s;
      }
      s = null;
      if (m_internal.TryGetValue(name, out s)) {
	m_internal.Remove(name);
      } else { 
	s = new SymbolImp(m_name,name);
      }
      m_external.Add(name,s);
      GC.KeepAlive(this);
      return s;
    }
    /// <summary>
    /// Internal symbols are not found here.
    /// </summary>
    public Symbol find_export(string name) {
      Symbol s = null;
      if (m_external.TryGetValue(name, out s)) {
	GC.KeepAlive(this);
	return s;
      }
      return null;
    }

    public string get_name() {
      return m_name;
    }
  }

}
