/*
 * Holds the action types the engine hands to its dependency manager. ArlTranslate records what a
 * translation needs, and MplCompile records a compile's source and targets. DetectRedefs compares
 * a region's exports with what the environment already defines and records redefinitions in a
 * shared result dictionary. DepData pairs a tag with an optional flag. Symbols are keyed as "type
 * <name>" and "location <name>", the keys PrepareDict writes and DetectRedefs reads.
 */
using System;
using System.Collections;
using StringDictionary = System.Collections.Hashtable;

namespace Engine
{
    public class ArlTranslate : depman.Action
	    {
		private Function m_get_source;
	    private unsafe Hex.Interpreter* m_translator;
	    private System.Reflection.Emit.ModuleBuilder m_builder;
	    private unsafe ModuleEnv* m_moduleenv;
	    private System.Collections.ICollection m_defs;

			public unsafe ArlTranslate(Hex.Interpreter* translator, System.Reflection.Emit.ModuleBuilder builder, ModuleEnv* modenv, System.Collections.ICollection defs, Function get_source) {
				m_get_source = get_source;
	    m_translator = translator;
	    m_builder = builder;
	    m_moduleenv = modenv;
	    m_defs = defs;
    }

	    public override string ToString() {
		      // The source function is invoked on every call, so the text reflects its current
		      // result.
		      object gsource = m_get_source.Invoke0();
		string s = "ArlTranslate: " + gsource;
	       GC.KeepAlive(this);
	       return s;
    }

private static unsafe System.Collections.IDictionary chain_error(System.Collections.IDictionary env, void* hnd) {
	       // Expects the environment's "%errors" list to hold at least one entry; the first is
	       // used, and it becomes null if it is not an Exception.
	       System.Exception error = ((System.Collections.IList)env["%errors"]) [0] as System.Exception;
	       return Module1.BuildErrorDictionaryFromParts("bad_variable", error, 0, hnd);
    }

    public virtual System.Collections.ICollection GetDefs() {
	       return m_defs;
    }
	public virtual void Release() {
   }
	public virtual bool IsUndefine() {
	       return false;
    }
}

/* ***************
 *	MplCompile
 *	***************/

public class MplCompile : depman.Action {
	private string m_source;

private string m_module_name;

private System.Collections.IDictionary m_redefs;

private unsafe Hex.Environment* m_modenv;

private unsafe Hex.Interpreter* m_compiler;

private System.Reflection.Emit.ModuleBuilder m_builder;

/// <summary>
/// Builds the symbol table for a region, with two entries per export: an export x of type "real"
/// yields "type x" → "real" and "location x" → "McdRegion". A repeated name overwrites the earlier
/// entries.
/// </summary>
static System.Collections.Hashtable PrepareDict(Mpl.IRegion reg) {
      uint i;
      Mpl.IRegion.Symbol[] exports = reg.GetExports();
      StringDictionary dict;
      uint len = (uint)exports.Length;
      dict = new System.Collections.Hashtable((int)(len * (uint)3));
      i = 0;
      // The guard before the do-while makes an empty export list return an empty table.
      if (i != len) {
	             do {
               string tmp_0;
               string tmp_1;
               string typ = exports[(int)(i)].type;
               tmp_0 = "type " + exports[(int)(i)].name;
               dict[tmp_0] = typ;
               tmp_1 = "McdRegion";
               string tmp_2 = "location " + exports[(int)(i)].name;
               dict[tmp_2] = tmp_1;
               ++i;
	             } while (i != len);
      }
      return dict;
    }

public unsafe MplCompile(string source, string module_name, System.Collections.IDictionary redefs, Hex.Interpreter* compiler, Hex.Environment* modenv, System.Reflection.Emit.ModuleBuilder b) {
	       m_source = source;
	       m_module_name = module_name;
	       m_redefs = redefs;
	       m_modenv = modenv;
	       m_compiler = compiler;
	  m_builder = b;
}

	public virtual System.Collections.ICollection GetDefs() {
      	       return null;
    }

	// Invokes the action without an environment.
	public object Invoke()
	{
		return Invoke(null);
	}

	public virtual void Release() {
   }
	public virtual bool IsUndefine() {
	       return false;
    }
}

public class DetectRedefs : depman.Action {
	private Mpl.IRegion m_region;

	private System.Collections.IDictionary m_redefs;

	private System.Collections.IDictionary m_result;

	/// <summary>
	/// Returns null, not an empty list, when no export is a redefinition; Invoke relies on that to
	/// drop the "%redefs" key.
	/// </summary>
	private System.Collections.ICollection _DetectRedefs(depman.Environment A_0) {
      RedefInfo info = null;
      System.Collections.ArrayList infos = null;
      Mpl.IRegion.Symbol[] exports = m_region.GetExports();
      uint len = (uint)exports.Length;
      uint i;
      i = 0;
      if (i != len) {
	             do {
               string name = exports[(int)(i)].name;
               // Names starting with "sym_" are never reported.
               if (!name.StartsWith("sym_")) {
                 string tmp_0 = "type " + name;
                 System.Collections.IDictionary env = A_0.Lookup(tmp_0);

                 info = null;
                 // A definition already in the environment wins, but an entry holding "%errors"
                 // counts as not defined; only then is the stored redefinition map consulted by
                 // bare name.
                 if (env != null && !env.Contains("%errors")) {
                   string tmp_1 = "location " + name;
                   info = new RedefInfo();
                   info.Name = name;
                   // Old type and location come from the dictionary that defined the name, read
                   // with the same keys PrepareDict uses.
                   info.OldType = (env[tmp_0] as string);
                   info.OldLocation = (env[tmp_1] as string);
                   info.NewType = exports[(int)(i)].type;
                 }
                 else if (m_redefs.Contains(name))
                 {
                   RedefInfo tmp_2 = m_redefs[name] as RedefInfo;
                   info = new RedefInfo();
                   info.Name = name;
									 info.OldType = tmp_2.OldType;
                   info.OldLocation = tmp_2.OldLocation;
                   info.NewType = exports[(int)i].type;
                 }

                 if (info != null) {
                   if(infos == null)
                   {
                     infos = new System.Collections.ArrayList();
                   }
                   infos.Add(info);
                 }
               }
               ++i;
	             } while (i != len);
      }
      GC.KeepAlive(this);
      return infos;
    }

        public DetectRedefs(Mpl.IRegion A_0, System.Collections.IDictionary A_1, System.Collections.IDictionary A_2) {
	    m_region = A_0;
	    m_redefs = A_1;
	    m_result = A_2;
    }
    
	public virtual depman.ActionResult Invoke(depman.Environment env)
	{
      // m_result is the dictionary given to the constructor, so the caller sees this update, and
      // the returned ActionResult wraps that same object.
      System.Collections.ICollection redefs = _DetectRedefs(env);
      if (redefs != null) {
	    m_result["%redefs"] = redefs;
      } else {
	    m_result.Remove("%redefs");
      }
      depman.ActionResult tmp_0 = new depman.ActionResult(m_result);
      depman.ActionResult tmp_1 = tmp_0;
      GC.KeepAlive(this);
      return tmp_1;
    }

	public virtual void Release() {
   }
	public virtual bool IsUndefine() {
	       return false;
    }
  public virtual System.Collections.ICollection GetDefs() {
      	       return null;
    }
}

class DepData
{
	public unsafe void* tag;
  public bool optional;

	public unsafe DepData(void* _tag, bool _optional)
  {
	       tag = _tag;
	       optional = _optional;
    }
}

}

namespace std {
	/// <summary>
	/// Fixed 24-byte block with sequential layout; CopyFrom does nothing for a null destination and
	/// otherwise passes both pointers to Module1.qm.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
	[System.Runtime.CompilerServices.NativeCppClass]
	internal unsafe struct NativeBlock {
		[System.Runtime.CompilerServices.SpecialName]
		public static void CopyFrom(NativeBlock* destination, NativeBlock* source) {
			if (destination != null) {
				Module1.qm(destination, source);
			}
		}
	}
}
