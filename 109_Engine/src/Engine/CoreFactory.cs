/*
 * Creates the actions the dependency manager runs and holds the native translator, module
 * environment and emit builder they share. NewAction returns a ConstAction for the -PLACEHOLDER
 * marker. Otherwise it returns an ArlTranslate bound to this factory's pointers and builder, so
 * those actions depend on the factory not having been disposed.
 */
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;
using Lorrevex;

namespace Engine
{
  public partial class CoreFactory : System.IDisposable
  {
    private unsafe Hex.Names *m_names;
    private unsafe Unmanaged.label_root *m_label_root;
    private ModuleBuilder m_builder;
    private unsafe ModuleEnv *m_moduleenv;
    private unsafe Hex.Interpreter *m_translator;
    private bool m_has_userefis;

    public virtual unsafe depman.Action NewAction(object o, 
						  int engine_id,
						  bool bAutoEvalRangeLoops,
						  string symbolic_engine,
						  bool bChainErrors)
    {
      // Equals is called on o, so the string "-PLACEHOLDER" matches here, while a null o goes on
      // to ArlTranslate.
      if ((o != null) && (o.Equals("-PLACEHOLDER")))
	return new depman.ConstAction(o);

      return new ArlTranslate(this, m_translator, m_builder, m_moduleenv,
			      engine_id, 
			      bAutoEvalRangeLoops, symbolic_engine, bChainErrors, o);
    }

    public unsafe ModuleEnv *GetModuleEnv()
    {
      return m_moduleenv;
    }

    public bool HasUserEFIs()
    {
      return m_has_userefis;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool b)
    {
      // Release runs whatever b is.
      Release();
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
  }
}
