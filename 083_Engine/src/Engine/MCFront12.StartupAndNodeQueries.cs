/*
 * Wraps a Lisp engine core behind a gate that holds callers back until initialization ends. The
 * constructor stores the factory, core and id and sets up the gate: an event that reads wait on
 * and a mutex-guarded queue that edits go into. DoInitialize loads the interpreter, makes the
 * dependency manager, runs init, then drains the queue under the mutex and nulls the mutex field.
 * After that it sets the event and nulls its field too. Each node query waits on the event while
 * that field is non-null, then calls a Lisp function field and converts its result. AddNotify and
 * RemoveNotify queue their call while the mutex field is set and run it directly once it is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using utl_mgd;
using depman;
using alnerex;
using Function = utl_mgd.Function;

namespace Engine
{
  public partial class MCFront12
  {
    /// <summary>
    /// A new engine over the core; it computes with the factory's worker stack size. Until
    /// Initialize has set it up, edits are queued and reads wait.
    /// </summary>
    public MCFront12(IFactoryCallbacks factory, GartaFen core, Int32 engine_id)
    {
      m_factory = factory;
      m_core = core;
      m_engine_id = engine_id;
      m_handle_factory = new HandleFactory();
      m_status_map = new Hashtable();
      m_initialized = new SafeEvent("MCFront12 initialized");
      m_deferred_tasks_mutex = new SafeMutex("MCFront12 deferred tasks");
      m_deferred_tasks = new Queue<Task>();
      // Each of the three region values is a one-entry dictionary whose "%result" holds the given
      // markup text.
      m_default_region_value = RegionValue("<placeholder/>");
      m_pending_region_value = RegionValue("<pending/>");
      m_null_region_value = RegionValue("<null/>");
    }

    private static LabeledDictionary RegionValue(string result)
    {
      LabeledDictionary d = new LabeledDictionary(1);
      d["%result"] = result;
      return d;
    }

    /// <summary>
    /// Body of the initializer thread: loads the front end's Lisp, makes the dependency manager,
    /// runs init, then runs the edits queued meanwhile in their order and lets later calls through.
    /// </summary>
    private void DoInitialize(object appData)
    {
      new Lorrevex.RuntimeOptions().SyncToThread();
      m_interpreter = load_interpeter();
      m_depman = new Depman(m_factory.WorkerStackSize);
      init(m_interpreter, (String)appData);
      // The mutex is kept in a local because the field is nulled inside the locked block, and the
      // release must still reach the same object.
      SafeMutex mutex = m_deferred_tasks_mutex;
      mutex.WaitOne();
      try
      {
        // Tasks run in the order they were queued. An edit caller blocked on this mutex finds the
        // field null once it gets in, so it runs its call directly and nothing is queued after the
        // drain.
        while (m_deferred_tasks.Count > 0)
          m_deferred_tasks.Dequeue().Do();
        // Nulling the field while the mutex is still held is what AddNotify and RemoveNotify check
        // again after acquiring it.
        m_deferred_tasks_mutex = null;
      }
      finally
      {
        mutex.ReleaseMutex();
      }
      // The event is set before its field is nulled, so a reader that already saw it non-null
      // still wakes; later readers see null and skip the wait.
      SafeEvent initialized = m_initialized;
      initialized.Set();
      m_initialized = null;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// A new Lisp interpreter that knows the .NET types of the engine and has loaded
    /// lisp/front12.lisp.
    /// </summary>
    private static Interpreter load_interpeter()
    {
      Interpreter i = alnerex.Factory.NewInterpreter();
      foreach (Assembly a in new Assembly[] {
          typeof(MCFront12).Assembly, typeof(Depman).Assembly, typeof(GartaFen).Assembly,
          typeof(IEngine).Assembly, typeof(SafeMutex).Assembly })
        i.add_dotnet_assembly(a);
      i.load_file(find_front12_lisp());
      return i;
    }

    /// <summary>
    /// lisp/front12.lisp beside the program, else in its parent folder (that path even when it
    /// does not exist either).
    /// </summary>
    internal static string find_front12_lisp()
    {
      DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
      string path = Path.Combine(Path.Combine(dir.FullName, "lisp"), "front12.lisp");
      // The parent folder is tried only when the first path is missing and a parent exists. For
      // example, a base of ...\bin gives ...\bin\lisp\front12.lisp, or else ...\lisp\front12.lisp.
      if (!File.Exists(path) && dir.Parent != null)
        path = Path.Combine(Path.Combine(dir.Parent.FullName, "lisp"), "front12.lisp");
      return path;
    }

    /// <summary>
    /// Releases the core's nodes and the dependency manager, and tells the factory.
    /// </summary>
    private void od()
    {
      // Waiting here ensures that init has set up m_unload and that m_depman exists before they
      // are used.
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      m_unload.Invoke0();
      m_depman.Dispose();
      m_factory.OnEngineDisposed(this);
    }

    private static Boolean AsBool(object o)
    {
      // Lisp truth: only null and a boxed false give false, so 0 or an empty string give true.
      return o != null && !(o is Boolean && !(Boolean)o);
    }

    public virtual Int32 GetPriority(Int32 h)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      // The Lisp function's value is converted with Convert.ToInt32, so a boxed long or double is
      // narrowed or rounded, and a value that does not fit throws OverflowException.
      Int32 ret = Convert.ToInt32(m_get_priority.Invoke1(h));
      // Keeps the engine alive until the Lisp call has returned; each query below follows the same
      // wait, call, convert, keep-alive pattern.
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Boolean GetSynchronousCallbacks()
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Boolean ret = AsBool(m_get_synchronous_callbacks.Invoke0());
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Int32 IsBoundAt(Int32 h, String name)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = Convert.ToInt32(m_is_bound_at.Invoke2(h, name));
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Boolean IsRegionValueProtected(Int32 h)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Boolean ret = AsBool(m_is_region_value_protected.Invoke1(h));
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Int32 ChildCount(Int32 h)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = Convert.ToInt32(m_child_count.Invoke1(h));
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Int32 Child(Int32 h, Int32 index)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = Convert.ToInt32(m_child.Invoke2(h, index));
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Int32 Parent(Int32 h)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = Convert.ToInt32(m_parent.Invoke1(h));
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Boolean EventCallbacksPermitted(Int32 h)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Boolean ret = AsBool(m_event_callbacks_permitted.Invoke1(h));
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Int32 GetDefinition(String name, Int32 h)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = Convert.ToInt32(m_get_definition.Invoke2(name, h));
      GC.KeepAlive(this);
      return ret;
    }

    public virtual Int32 GetNodeType(Int32 h)
    {
      SafeEvent ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = Convert.ToInt32(m_get_node_type.Invoke1(h));
      GC.KeepAlive(this);
      return ret;
    }

    public virtual unsafe void AddNotify(HWND__* hwnd)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        // Checked again after the mutex is acquired, because the initializer may have drained the
        // queue and nulled the field while this thread waited.
        if (m_deferred_tasks_mutex != null)
        {
          // The pointer is carried as an IntPtr because a pointer type cannot be a generic type
          // argument.
          Task jj = new Task1<IntPtr>(DoAddNotify, (IntPtr)hwnd);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          // Released before the call, so DoAddNotify does not run while the mutex is held.
          ii.ReleaseMutex();
          DoAddNotify((IntPtr)hwnd);
        }
      }
      else
        DoAddNotify((IntPtr)hwnd);
      GC.KeepAlive(this);
    }

    public virtual unsafe void RemoveNotify(HWND__* hwnd)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        // Same re-check as in AddNotify: the queue may have been drained while this thread waited.
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<IntPtr>(DoRemoveNotify, (IntPtr)hwnd);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoRemoveNotify((IntPtr)hwnd);
        }
      }
      else
        DoRemoveNotify((IntPtr)hwnd);
      GC.KeepAlive(this);
    }
  }
}
