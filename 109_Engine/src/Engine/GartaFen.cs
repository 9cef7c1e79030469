using System;
using System.Reflection.Emit;
using System.Collections;

namespace Engine
{
  public class GartaFen
  {
    private CoreFactory m_factory = new CoreFactory();

    private GartaFen()
    {
    }
    
    /// <summary>
    /// Built once, when the class is first used, so every caller shares one CoreFactory.
    /// </summary>
    static GartaFen s_instance = new GartaFen();
    
    // Note that instances of the class are not that useful to create.  We
    // enforce this by making our one and only instance creating method (the
    // constructor, above) private.  Instead, we provide other means of
    // accessing it.

    public static GartaFen Instance()
    {
      return s_instance;
    }

    public depman.Action NewAction(object expr, 
                                   int engine_id,
				   bool bAutoEvalRangeLoops,
				   string symbolic_engine,
				   bool bChainErrors)
    {
      return m_factory.NewAction(expr,
				 engine_id, 
				 bAutoEvalRangeLoops,
				 symbolic_engine,
				 bChainErrors);
    }

    // **************************************************************************
    // FindStaticDeps

    public ICollection FindStaticDeps(string expr)
    {
      return m_factory.FindStaticDeps(expr);
    }

    public object GetOption(Lorrevex.RuntimeOptions options, string option)
    {
      // Gives a consistent read only if code that changes these options locks the same object.
      lock (options)
	{
	  if (option.Equals("strict_comparisons"))
	    return options.m_strict_comparisons;

	  if (option.Equals("strings_indexed_from_origin"))
	    return options.m_strings_indexed_from_origin;

	  if (option.Equals("strict_singularity_checking"))
	    return options.m_strict_singularity_checking;

	  if (option.Equals("debugging_enabled"))
	    return options.m_debugging_enabled;

	  if (option.Equals("zero_over_zero_is_zero"))
	    return options.m_zero_over_zero_is_zero;

	  if (option.Equals("labels_in_symbolics"))
	    return options.m_labels_in_symbolics;

	  if (option.Equals("units_in_symbolics"))
	    return options.m_units_in_symbolics;

	  if (option.Equals("constants_in_symbolics"))
	    return options.m_constants_in_symbolics;

	  // This option, local_assignment and restricted_mode are not read from options. They come
	  // from the factory or a static, so they are the same for every option set.
	  if (option.Equals("multiple_assignment"))
	    return m_factory.GetOption(Scope.s_multiple);

	  if (option.Equals("local_assignment"))
	    return m_factory.GetOption(Scope.s_local);

	  if (option.Equals("restricted_mode"))
	    return Lorrevex.RuntimeOptions.s_restricted_mode;

	  // Option names are matched case-sensitively; an unknown name throws rather than returning
	  // null.
	  throw new System.Exception("invalid option: " + option);
	}
    }

    /// <summary>
    /// Sets a runtime option in options, whose m_ fields GetOption reads and each worker copies
    /// into its thread when it starts (SyncToThread); restricted_mode is the static s_restricted_mode.
    /// False for a name that is not the runtime's.
    /// </summary>
    public bool SetOption(Lorrevex.RuntimeOptions options, string option, object value)
    {
      System.Reflection.FieldInfo f = typeof(Lorrevex.RuntimeOptions).GetField((option.Equals("restricted_mode") ? "s_" : "m_") + option);
      if (f == null || f.FieldType != typeof(bool))
        return false;
      lock (options)
        f.SetValue(options, Convert.ToBoolean(value));
      return true;
    }

    /// <summary>
    /// Sets a variable of the host (mc_ORIGIN, mc_TOL...; null unsets it), which evaluation reads.
    /// </summary>
    public void SetVariable(string name, object value)
    {
      m_factory.SetVariable(name, value);
    }

    // **************************************************************************
    // HasUserEFIs

    public bool HasUserEFIs()
    {
      return m_factory.HasUserEFIs();
    }
  }
}
