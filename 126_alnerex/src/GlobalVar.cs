/*
 * Resolves a global symbol reference. A non-null value is returned at once. An unset symbol is
 * resolved lazily through .NET reflection: its package is read as a type name, or else its full
 * name as a type whose constructor is wrapped. The result is cached in the symbol.
 */
using System;
using System.Reflection;
using Engine;

namespace alnerex {
    [Serializable]
    class GlobalVar : Expression, Settable {
	public Symbol m_sym;
	//

	public GlobalVar(Symbol s) {
	    m_sym = s;
	}
	public virtual object execute(Env e) {
	    System.Type t;
	    object f, o = m_sym.get_value();
	    string s;
	    Array v;
	    int k;
	    FieldInfo fi;
	    bool TMA;
	    string[] n;
	    MemberInfo[] mi;
	    //
	    if (o != null) return o;
	    if (m_sym.not_set()) {
		s = m_sym.get_name();
		// Names starting with '*' skip reflection and stay unset, yielding nil.
		if (s[0] == '*') return null;
		f = null;
		
		// For a package naming an enum type, the symbol becomes the matching enum member.
		// Otherwise it becomes a wrapped public static method, or the value of a public static
		// field.
		t = Reflection.FindType(m_sym.get_package());
		if (t != null) {
		    var any_flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly;
		    if (t.IsEnum) {
			n = Enum.GetNames(t);
			v = Enum.GetValues(t);
			k = 0;
			while (k < n.Length) {
			    if (n[k].Equals(s)) {
				f = v.GetValue(k);
				break;
			    }
			    k++;
			}
		    } else {
                        try
                        {
                            TMA = t.GetMethod(s, any_flag) != null;
                        } catch (System.Reflection.AmbiguousMatchException)
                        {
                            TMA = true;
                        }
			if (TMA) {
			    f = new StaticOrInstanceMethod(t, s);
			} else {
			    mi = t.GetMember(s, any_flag);
			    if (mi != null && mi.Length > 0) {
				// Only a field is used; any other member kind, such as a property, falls through
				// to the fallback.
				fi = mi[0] as FieldInfo;
				if (fi !=null) {
				    f = fi.GetValue(null);
				}
			    }
			}
		    }
		} else {
		    System.Type tt = Reflection.FindType(m_sym.get_fullname());
		    if (tt != null) f = new Constructor(tt);
		}
		// else not in package .net
		// for example (type-of (cons 1 "a"))
		//  try to guess it is a method of true object, using reflections
		if (f == null) {
		    // When nothing matched, including a field whose value is null, the name is taken as an
		    // instance method to be resolved on the call target, so the cached value is never
		    // null.
		    f = new InstanceMethod(s);
		}
		m_sym.set_value(f);
	    }
	    return m_sym.get_value();
	}
	public virtual object set(object o, Env e) {
	    return m_sym.set_value(o);
	}
	public override string ToString() {
	    return string.Format("{0} {{global}}", m_sym);
	}
    }
}
