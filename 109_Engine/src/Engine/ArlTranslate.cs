/*
 * Holds what one translation step needs for a single source object: the owning core, the
 * translator and module environment pointers, the emit module builder and the per-engine flags.
 * The constructor captures all of them once. As a depman.Action it reports no definitions and is
 * never child-only. It reports an undefine flag that starts false.
 */
using Lorrevex;

namespace Engine
{
  public partial class ArlTranslate : depman.Action
  {
    private object m_core;
    private object m_source;
    private unsafe Hex.Interpreter* m_translator;
    private System.Reflection.Emit.ModuleBuilder m_builder;
    private unsafe ModuleEnv* m_moduleenv;
    private bool m_is_undefine;
    private int m_engine_id;
    private bool m_auto_eval_range_loops;
    private string m_symbolic_engine;
    private bool m_chain_errors;

    // Helper to add missing declaration to the dictionary
    private static System.Collections.IDictionary chain_error
      (System.Collections.IDictionary      result, uint module_number)
    {
      // Expects result to hold a non-empty %errors list and reads only its first entry. If that
      // entry is not an Exception, null is passed on to variable_fail.
      System.Exception exception = 
	((System.Collections.IList)result["%errors"])[0]
	as System.Exception;
      
      return Utility.variable_fail("bad_variable", exception, 0, module_number);
    }

    public unsafe ArlTranslate(object core,
			       Hex.Interpreter* translator,
			       System.Reflection.Emit.ModuleBuilder builder,
			       ModuleEnv* modenv,
			       int engine_id,
			       bool bAutoEvalRangeLoops,
			       string symbolic_engine,
			       bool bChainErrors,
			       object source)
    {
      m_core = core;
      m_source = source;
      m_translator = translator;
      m_builder = builder;
      m_moduleenv = modenv;
      // IsUndefine returns this flag as it stands.
      m_is_undefine = false;
      m_engine_id = engine_id;
      m_auto_eval_range_loops = bAutoEvalRangeLoops;
      m_symbolic_engine = symbolic_engine;
      m_chain_errors = bChainErrors;
    }
    
    public virtual System.Collections.ICollection GetDefs()
    {
      return null;
    }

    public virtual bool IsUndefine()
    {
      return m_is_undefine;
    }

    public virtual bool IsChildOnly()
    {
      return false;
    }

    public override string ToString()
    {
      // m_source is concatenated as is, so a null source yields just the prefix.
      return "ArlTranslate: " + m_source;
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
