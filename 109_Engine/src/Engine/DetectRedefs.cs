/*
 * Finds which exports of a region redefine names already known. Each export's "type" entry is
 * looked up in the dependency environment, and a table of earlier redefinitions keyed by mangled
 * name is the fallback. Invoke stores the findings under %redefs in the shared result dictionary,
 * or removes that key when there are none. It then returns ResolveLabels as the next action with
 * the same state.
 */
using System.Collections;

namespace Engine
{
  public class DetectRedefs : depman.Action
  {
    private Mpl.IRegion m_region;
    private IDictionary m_redefs;
    private IDictionary m_result;

    private ICollection _DetectRedefs(depman.Environment env)
    {
      ulong i, n;
      ArrayList redefs;
      
      var imports = m_region.GetExports();
      n = (ulong)imports.Length;
      redefs = null;

      for (i = 0; i < n; ++i)
	{
	  RedefInfo redef;
	  string ldf_name;
	  string ml_name;
	  IDictionary r;

	  var export_name = imports[i].name;
	  // Exports whose mangled name begins with sym_ are never checked for redefinition.
	  if (export_name.StartsWith("sym_")) continue;

	  // Environment keys use the unmangled name, while redef.Name keeps the mangled export name.
	  ml_name = "type " + utl_mgd.LabelUtils.Unmangle(export_name);
	  
	  redef = null;
	  r = env.Lookup(ml_name);
	  
	  // An environment entry that carries %errors counts as undefined, so the check falls back to
	  // m_redefs.
	  if ((r != null) && !r.Contains("%errors"))
	    {
	      ldf_name = "location " + utl_mgd.LabelUtils.Unmangle(export_name);
	      redef = new RedefInfo();
	      redef.Name = export_name;
	      // The as casts leave OldType or OldLocation null when the entry is missing or not a
	      // string.
	      redef.OldType = r[ml_name] as string;
	      redef.OldLocation = r[ldf_name] as string;
	      redef.NewType = imports[i].type;
	    }
	  else if (m_redefs.Contains(export_name))
	    {
	      RedefInfo info = m_redefs[export_name] as RedefInfo;
	      redef = new RedefInfo();
	      redef.Name = export_name;
	      redef.OldType = info.OldType;
	      redef.OldLocation = info.OldLocation;
	      redef.NewType = imports[i].type;
	    }
	    
	  if (redef != null) 
	    {
	      // The list is created lazily, so nothing found returns null rather than an empty list,
	      // and Invoke relies on that to remove %redefs.
	      if (redefs == null) redefs = new ArrayList();
                    redefs.Add(redef);
	    }
	} // for

      return redefs;
    }

    public DetectRedefs(Mpl.IRegion region, 
			IDictionary redefs, 
			IDictionary result)
    {
      m_region = region;
      m_redefs = redefs;
      m_result = result;
    }

    public virtual depman.ActionResult Invoke(depman.Environment env,
					 object state)
    {
      ICollection redefs = _DetectRedefs(env);

      if (redefs != null) m_result["%redefs"] = redefs;
      else m_result.Remove("%redefs");
      
      depman.Action action = new ResolveLabels(m_result);
      depman.ActionResult action_result = new depman.ActionResult(action, state);

      return action_result;
    }

    public virtual ICollection GetDefs()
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
