/*
 * Runs the evaluation step for a compiled region. It maps each export to a "value <name>" key in
 * the shared result dictionary and marks matrix values immutable before storing them. A _result
 * export is also stored as %result. lookup reads a value from the dependency environment after
 * stripping a doc_ prefix. GetDefs lists exactly the keys process_exports writes.
 */
using System;
using System.Collections;

namespace Engine
{
  public partial class MplEval : depman.Action
  {
    private Mpl.IRegion m_reg;
    private IDictionary m_result;
    private IDictionary m_redefs;

    /// <summary>
    /// The cache is static, so every instance shares the first type found.
    /// </summary>
    private static Type s_mat = null;

    private object lookup(string name, depman.Environment env)
    {
      // doc_x and x both look up "value x". The result is null when the environment has no entry.
      if (name.StartsWith("doc_"))
	name = name.Substring(4);

      name = "value " + name;

      IDictionary result = env.Lookup(name);
      object value;
      
      if (result != null)
	value = result[name];
      else
	value = null;

      return value;
    }

    private IDictionary process_exports(Mpl.IRegion.Symbol[] exports, object[] results)
    {
      int i, n;
      Mpl.IRegion.Symbol ext;
      string key;
      object value;

      n = exports.Length;

      for (i = 0; i < n; ++i)
	{
	  ext = exports[i];
	  key = "value " + utl_mgd.LabelUtils.Unmangle(ext.name);

	  // results is indexed by each export's ordinal, not by its position in exports, so it must be
	  // longer than the largest ordinal.
	  value = results[ext.ordinal];
	  fix_matrix(value);
	  m_result[key] = value;

	  // Both _result and _result{} set %result, so if both are exported, the later one in exports
	  // wins.
	  if (key.Equals("value _result") || key.Equals("value _result{}"))
	    m_result["%result"] = value;
	}

      return m_result;
    }

    private static Type symbolic_matrix_type()
    {
      // Caches the first type found, trying SolteBex before McdEfi. If neither is found,
      // the search runs again on every call.
      if (s_mat == null)
	{
	  s_mat = Reflection.FindType("SolteBex.SMat");
	  if (s_mat == null)
	    s_mat = Reflection.FindType("McdEfi.SMat");
	}

      return s_mat;
    }

    private static void fix_matrix(object value)
    {
      int i;
      System.Reflection.FieldInfo[] fields;
      Type type;
      // A MatVal is frozen directly. A value of the symbolic matrix type is walked field by field,
      // recursively, so the MatVal fields nested in it get frozen too. Anything else is left
      // unchanged.
      Lorrevex.MatVal mcc = value as Lorrevex.MatVal;

      if (mcc != null)
	{
    	  mcc.Immutable = true;
	}
      else 
        {
	  if (value != null)
    	    {
	      type = value.GetType();

	      // This is an exact type comparison, so a subclass is not walked. While
	      // symbolic_matrix_type returns null, no value matches.
	      if (type == symbolic_matrix_type())
		{
		  fields = type.GetFields();

		  for (i = 0; i < fields.Length; ++i)
		    fix_matrix(fields[i].GetValue(value));
		}
	    }
	}
    }


    public MplEval(Mpl.IRegion reg, IDictionary redefs, IDictionary result)
    {
      m_reg = reg;
      m_result = result;
      m_redefs = redefs;
    }

    public virtual ICollection GetDefs()
    {
      int i, n;
      Mpl.IRegion.Symbol[] exports;
      ArrayList defs = new ArrayList();
      exports = m_reg.GetExports();
      n = exports.Length;
      
      // The keys match those process_exports writes, so the environment knows every value this
      // step produces.
      for (i = 0; i < n; ++i)
	defs.Add("value " + utl_mgd.LabelUtils.Unmangle(exports[i].name));

      return defs;
    }

    public virtual bool IsUndefine()
    {
      return false;
    }

    public virtual bool IsChildOnly()
    {
      return false;
    }

    public static object ResetFpu(object x)
    {
      // Ignores x and always returns null.
      Scalar.reset_fpu();
      return null;
    }

    protected virtual void Dispose(bool b)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
  }
}
