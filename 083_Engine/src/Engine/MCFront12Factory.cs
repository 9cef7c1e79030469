using System;
using System.Collections;
using System.IO;

namespace Engine
{
  /// <summary>
  /// Makes the engines: each is an MCFront12 over the one engine core, with its own id, and
  /// initialized with the factory's application data folder.
  /// </summary>
  public class MCFront12Factory : MarshalByRefObject, IFactory, IFactoryCallbacks
  {
    private string m_app_data = "";
    private int m_worker_stack_size = 0;
    private int m_next_engine_id = 1;
    private readonly ArrayList m_engines = new ArrayList();

    public override object InitializeLifetimeService()
    {
      return null;
    }

    public virtual void Initialize(string appData)
    {
      m_app_data = appData;
    }

    /// <summary>
    /// The front end's Lisp program is there, beside the program or in its parent folder.
    /// </summary>
    public virtual bool VerifyIntegrity()
    {
      return File.Exists(MCFront12.find_front12_lisp());
    }

    public virtual int WorkerStackSize
    {
      get { return m_worker_stack_size; }
      set { m_worker_stack_size = value; }
    }

    public virtual IEngine NewEngine()
    {
      MCFront12 engine;
      lock (m_engines)
      {
        engine = new MCFront12(this, GartaFen.Instance(), m_next_engine_id++);
        m_engines.Add(engine);
      }
      engine.Initialize(m_app_data);
      return engine;
    }

    public virtual ICollection GetEngines()
    {
      lock (m_engines) return new ArrayList(m_engines);
    }

    public virtual void OnEngineDisposed(IEngine engine)
    {
      lock (m_engines) m_engines.Remove(engine);
    }

    public void Dispose()
    {
      foreach (IEngine e in GetEngines())
        e.Dispose();
    }
  }
}
