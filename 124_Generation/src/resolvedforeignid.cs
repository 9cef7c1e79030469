/*
 * Maps qualified foreign names to objects that build meta-objects for static-field, method or
 * constructor access. Each subclass constructor registers itself through CacheId, so resolving the
 * same id again returns the cached instance. A miss falls back to the reflection lookup.
 */
using System;
using System.Collections;

using cli = System.Reflection;
using System.Reflection;

namespace Generation {
  abstract partial class ResolvedForeignId {
    // cache
    public static sbyte m_wildcard;
    protected String m_id;
    private static Hashtable m_fv_cache;
    private static Hashtable s_loaded;

    public abstract MetaObj CreateMetaObj(IlAsm bcasm);

    public static ResolvedForeignId ResolveForeignId(String QualifiedName) {
	// This needs m_fv_cache to be set, either by ClearCache or by InitForeignIdCache with a
	// wildcard different from the current one.
	ResolvedForeignId fv = (ResolvedForeignId) m_fv_cache[QualifiedName];
	if (fv != null) {
	    return fv;
	}

	return LookupImportedNameByReflection(QualifiedName);
    }

    public static void InitForeignIdCache(sbyte wildcard) {
	// Repeated calls with the same wildcard keep existing entries; only a changed value rebuilds
	// both tables.
	if (m_wildcard != wildcard) {
	    m_wildcard = wildcard;
	    m_fv_cache = new Hashtable();
	    s_loaded = new Hashtable(100);
	}
    }

    public virtual object LoadField() {
      return null;
    }

    public static void ClearCache() {
      m_fv_cache = new Hashtable();
      s_loaded = new Hashtable(100);
    }

    protected ResolvedForeignId(String id) { m_id = id; }

    /// <summary>
    /// A later object with the same id replaces the cached one.
    /// </summary>
    protected void CacheId() { m_fv_cache[m_id] = this; }

    private static ResolvedForeignId FetchId(String id) {
	return (ResolvedForeignId) m_fv_cache[id];
    }

#region ForeignMethod & ForeignVar & ForeignCtor
    
    /// <summary>
    /// Returns idx moved past any whitespace. A non-space character must follow, because
    /// Char.IsWhiteSpace throws on an index past the end of s.
    /// </summary>
    private static int GobbleWhite(int idx, String s) {
	if (Char.IsWhiteSpace(s, idx)) {
	    do idx++; while (Char.IsWhiteSpace(s, idx));
	}
	return idx;
      }

    private static Type ArrayTypeFromElementType(Type element) {
      // Gets the array type from a zero-length instance; a null element type gives null.
      return element!=null ? Array.CreateInstance(element,0).GetType() : null;
    }
#endregion
  }

  class ForeignField : ResolvedForeignId {
    private FieldInfo m_fi;
    public ForeignField(String id, FieldInfo fi) : base(id) {
	m_fi = fi;
	CacheId();
    }

    public override MetaObj CreateMetaObj(IlAsm bcasm) {
	return MetaObj.NewMetaObj(m_fi);
    }

    public override object LoadField() {
      // The null target reads the field as a static.
      return m_fi.GetValue(null);
    }
  }

  class ForeignMethod : ResolvedForeignId {
    private MethodInfo m_mi;
    private String m_name;
    private CallConv m_conv;

    public ForeignMethod(String id, String name, MethodInfo mi, CallConv conv) : base(id) {
	m_mi = mi;
	m_name = name;
	m_conv = conv;
	CacheId();
    }

    public ForeignMethod(String id, String name, MethodInfo mi) : base(id) {
	m_mi = mi;
	m_name = name;
	// Without an explicit convention, c_Ccall is used.
	m_conv = CallConv.c_Ccall;
	CacheId();
    }

    public override MetaObj CreateMetaObj(IlAsm bcasm) {
	return MetaObj.NewMetaObj(m_name, m_mi, m_conv);
    }
  }

  class ForeignCtor : ResolvedForeignId {
    private Type[] m_sig;
    private System.Reflection.ConstructorInfo m_ci;
    public ForeignCtor(String id, Type[] sig, 
		       System.Reflection.ConstructorInfo ci) : base(id) {
	m_sig = sig;
	m_ci = ci;
	CacheId();
    }

    public override MetaObj CreateMetaObj(IlAsm bcasm) {
      return MetaObj.NewMetaObj(bcasm, m_ci, m_sig);
    }
  }
}
