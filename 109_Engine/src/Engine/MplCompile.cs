/*
 * Holds the source, module name, redefinition and label maps, an environment pointer and an emit
 * builder for compiling one region. PrepareDict turns the region's exports into a result
 * dictionary. It writes type, location and labels entries for each unmangled export name, plus one
 * translator labels entry.
 */
using System.Collections;

namespace Engine
{
  public partial class MplCompile : depman.Action
  {
    private string m_source;
    private string m_module_name;
    private System.Collections.IDictionary m_redefs;
    private System.Collections.IDictionary m_labelmap;
    private unsafe Hex.Environment* m_modenv;
    private System.Reflection.Emit.ModuleBuilder m_builder;

    private System.Collections.IDictionary PrepareDict(Mpl.IRegion r)
    {
      System.Collections.IDictionary dict;
      Mpl.IRegion.Symbol[] syms;
      ulong i, n;

      syms = r.GetExports();
      n = (ulong)syms.Length;
      // Reserves four slots per export plus one, more than the 3n + 1 keys written. For example, 5
      // exports give capacity 21 for 16 keys.
      dict = new utl_mgd.LabeledDictionary(unchecked((int)n * 4) + 1);

      for (i = 0; i < n; ++i)
	{
	  string name = utl_mgd.LabelUtils.Unmangle(syms[i].name);
	  dict["type " + name] = syms[i].type;
	  // Every export's location is the fixed string McdRegion.
	  dict["location " + name] = "McdRegion";
	  dict["labels " + name] = utl_mgd.LabelUtils.SplitLabels(name).ToString();
	}

      // Stores the label map itself, not a copy, so later changes to m_labelmap show through.
      // ResolveLabels reads this key.
      dict["translator labels"] = m_labelmap;

      return dict;
    }

    public unsafe MplCompile(string source, 
			     string module_name,
			     System.Collections.IDictionary redefs,
			     System.Collections.IDictionary labelmap,
			     Hex.Environment* modenv,
			     System.Reflection.Emit.ModuleBuilder b)
    {
      m_source = source;
      m_module_name = module_name;
      m_redefs = redefs;
      m_labelmap = labelmap;
      m_modenv = modenv;
      m_builder = b;
    }

    public virtual System.Collections.ICollection GetDefs()
    {
      return null;
    }

    public virtual bool IsUndefine()
    {
      return false;
    }

    public virtual bool IsChildOnly()
    {
      return false;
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
