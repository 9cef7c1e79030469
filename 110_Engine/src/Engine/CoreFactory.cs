/*
 * Creates the actions for the engine. A placeholder function gets a constant action; any other
 * function gets a translation action that shares the factory's translator, module builder and
 * module environment. Dispose runs the native cleanup and then suppresses finalization, so the
 * finalizer path does not clean up a second time.
 */
using System;
using System.Collections;

namespace Engine
{
    public partial class CoreFactory : depman.ActionFactory, IDisposable {
		    private unsafe Hex.Names* m_names;
		    private System.Reflection.Emit.ModuleBuilder m_builder;
		    private unsafe ModuleEnv* m_moduleenv;
		    private unsafe Hex.Interpreter* m_translator;
		    private unsafe Hex.Interpreter* m_compiler;
		
		    private void CoreFactory_Destructor() 
        {
		       CoreFactory_Finalizer();
		   }

    public virtual unsafe depman.Action NewAction(System.Collections.ICollection defs, Function o) {
	       // A null function skips this check and goes to ArlTranslate.
	       if (o != null && o.Equals("-PLACEHOLDER")) {
	         GC.KeepAlive(this);
	         return (depman.Action)new depman.ConstAction(o);
	       }
	       return (depman.Action)new ArlTranslate(m_translator, m_builder, m_moduleenv, defs, o);
    }

	public unsafe ModuleEnv* GetModuleEnv() {
	       return m_moduleenv;
    }

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose(bool disposing)
	{
      if (disposing) {
        CoreFactory_Finalizer();
      } else {
        CoreFactory_Finalizer();
      }
    }

    public void Dispose()
    {
      Dispose(true);
			GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    }
}
