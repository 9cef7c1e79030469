/*
 * A lexically addressed variable: level and index locate its slot in the Env chain. Since
 * Env.lookup returns a reference, set writes directly into that frame slot.
 */
using System;

namespace alnerex {
    [Serializable]
    class LocalVar : Expression, Settable {
	public int    level;
	public int    index;
	public Symbol name;
	//
	public LocalVar(Symbol s, int l, int i) {
	    level = l;
	    index = i;
	    name  = s;
	}
	public virtual object execute(Env e) {
	    return e.lookup(this);
	}
	public virtual object set(object o, Env e) {
	    return e.lookup(this) = o;
	}
	public override string ToString() {
	    return string.Format("{0} {{{1} {2}}}", name, level, index);
	}
    }
}
