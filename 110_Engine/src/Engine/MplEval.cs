/*
 * Evaluates a compiled region's exports into a shared result dictionary. process_exports stores
 * each value under "value <name>" and marks matrices immutable. GetDefs reports the same keys, and
 * lookup reads such values back from an environment.
 */
using System;
using System.Collections;
using System.Reflection;
using StringDictionary = System.Collections.Hashtable;

namespace Engine
{
	public class MplEval : depman.Action {
		    private Mpl.IRegion m_reg;
	    private System.Collections.IDictionary m_result;
	    private System.Collections.IDictionary m_redefs;

	    private object lookup(string name, depman.Environment env) {
	       // A "doc_" prefix is stripped, so "doc_area" and "area" both read "value area".
	       if (name.StartsWith("doc_")) {
		   name = name.Substring(4);
	       }
	       name = "value " + name;
	       
		   System.Collections.IDictionary debug_chain = env.Lookup(name);
	       object retval;
	       if (debug_chain != null) {
		     retval = debug_chain[name];
	       } else {
		     retval = null;
	       }
	       GC.KeepAlive(this);
	       return retval;
    }

	private System.Collections.IDictionary process_exports(Mpl.IRegion.Symbol [] exports, object [] values) {
	       int i;
	       int i_6_;
	       i = 0;
	       i_6_ = exports.Length;
	       if (i < i_6_) {
		     do {
		       object o;
		       string name = "value " + exports [i].name;
		       // Values are picked by each export's ordinal, not by its position in the export
		       // list.
		       o = values [exports[i].ordinal];
		       fix_matrix(o);
		       m_result[name] = o;
		       // The export named "_result" is also stored under "%result".
		       if (name.Equals("value _result"))
				 m_result["%result"] = o;
		       i++;
		     } while (i < i_6_);
	       }
	       GC.KeepAlive(this);
	       return (System.Collections.IDictionary)m_result;
    }
	    private static Type s_mat;

	    /// <summary>
	    /// Caches the first of the two type names that resolves; if neither does, the null result
	    /// is searched again on the next call.
	    /// </summary>
	    private static Type symbolic_matrix_type() {
		    if (s_mat == null) {
		       s_mat = Reflection.FindType("SolteBex.SMat");
		       if (s_mat == null) {
			     s_mat = Reflection.FindType("McdEfi.SMat");
		       }
		     }
	       return s_mat;
    }

	    private static void fix_matrix(object o) {
		    int i;
		    Lorrevex.MatVal mat = o as Lorrevex.MatVal;
		    if (mat != null) {
		       mat.Immutable = true;
		    } else if (o != null) {
		       Type ot = o.GetType();
		       // Symbolic matrices are frozen through their public fields, recursing so that
		       // nested matrices are frozen too; other values are left as they are.
		       if (ot == symbolic_matrix_type()) {
				 System.Reflection.FieldInfo[] fields = ot.GetFields();
				 i = 0;
				 if (i < fields.Length) {
					     do {
					       fix_matrix(fields [i].GetValue(o));
					       i++;
					     } while (i < fields.Length);
				 }
		       }
		    }
	   }
    
    public MplEval(Mpl.IRegion A_0,System.Collections.IDictionary A_1,System.Collections.IDictionary A_2) {
	      m_reg = A_0;
	      m_result = A_2;
	      m_redefs = A_1;
    }

	public virtual System.Collections.ICollection GetDefs() {
	       System.Collections.ArrayList names = new System.Collections.ArrayList();
	       Mpl.IRegion.Symbol [] exports = m_reg.GetExports();
	       int i;
	       int exports_5__length = exports.Length;
	       i = 0;
	       if (i < exports_5__length) {
		     do {
		        names.Add("value " + exports [i].name);
		        i++;
		     } while (i < exports_5__length);
	       }
	       GC.KeepAlive(this);
	       return names;
    }

	public virtual void Release() {
   }
	public virtual bool IsUndefine() {
	       return false;
    }

    public static object ResetFpu(object obj) {
	       // Ignores its argument and always returns null.
	       Module1.ResetRuntimeState();
	       return null;
    }
    }
}
