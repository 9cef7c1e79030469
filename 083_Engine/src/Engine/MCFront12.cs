/*
 * Fronts an interpreter-hosted calculation engine behind remotable interfaces. init loads the
 * front12 package, registers native helper functions, binds each engine operation to an
 * interpreter Function held in a field, and finally runs the interpreter's initialize routine.
 * While m_deferred_tasks_mutex is non-null, each mutating call is wrapped in a Task and queued
 * under that mutex. Calls that create nodes hand out a fresh handle from m_handle_factory at once,
 * so callers can refer to nodes whose creation is still pending. Reads instead block on
 * m_initialized, Async reads return m_pending_region_value, and value dictionaries pass through
 * FilterDict for key selection, error-message rewriting and the symbolic size limit.
 */
using System;
using System.Windows;
using System.Collections;
using System.Threading;
using System.IO;
using utl_mgd;
using depman;
using alnerex;
using Mpl.Run;
using System.Collections.Generic;
using s_Exception = System.Exception;
using Function = utl_mgd.Function;
using Engine.Misc;

namespace Engine
{
  public partial class MCFront12 :
    MarshalByRefObject,
    IEnginePriv,
    IBuiltin,
    IMCEngine,
    IEngineUnstable
  {
    private IFactoryCallbacks m_factory;
    /// <summary>
    /// Read methods call WaitOne on this event whenever the field is non-null, so they block until
    /// it is signaled; once the field is null they proceed without waiting.
    /// </summary>
    private SafeEvent m_initialized;
    /// <summary>
    /// Guards m_deferred_tasks and doubles as the deferral flag: while it is non-null, mutating
    /// calls queue a Task instead of running. Callers copy it into a local, lock the local, then
    /// re-read the field, because it may become null between the first read and the lock.
    /// </summary>
    private SafeMutex m_deferred_tasks_mutex;
    /// <summary>
    /// First-in first-out list of pending operations, so queued calls keep the order in which
    /// callers made them; it is touched only while m_deferred_tasks_mutex is held.
    /// </summary>
    private Queue<Task> m_deferred_tasks;
    /// <summary>
    /// Source of node handles for every Add method, which allocates before queuing; the same
    /// factory is passed to the interpreter's initialize routine at the end of init.
    /// </summary>
    private HandleFactory m_handle_factory;

    private LabeledDictionary m_default_region_value;
    /// <summary>
    /// Returned as is by GetValueAsync, GetValueAtAsync, GetValueAfterAsync and GetValueBeforeAsync
    /// while deferral is active, in place of a real value for the requested handle.
    /// </summary>
    private LabeledDictionary m_pending_region_value;
    private LabeledDictionary m_null_region_value;

    /// <summary>
    /// Upper bound on SymbolicValue.Size that FilterDict enforces; it acts as a limit only when
    /// above zero, because FilterDict tests max_size &gt; 0, and DoSetOption refuses to store zero.
    /// </summary>
    private int m_symbolic_result_maximum_size;

    /// <summary>
    /// Evaluates fname in the interpreter and keeps the result only if it is a Function; any other
    /// result becomes null through the as cast, which surfaces later as a NullReferenceException
    /// when the field is invoked.
    /// </summary>
    private static Function lispf(Interpreter i, String fname)
    {
      return i.eval(fname) as Function;
    }

    /// <summary>
    /// Prepares interpreter i for this engine in a fixed order: package and specials, the Scan
    /// object, the native helpers, the Function lookups, and last the initialize routine. m_depman,
    /// m_core, m_engine_id and m_handle_factory are all read here, so they must be set before this
    /// runs.
    /// </summary>
    private void init(Interpreter i, String appData)
    {
      // Switches the current package so the following evaluations and interned names resolve in
      // front12, then makes the dotnet package's symbols usable there.
      i.eval("(in-package \"front12\")");
      i.eval("(use-package \"dotnet\")");
      // Exposes the application data path and the depman instance to interpreter code as special
      // variables.
      i.set_special("*app-data*", appData);
      i.set_special("*depman*", m_depman);

      // Twelve symbols are interned and handed to Scan: eleven in the front12 package and the
      // keyword :comma.
      Scan s = new Scan(
        i.intern("front12.symbolic"),
        i.intern("front12.solveblock"),
        i.intern("front12.-PLACEHOLDER"),
        i.intern("front12.define-symeval"),
        i.intern("front12.define1-symbolic"),
        i.intern("front12.define-only-symbolic"),
        i.intern("front12.mc_solve"),
        i.intern("front12.unquote"),
        i.intern(":comma"),
        i.intern("front12.%bindings"),
        i.intern("front12.%bindings-range-looped"),
        i.intern("front12.%undefine-subscripts")
        );
      // Kept in a field and also published as front12.*scan*, so C# and interpreter code reach the
      // same instance.
      m_scan = s;
      i.set_special("front12.*scan*", s);

      // Each native helper is created once and registered under the front12 package with the given
      // name; only ReadWithRegionID receives the interpreter in its constructor.
      UpdateRuntimeOptionsUnitSystem update_runtime_options_unit_system =
        new UpdateRuntimeOptionsUnitSystem();
      i.add_function("front12",
                     "update-runtime-options-unit-system",
                     update_runtime_options_unit_system);
      GetRuntimeOptionsNumber get_runtime_options_number =
        new GetRuntimeOptionsNumber();
      i.add_function("front12",
                     "get-runtime-options-number",
                     get_runtime_options_number);
      ExpandTranslatorDefs expand_translator_defs =
        new ExpandTranslatorDefs();
      i.add_function("front12",
                     "expand-translator-defs",
                     expand_translator_defs);
      RekeyDict rekey_dict =
        new RekeyDict();
      i.add_function("front12",
                     "rekey-dict",
                     rekey_dict);
      _ErrorDictFromObject error_dict_from_object =
        new _ErrorDictFromObject();
      i.add_function("front12",
                     "error-dict-from-object",
                     error_dict_from_object);
      TreeFromTag tree_from_tag =
        new TreeFromTag();
      i.add_function("front12",
                     "tree-from-tag",
                     tree_from_tag);
      ReadWithRegionID read_with_region_id =
        new ReadWithRegionID(i);
      i.add_function("front12",
                     "read-with-region-id",
                     read_with_region_id);
      HasErrors has_errors =
        new HasErrors();
      i.add_function("front12",
                     "has-errors",
                     has_errors);
      MergeState merge_state =
        new MergeState();
      i.add_function("front12",
                     "merge-state",
                     merge_state);

      // Binds every engine operation to the interpreter Function of the matching name; these
      // fields are the only route the Do methods below use to reach the interpreter.
      m_addafter = lispf(i, "iengine/add-after");
      m_addafter_and_set = lispf(i, "iengine/add-after-and-set");
      m_addbefore = lispf(i, "iengine/add-before");
      m_addbefore_and_set = lispf(i, "iengine/add-before-and-set");
      m_moveafter = lispf(i, "iengine/move-after");
      m_movebefore = lispf(i, "iengine/move-before");
      m_remove = lispf(i, "iengine/remove");
      m_update = lispf(i, "iengine/update");
      m_set_priority = lispf(i, "iengine/set-priority");
      m_get_priority = lispf(i, "iengine/get-priority");
      m_set_auto_calc = lispf(i, "iengine/set-auto-calc");
      m_set_synchronous_callbacks = lispf(i, "iengine/set-synchronous-callbacks");
      m_get_synchronous_callbacks = lispf(i, "iengine/get-synchronous-callbacks");
      m_get_value_sync = lispf(i, "iengine/get-value-sync");
      m_get_value_async = lispf(i, "iengine/get-value-async");
      m_get_value_at = lispf(i, "iengine/get-value-at");
      m_get_value_at_async = lispf(i, "iengine/get-value-at-async");
      m_get_value_after = lispf(i, "iengine/get-value-after");
      m_get_value_after_async = lispf(i, "iengine/get-value-after-async");
      m_get_value_before = lispf(i, "iengine/get-value-before");
      m_get_value_before_async = lispf(i, "iengine/get-value-before-async");
      m_get_last_available = lispf(i, "iengine/get-last-available");
      m_get_last_available_async = lispf(i, "iengine/get-last-available-async");
      m_is_bound_at = lispf(i, "iengine/is-bound-at");
      m_set_value = lispf(i, "iengine/set-value");
      m_treat_as_ready = lispf(i, "iengine/treat-as-ready");
      m_protect_region_value = lispf(i, "iengine/protect-region-value");
      m_is_region_value_protected = lispf(i, "iengine/is-region-value-protected");
      m_add_region_after = lispf(i, "iengine/add-region-after");
      m_add_region_before = lispf(i, "iengine/add-region-before");
      m_add_child = lispf(i, "iengine/add-child");
      m_add_child_and_set = lispf(i, "iengine/add-child-and-set");
      m_adopt = lispf(i, "iengine/adopt");
      m_replace = lispf(i, "iengine/replace");
      m_add_aggregate_after = lispf(i, "iengine/add-aggregate-after");
      m_add_aggregate_after_and_set = lispf(i, "iengine/add-aggregate-after-and-set");
      m_add_aggregate_before = lispf(i, "iengine/add-aggregate-before");
      m_add_aggregate_before_and_set = lispf(i, "iengine/add-aggregate-before-and-set");
      m_children = lispf(i, "iengine/children");
      m_child_count = lispf(i, "iengine/child-count");
      m_child = lispf(i, "iengine/child");
      m_parent = lispf(i, "iengine/parent");
      m_get_top_nodes = lispf(i, "iengine/get-top-nodes");
      m_permit_event_callbacks = lispf(i, "iengine/permit-event-callbacks");
      m_event_callbacks_permitted = lispf(i, "iengine/event-callbacks-permitted");
      m_enable_threading = lispf(i, "iengine/enable-threading");
      m_start_workers = lispf(i, "iengine/start-workers");
      m_stop_workers = lispf(i, "iengine/stop-workers");
      m_set_num_threads = lispf(i, "iengine/set-num-threads");
      m_wait_up_to_date = lispf(i, "iengine/wait-up-to-date");
      m_unload = lispf(i, "iengine/unload");
      m_get_option = lispf(i, "iengine/get-option");
      m_set_option = lispf(i, "iengine/set-option");
      m_set_options = lispf(i, "iengine/set-options");
      m_request_echo = lispf(i, "iengine/request-echo");
      m_load_mpl_file_rec = lispf(i, "iengine/load-mpl-file-rec");
      m_get_mpl_module_name = lispf(i, "iengine/get-mpl-module-name");
      m_get_defined = lispf(i, "iengine/get-defined");
      m_get_definition = lispf(i, "iengine/get-definition");
      m_get_dependencies = lispf(i, "iengine/get-dependencies");
      m_get_dependents = lispf(i, "iengine/get-dependents");
      m_peek_value = lispf(i, "iengine/peek-value");

      // The same lookup binds the engine lifecycle calls, the builtin-variable accessors under the
      // ibuiltin prefix and get-node-type under iengine-unstable.
      m_initialize = lispf(i, "iengine/initialize");
      m_recalculate_all = lispf(i, "iengine/recalculate-all");
      m_calculate_now = lispf(i, "iengine/calculate-now");
      m_get_variable = lispf(i, "ibuiltin/get-variable");
      m_set_variable = lispf(i, "ibuiltin/set-variable");
      m_unset_variable = lispf(i, "ibuiltin/unset-variable");
      m_get_builtins = lispf(i, "ibuiltin/get-builtins");

      m_get_node_type = lispf(i, "iengine-unstable/get-node-type");

      // Runs the interpreter's initialize routine with the core, engine id and handle factory; it
      // comes last so every special and registered function above already exists when it starts.
      m_initialize.Invoke3(m_core, m_engine_id, m_handle_factory);

      // Keeps this object reachable until the interpreter work above has returned; nearly every
      // method below ends with the same call for the same reason.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Returns null for null input. Otherwise it builds a new Hashtable sized d.Count + 1, leaving
    /// room for the added %errors-new entry, and leaves d itself unmodified.
    /// </summary>
    private IDictionary FilterDict(IDictionary d)
    /*
      Postcondition:
        - only keys starting with "%" are kept; a null value is replaced by the
          MathML null sentinel
        - an "%errors" entry gets a matching "%errors-new" entry with the filtered errors
        - symbolic results of size > symbolic_result_maximum_size will be replaced by
          error
    */
    {
      if (d == null)
        return null;
      else
      {
        String s;
        Hashtable f = new Hashtable(d.Count + 1);
        object val;
        try
        {
          // The size check runs before any copying. An oversized symbolic %result yields a
          // dictionary with only %errors and %errors-new. Example: limit 1000 and Size 1500 gives
          // a single AppException; a limit of 0 or below, or a %result that is not a
          // SymbolicValue, passes.
          if (d.Contains("%result"))
          {
            Mathcad.Automation.SymbolicValue sv = d["%result"] as Mathcad.Automation.SymbolicValue;
            int size;
            if (sv != null)
              size = sv.Size;
            else
              size = 0;
            int max_size = m_symbolic_result_maximum_size;
            if ((max_size > 0) && (sv != null) && (size > max_size))
            {
              ArrayList errors = new ArrayList(1);
              errors.Add(new AppException("symbolic result too large"));
              f["%errors"] = errors;
              f["%errors-new"] = FilterErrors(errors);
              GC.KeepAlive(this);
              return f;
            }
          }
        }
        catch (s_Exception x)
        {
          // If the size check throws, d is replaced by the dictionary Module1.jt builds from the
          // exception, and the copy below runs over that dictionary instead.
          d = Module1.jt(x) as IDictionary;
        }
        // Each key is normalized: when SplitLabels finds no labels the key is reduced with
        // SplitName, and the value is then read under the reduced name, not the original key.
        foreach (String k in d.Keys)
        {
          s = k;
          if (LabelUtils.SplitLabels(s).Empty())
            s = LabelUtils.SplitName(s);
          val = d[s];
          // An %errors entry is copied and also gets %errors-new holding each exception passed
          // through FilterErrors; a null error list gives %errors-new the marker string instead.
          if (s.Equals("%errors"))
          {
            object e_new;
            if (val != null)
              e_new = FilterErrors(val);
            else
              e_new = "<null/>";
            f["%errors-new"] = e_new;
            f[s] = val;
          }
          // This branch also runs for %errors, so a null %errors is overwritten with the marker
          // string. Keys without a leading percent sign are never copied.
          if (s.StartsWith("%"))
          {
            object val_new;
            if (val != null)
              val_new = val;
            else
              val_new = "<null/>";
            f[s] = val_new;
          }
        }
        GC.KeepAlive(this);
        return f;
      }
    }

    /// <summary>
    /// Maps each element of a collection through FilterException into a new ArrayList of the same
    /// length. Elements must be exceptions, since the typed foreach casts each one and throws
    /// InvalidCastException otherwise. Values that are not an ICollection come back unchanged.
    /// </summary>
    private object FilterErrors(object v)
    {
      ICollection c = v as ICollection;
      if (c != null)
      {
        ArrayList ret = new ArrayList(c.Count);
        foreach (s_Exception e in c)
          ret.Add(FilterException(e));
        GC.KeepAlive(this);
        return ret;
      }
      else
        return v;
    }

    /// <summary>
    /// Searches the InnerException chain of e, starting with e itself, for the first AppException.
    /// It rebuilds that AppException with a processed message and a recursively filtered inner
    /// exception; any wrappers above it are not part of the result. With no AppException in the
    /// chain, or a null e, e is returned unchanged.
    /// </summary>
    private s_Exception FilterException(s_Exception e)
    {
      String s;
      AppException a = null;
      s_Exception ie = e;
      int found;
      while (ie != null)
      {
        a = ie as AppException;
        if (a != null)
          break;
        ie = ie.InnerException;
      }
      if (a != null)
      {
        // Recursion ends because the inner chain is finite and a null inner exception comes
        // straight back.
        s_Exception p = FilterException(a.InnerException);
        s = a.Message;
        // Only the text before the first tab goes through MangleForXAML; the tab and everything
        // after it are appended unchanged. Example: for "a<b", a tab, then "x<y", only "a<b" is
        // mangled and the tab plus "x<y" follow verbatim.
        found = s.IndexOf('\t');
        if (found == -1)
          s = StringUtils.MangleForXAML(s);
        else
        {
          String suffix = s.Substring(found);
          s = StringUtils.MangleForXAML(s.Substring(0, found)) + suffix;
        }
        // Argument and Handle are carried over from the AppException that was found.
        AppException ret = new AppException(s, p, a.Argument, a.Handle);
        GC.KeepAlive(this);
        return ret;
      }
      else
      {
        GC.KeepAlive(this);
        return e;
      }
    }

    /// <summary>
    /// Returns true only when no file directly inside dir was written after file. UTC write times
    /// are compared so local clock changes do not affect the result. An empty dir gives true, and
    /// subdirectories are not visited because GetFiles lists only the top level.
    /// </summary>
    private bool CheckTimestamps(String file, String dir)
    {
      FileInfo fi = new FileInfo(file);
      DirectoryInfo di = new DirectoryInfo(dir);
      DateTime source_time, check_time;

      source_time = fi.LastWriteTimeUtc;
      FileInfo[] files = di.GetFiles();
      for (int ii = 0; ii < files.Length; ii++)
      {
        check_time = files[ii].LastWriteTimeUtc;
        // Only a strictly later file fails the check; equal times count as current.
        if (DateTime.Compare(source_time, check_time) < 0)
        {
          GC.KeepAlive(this);
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Stores s for fnode and reports whether it differs from the previously stored status. A
    /// missing entry counts as 0, so a first status whose numeric value is 0 reports no change.
    /// </summary>
    private static bool NewStatus(int fnode, NodeStatus s, Hashtable status_map)
    {
      int old_status = 0;

      if (status_map.ContainsKey(fnode))
        old_status = (int)((NodeStatus)status_map[fnode]);
      status_map[fnode] = s;
      return old_status != (int)s;
    }

    /// <summary>
    /// Adds incr to the counter for fnode, starting from 0 when absent, then stores and returns the
    /// new count. Example: two calls with 1 give 1 then 2, and a later call with -1 gives 1.
    /// </summary>
    private static int IncrementComputeCount(int fnode, int incr, Hashtable status_map)
    {
      int old_count = 0;

      if (status_map.ContainsKey(fnode))
        old_count = (int)status_map[fnode];
      int count = old_count + incr;
      status_map[fnode] = count;
      return count;
    }

    /// <summary>
    /// Returning null gives this remoted object an unlimited lease, so its proxy is not
    /// disconnected by lease expiry while clients still hold it.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }

    /// <summary>
    /// Returns at once: DoInitialize runs on a new thread with appData, so callers depend on
    /// m_initialized and the deferred queue rather than on initialization having finished. As a
    /// background thread it does not keep the process alive.
    /// </summary>
    public virtual
    void Initialize(String appData)
    {
      Thread ii = new Thread(new ParameterizedThreadStart(DoInitialize));
      ii.Name = "EngineInitializerThread";
      ii.IsBackground = true;
      ii.Start(appData);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Allocates the new handle before deciding whether to queue, so the caller gets a usable
    /// handle even while the insert is deferred. The last parameter is ignored.
    /// </summary>
    public virtual
    Int32 AddAfter(Int32 h, String expr, Int32 priority, Int32 __unnamed003)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      // Deferral pattern shared by the mutating methods below: copy the mutex, lock it, re-check
      // the field, and enqueue while still holding the lock so queue order matches call order. If
      // the field became null meanwhile, the call runs directly.
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task4<int, string, int, int>(DoAddAfter, h, expr, priority, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          // The lock is released before the direct call so the interpreter work does not run while
          // holding the queue mutex.
          jj.ReleaseMutex();
          DoAddAfter(h, expr, priority, ii);
        }
      }
      else
        DoAddAfter(h, expr, priority, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Performs the insert with the handle AddAfter already chose. Being public, it can also be
    /// called directly, which skips the deferral check.
    /// </summary>
    public void DoAddAfter(Int32 h, String expr, Int32 priority, Int32 hnew)
    {
      m_addafter.Invoke4(h, expr, priority, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Same flow as AddAfter with valuespec added; the Task5 stores valuespec before the new handle
    /// to match DoAddAfterAndSet's parameter order.
    /// </summary>
    public virtual
    Int32 AddAfterAndSet(Int32 h, String expr, Int32 priority, Int32 __unnamed003, String valuespec)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task5<int, string, int, string, int>(DoAddAfterAndSet, h, expr, priority, valuespec, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddAfterAndSet(h, expr, priority, valuespec, ii);
        }
      }
      else
        DoAddAfterAndSet(h, expr, priority, valuespec, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Hands the interpreter the new handle last, after valuespec.
    /// </summary>
    public void DoAddAfterAndSet(Int32 h, String expr, Int32 priority, String valuespec, Int32 hnew)
    {
      m_addafter_and_set.Invoke5(h, expr, priority, valuespec, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Mirror of AddAfter for inserting before h: the handle is allocated first and the last
    /// parameter is ignored.
    /// </summary>
    public virtual
    Int32 AddBefore(Int32 h, String expr, Int32 priority, Int32 __unnamed003)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task4<int, string, int, int>(DoAddBefore, h, expr, priority, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddBefore(h, expr, priority, ii);
        }
      }
      else
        DoAddBefore(h, expr, priority, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Performs the insert with the handle AddBefore already returned to its caller.
    /// </summary>
    public void DoAddBefore(Int32 h, String expr, Int32 priority, Int32 hnew)
    {
      m_addbefore.Invoke4(h, expr, priority, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Mirror of AddAfterAndSet for inserting before h, with valuespec queued ahead of the new
    /// handle.
    /// </summary>
    public virtual
    Int32 AddBeforeAndSet(Int32 h, String expr, Int32 priority, Int32 __unnamed003, String valuespec)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task5<int, string, int, string, int>(DoAddBeforeAndSet, h, expr, priority, valuespec, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddBeforeAndSet(h, expr, priority, valuespec, ii);
        }
      }
      else
        DoAddBeforeAndSet(h, expr, priority, valuespec, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Passes valuespec before the new handle, in the order the queued Task5 recorded them.
    /// </summary>
    public void DoAddBeforeAndSet(Int32 h, String expr, Int32 priority, String valuespec, Int32 hnew)
    {
      m_addbefore_and_set.Invoke5(h, expr, priority, valuespec, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Creates no handle; only the two existing handles are queued or passed on, and the third
    /// parameter is ignored.
    /// </summary>
    public virtual
    void MoveAfter(Int32 h1, Int32 h2, Int32 __unnamed002)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<int, int>(DoMoveAfter, h1, h2);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoMoveAfter(h1, h2);
        }
      }
      else
        DoMoveAfter(h1, h2);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Performs the move with both handles, whether called directly or replayed from the queue.
    /// </summary>
    public void DoMoveAfter(Int32 h1, Int32 h2)
    {
      m_moveafter.Invoke2(h1, h2);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Same flow as MoveAfter for placing h1 before h2; the third parameter is ignored.
    /// </summary>
    public virtual
    void MoveBefore(Int32 h1, Int32 h2, Int32 __unnamed002)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<int, int>(DoMoveBefore, h1, h2);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoMoveBefore(h1, h2);
        }
      }
      else
        DoMoveBefore(h1, h2);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Performs the move with both handles.
    /// </summary>
    public void DoMoveBefore(Int32 h1, Int32 h2)
    {
      m_movebefore.Invoke2(h1, h2);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queues or runs the removal of h; the second parameter is ignored.
    /// </summary>
    public virtual
    void Remove(Int32 h, Int32 __unnamed001)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<int>(DoRemove, h);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoRemove(h);
        }
      }
      else
        DoRemove(h);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Removes h through the interpreter.
    /// </summary>
    public void DoRemove(Int32 h)
    {
      m_remove.Invoke1(h);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Keeps h as it is; the queued Task3 carries the new expr and priority, and the fourth
    /// parameter is ignored.
    /// </summary>
    public virtual
    void Update(Int32 h, String expr, Int32 priority, Int32 __unnamed003)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task3<int, string, int>(DoUpdate, h, expr, priority);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoUpdate(h, expr, priority);
        }
      }
      else
        DoUpdate(h, expr, priority);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Applies the new expression and priority to h.
    /// </summary>
    public void DoUpdate(Int32 h, String expr, Int32 priority)
    {
      m_update.Invoke3(h, expr, priority);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued like the structural edits, so the priority change lands in call order relative to
    /// them.
    /// </summary>
    public virtual
    void SetPriority(Int32 h, Int32 priority)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<int, int>(DoSetPriority, h, priority);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoSetPriority(h, priority);
        }
      }
      else
        DoSetPriority(h, priority);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Applies the priority through the interpreter.
    /// </summary>
    public void DoSetPriority(Int32 h, Int32 priority)
    {
      m_set_priority.Invoke2(h, priority);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued while deferral is active, so the auto-calc switch takes effect in call order relative
    /// to queued edits.
    /// </summary>
    public virtual
    void SetAutoCalc(Boolean b)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<bool>(DoSetAutoCalc, b);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoSetAutoCalc(b);
        }
      }
      else
        DoSetAutoCalc(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Sets auto-calc through the interpreter, not through depman.
    /// </summary>
    public void DoSetAutoCalc(Boolean b)
    {
      m_set_auto_calc.Invoke1(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Reads auto-calc straight from depman rather than through the interpreter, after waiting on
    /// m_initialized when that field is non-null.
    /// </summary>
    public virtual
    Boolean GetAutoCalc()
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Boolean ret = m_depman.GetAutoCalc();
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Queued or run like the other setters.
    /// </summary>
    public virtual
    void SetSynchronousCallbacks(Boolean b)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<bool>(DoSetSynchronousCallbacks, b);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoSetSynchronousCallbacks(b);
        }
      }
      else
        DoSetSynchronousCallbacks(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Applies the synchronous-callback setting through the interpreter.
    /// </summary>
    public void DoSetSynchronousCallbacks(Boolean b)
    {
      m_set_synchronous_callbacks.Invoke1(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Reports depman's message queue size; m_deferred_tasks is not counted.
    /// </summary>
    public virtual Int32 GetMessageQueueSize()
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = m_depman.GetMessageQueueSize();
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Blocks for initialization, then fetches and filters the value; the second parameter is
    /// ignored.
    /// </summary>
    public virtual
    IDictionary GetValueSync(Int32 h, Int32 __unnamed001)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IDictionary ret = m_get_value_sync.Invoke1(h) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Never blocks: while deferral is active it returns the m_pending_region_value field itself,
    /// unfiltered and the same reference for every handle. Otherwise the value is fetched and
    /// filtered at once. The second parameter is ignored.
    /// </summary>
    public virtual
    IDictionary GetValueAsync(Int32 h, Int32 __unnamed001)
    {
      if (this.m_deferred_tasks_mutex != null)
        return m_pending_region_value;
      else
        return DoGetValueAsync(h);
    }

    /// <summary>
    /// Fetches and filters without waiting on m_initialized.
    /// </summary>
    public IDictionary DoGetValueAsync(Int32 h)
    {
      IDictionary ret = m_get_value_async.Invoke1(h) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Synchronous read taking a name: waits for initialization, calls the interpreter with h and
    /// name, and filters the result.
    /// </summary>
    public virtual
    IDictionary GetValueAt(Int32 h, String name)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IDictionary ret = m_get_value_at.Invoke2(h, name) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Non-blocking counterpart of GetValueAt, returning m_pending_region_value while deferral is
    /// active.
    /// </summary>
    public virtual
    IDictionary GetValueAtAsync(Int32 h, String name)
    {
      if (this.m_deferred_tasks_mutex != null)
        return m_pending_region_value;
      else
        return DoGetValueAtAsync(h, name);
    }

    /// <summary>
    /// Fetches and filters without waiting.
    /// </summary>
    public IDictionary DoGetValueAtAsync(Int32 h, String name)
    {
      IDictionary ret = m_get_value_at_async.Invoke2(h, name) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Waits for initialization, then fetches with h and name and filters.
    /// </summary>
    public virtual
    IDictionary GetValueAfter(Int32 h, String name)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IDictionary ret =m_get_value_after.Invoke2(h, name) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Returns m_pending_region_value while deferral is active, otherwise fetches at once.
    /// </summary>
    public virtual
    IDictionary GetValueAfterAsync(Int32 h, String name)
    {
      if (this.m_deferred_tasks_mutex != null)
        return m_pending_region_value;
      else
        return DoGetValueAfterAsync(h, name);
    }

    /// <summary>
    /// Fetches and filters without waiting.
    /// </summary>
    public IDictionary DoGetValueAfterAsync(Int32 h, String name)
    {
      IDictionary ret =m_get_value_after_async.Invoke2(h, name) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Waits for initialization, then fetches with h and name and filters.
    /// </summary>
    public virtual
    IDictionary GetValueBefore(Int32 h, String name)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IDictionary ret = m_get_value_before.Invoke2(h, name) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Returns m_pending_region_value while deferral is active, otherwise fetches at once.
    /// </summary>
    public virtual
    IDictionary GetValueBeforeAsync(Int32 h, String name)
    {
      if (this.m_deferred_tasks_mutex != null)
        return m_pending_region_value;
      else
        return DoGetValueBeforeAsync(h, name);
    }

    /// <summary>
    /// Fetches and filters without waiting.
    /// </summary>
    public IDictionary DoGetValueBeforeAsync(Int32 h, String name)
    {
      IDictionary ret =m_get_value_before_async.Invoke2(h, name) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Looks up by name alone, with no handle; waits for initialization and filters.
    /// </summary>
    public virtual
    IDictionary GetLastAvailable(String name)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IDictionary ret = m_get_last_available.Invoke1(name) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Unlike the other Async getters it never returns m_pending_region_value; it waits on
    /// m_initialized just as the synchronous read does.
    /// </summary>
    public virtual
    IDictionary GetLastAvailableAsync(String name)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IDictionary ret = m_get_last_available_async.Invoke1(name) as IDictionary;
      GC.KeepAlive(this);
      return FilterDict(ret);
    }

    /// <summary>
    /// Queued or run like the other setters; valuespec travels unchanged.
    /// </summary>
    public virtual
    void SetValue(Int32 h, String valuespec)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<int, string>(DoSetValue, h, valuespec);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoSetValue(h, valuespec);
        }
      }
      else
        DoSetValue(h, valuespec);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Passes h and valuespec to the interpreter.
    /// </summary>
    public void DoSetValue(Int32 h, String valuespec)
    {
      m_set_value.Invoke2(h, valuespec);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued or run like the other single-handle calls.
    /// </summary>
    public virtual
    void TreatAsReady(Int32 h)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<int>(DoTreatAsReady, h);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoTreatAsReady(h);
        }
      }
      else
        DoTreatAsReady(h);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Passes h to the interpreter.
    /// </summary>
    public void DoTreatAsReady(Int32 h)
    {
      m_treat_as_ready.Invoke1(h);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued or run like the other single-handle calls.
    /// </summary>
    public virtual
    void ProtectRegionValue(Int32 h)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<int>(DoProtectRegionValue, h);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoProtectRegionValue(h);
        }
      }
      else
        DoProtectRegionValue(h);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Passes h to the interpreter.
    /// </summary>
    public void DoProtectRegionValue(Int32 h)
    {
      m_protect_region_value.Invoke1(h);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Allocates the new region's handle up front like AddAfter; the second parameter is ignored.
    /// </summary>
    public virtual
    Int32 AddRegionAfter(Int32 h, Int32 __unnamed001)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task2<int, int>(DoAddRegionAfter, h, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddRegionAfter(h, ii);
        }
      }
      else
        DoAddRegionAfter(h, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Uses the handle chosen by AddRegionAfter.
    /// </summary>
    public void DoAddRegionAfter(Int32 h, Int32 hnew)
    {
      m_add_region_after.Invoke2(h, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Mirror of AddRegionAfter; the handle is returned even if the insert is still queued.
    /// </summary>
    public virtual
    Int32 AddRegionBefore(Int32 h, Int32 __unnamed001)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task2<int, int>(DoAddRegionBefore, h, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddRegionBefore(h, ii);
        }
      }
      else
        DoAddRegionBefore(h, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Uses the handle chosen by AddRegionBefore.
    /// </summary>
    public void DoAddRegionBefore(Int32 h, Int32 hnew)
    {
      m_add_region_before.Invoke2(h, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Allocates the handle first like AddAfter; the Task4 arguments are stored in DoAddChild's
    /// parameter order and the last parameter is ignored.
    /// </summary>
    public virtual
    Int32 AddChild(Int32 h, String expr, Int32 priority, Int32 __unnamed003)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task4<int, string, int, int>(DoAddChild, h, expr, priority, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddChild(h, expr, priority, ii);
        }
      }
      else
        DoAddChild(h, expr, priority, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Uses the handle chosen by AddChild.
    /// </summary>
    public void DoAddChild(Int32 h, String expr, Int32 priority, Int32 hnew)
    {
      m_add_child.Invoke4(h, expr, priority, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Like AddChild plus valuespec, which is queued ahead of the new handle.
    /// </summary>
    public virtual
    Int32 AddChildAndSet(Int32 h, String expr, Int32 priority, Int32 __unnamed003, String valuespec)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task5<int, string, int, string, int>(DoAddChildAndSet, h, expr, priority, valuespec, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddChildAndSet(h, expr, priority, valuespec, ii);
        }
      }
      else
        DoAddChildAndSet(h, expr, priority, valuespec, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Passes valuespec before the new handle.
    /// </summary>
    public void DoAddChildAndSet(Int32 h, String expr, Int32 priority, String valuespec, Int32 hnew)
    {
      m_add_child_and_set.Invoke5(h, expr, priority, valuespec, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Creates no handle; parent and child are queued or passed on as given, and the third
    /// parameter is ignored.
    /// </summary>
    public virtual
    void Adopt(Int32 parent, Int32 child, Int32 __unnamed002)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<int, int>(DoAdopt, parent, child);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoAdopt(parent, child);
        }
      }
      else
        DoAdopt(parent, child);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Passes parent then child to the interpreter.
    /// </summary>
    public void DoAdopt(Int32 parent, Int32 child)
    {
      m_adopt.Invoke2(parent, child);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Same shape as Update: h is kept and the fourth parameter is ignored.
    /// </summary>
    public virtual
    void Replace(Int32 h, String expr, Int32 priority, Int32 __unnamed003)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task3<int, string, int>(DoReplace, h, expr, priority);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoReplace(h, expr, priority);
        }
      }
      else
        DoReplace(h, expr, priority);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Applies the replacement through the interpreter.
    /// </summary>
    public void DoReplace(Int32 h, String expr, Int32 priority)
    {
      m_replace.Invoke3(h, expr, priority);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Allocates the handle first; parent and children are passed along unchanged with the new
    /// handle last, and the last parameter is ignored.
    /// </summary>
    public virtual
    Int32 AddAggregateAfter(Int32 h, String parent, ICollection children, Int32 priority, Int32 __unnamed004)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task5<int, string, ICollection, int, int>(DoAddAggregateAfter, h, parent, children, priority, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddAggregateAfter(h, parent, children, priority, ii);
        }
      }
      else
        DoAddAggregateAfter(h, parent, children, priority, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Hands the interpreter five arguments with the pre-allocated handle last.
    /// </summary>
    public void DoAddAggregateAfter(Int32 h, String parent, ICollection children, Int32 priority, Int32 hnew)
    {
      m_add_aggregate_after.Invoke5(h, parent, children, priority, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Like AddAggregateAfter plus valuespec; Task6 stores the arguments in
    /// DoAddAggregateAfterAndSet order.
    /// </summary>
    public virtual
    Int32 AddAggregateAfterAndSet(Int32 h, String parent, ICollection children, Int32 priority, Int32 __unnamed004, String valuespec)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task6<int, string, ICollection, int, string, int>(DoAddAggregateAfterAndSet, h, parent, children, priority, valuespec, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddAggregateAfterAndSet(h, parent, children, priority, valuespec, ii);
        }
      }
      else
        DoAddAggregateAfterAndSet(h, parent, children, priority, valuespec, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Passes valuespec before the new handle.
    /// </summary>
    public void DoAddAggregateAfterAndSet(Int32 h, String parent, ICollection children, Int32 priority, String valuespec, Int32 hnew)
    {
      m_add_aggregate_after_and_set.Invoke6(h, parent, children, priority, valuespec, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Mirror of AddAggregateAfter for inserting before h.
    /// </summary>
    public virtual
    Int32 AddAggregateBefore(Int32 h, String parent, ICollection children, Int32 priority, Int32 __unnamed004)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task5<int, string, ICollection, int, int>(DoAddAggregateBefore, h, parent, children, priority, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddAggregateBefore(h, parent, children, priority, ii);
        }
      }
      else
        DoAddAggregateBefore(h, parent, children, priority, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Uses the handle chosen by AddAggregateBefore.
    /// </summary>
    public void DoAddAggregateBefore(Int32 h, String parent, ICollection children, Int32 priority, Int32 hnew)
    {
      m_add_aggregate_before.Invoke5(h, parent, children, priority, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Mirror of AddAggregateAfterAndSet for inserting before h.
    /// </summary>
    public virtual
    Int32 AddAggregateBeforeAndSet(Int32 h, String parent, ICollection children, Int32 priority, Int32 __unnamed004, String valuespec)
    {
      int ii;
      SafeMutex jj;
      ii = m_handle_factory.NewHandle();
      jj = m_deferred_tasks_mutex;
      if (jj != null)
      {
        jj.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task kk = new Task6<int, string, ICollection, int, string, int>(DoAddAggregateBeforeAndSet, h, parent, children, priority, valuespec, ii);
          m_deferred_tasks.Enqueue(kk);
          jj.ReleaseMutex();
        }
        else
        {
          jj.ReleaseMutex();
          DoAddAggregateBeforeAndSet(h, parent, children, priority, valuespec, ii);
        }
      }
      else
        DoAddAggregateBeforeAndSet(h, parent, children, priority, valuespec, ii);
      GC.KeepAlive(this);
      return ii;
    }

    /// <summary>
    /// Passes valuespec before the new handle.
    /// </summary>
    public void DoAddAggregateBeforeAndSet(Int32 h, String parent, ICollection children, Int32 priority, String valuespec, Int32 hnew)
    {
      m_add_aggregate_before_and_set.Invoke6(h, parent, children, priority, valuespec, hnew);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Waits for initialization; a result that is not an IList comes back as null.
    /// </summary>
    public virtual
    IList Children(Int32 h)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IList ret = m_children.Invoke1(h) as IList;
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Waits for initialization; a result that is not an IList comes back as null.
    /// </summary>
    public virtual
    IList GetTopNodes()
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IList ret = m_get_top_nodes.Invoke0() as IList;
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Queued or run like the other setters.
    /// </summary>
    public virtual
    void PermitEventCallbacks(Int32 h, Boolean bPermitted)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<int, bool>(DoPermitEventCallbacks, h, bPermitted);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoPermitEventCallbacks(h, bPermitted);
        }
      }
      else
        DoPermitEventCallbacks(h, bPermitted);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Passes the handle and flag to the interpreter.
    /// </summary>
    public void DoPermitEventCallbacks(Int32 h, Boolean bPermitted)
    {
      m_permit_event_callbacks.Invoke2(h, bPermitted);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued while deferral is active, so workers start only in call order relative to queued
    /// edits.
    /// </summary>
    public virtual void StartWorkers()
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task0(DoStartWorkers);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoStartWorkers();
        }
      }
      else
        DoStartWorkers();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Starts workers through the interpreter.
    /// </summary>
    public void DoStartWorkers()
    {
      m_start_workers.Invoke0();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued or run in call order like StartWorkers.
    /// </summary>
    public virtual void StopWorkers()
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task0(DoStopWorkers);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoStopWorkers();
        }
      }
      else
        DoStopWorkers();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Stops workers through the interpreter.
    /// </summary>
    public void DoStopWorkers()
    {
      m_stop_workers.Invoke0();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued or run like the other setters.
    /// </summary>
    public virtual
    void SetNumThreads(Int32 n)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<int>(DoSetNumThreads, n);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoSetNumThreads(n);
        }
      }
      else
        DoSetNumThreads(n);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Sets the thread count through the interpreter.
    /// </summary>
    public void DoSetNumThreads(Int32 n)
    {
      m_set_num_threads.Invoke1(n);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Reads the thread count from depman after waiting for initialization.
    /// </summary>
    public virtual Int32 GetNumThreads()
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = m_depman.GetNumThreads();
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Waits for initialization although the returned string is constant, so callers receive it
    /// only after the engine is ready.
    /// </summary>
    public virtual String GetVersion()
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      GC.KeepAlive(this);
      return "12.0.0.19";
    }

    /// <summary>
    /// Passes -1 to the same interpreter call that WaitUpToDateWithTimeout passes its caller's
    /// value to.
    /// </summary>
    public virtual void WaitUpToDate()
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      m_wait_up_to_date.Invoke1(-1);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Waits for initialization first, so the timeout covers only the wait inside the interpreter.
    /// </summary>
    public virtual
    void WaitUpToDateWithTimeout(Int32 timeout)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      m_wait_up_to_date.Invoke1(timeout);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued or run like the other setters; the callback is added only when DoAddNodeCallback
    /// runs.
    /// </summary>
    public virtual
    void AddNodeCallback(NodeCallback c)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<NodeCallback>(DoAddNodeCallback, c);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoAddNodeCallback(c);
        }
      }
      else
        DoAddNodeCallback(c);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Accumulates callbacks into one multicast delegate; the first one is stored as is.
    /// </summary>
    public void DoAddNodeCallback(NodeCallback c)
    {
      NodeCallback ii = m_node_callback;
      if (ii != null)
        m_node_callback = (NodeCallback)Delegate.Combine(ii, c);
      else
        m_node_callback = c;
      // Republishes the combined delegate as front12.*notify*, so interpreter code always sees the
      // current set.
      m_interpreter.set_special("front12.*notify*", m_node_callback);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Subscribing and unsubscribing go through AddBusyCallback and RemoveBusyCallback, so they are
    /// deferred like other mutations.
    /// </summary>
    public virtual
    event BooleanCallback OnBusy
    {
      add
      {
        AddBusyCallback(value);
      }
      remove
      {
        RemoveBusyCallback(value);
      }
    }

    public virtual
    void raise_OnBusy(Boolean __unnamed00)
    {
    }

    /// <summary>
    /// Reports false while deferral is active without consulting depman; the finally block releases
    /// the mutex on both the early return and the fall-through.
    /// </summary>
    public virtual
    Boolean IsBusy
    {
      get
      {
        SafeMutex ii;
        ii = m_deferred_tasks_mutex;
        if (ii != null)
        {
          ii.WaitOne();
          try
          {
            if (m_deferred_tasks_mutex != null)
            {
              GC.KeepAlive(this);
              return false;
            }
          }
          finally
          {
            ii.ReleaseMutex();
          }
        }
        bool ret = m_depman.IsBusy;
        GC.KeepAlive(this);
        return ret;
      }
    }

    /// <summary>
    /// Routed through AddUpToDateCallback and RemoveUpToDateCallback, so it is deferred like
    /// OnBusy.
    /// </summary>
    public virtual
    event BooleanCallback OnUpToDate
    {
      add
      {
        AddUpToDateCallback(value);
      }
      remove
      {
        RemoveUpToDateCallback(value);
      }
    }

    public virtual
    void raise_OnUpToDate(Boolean __unnamed00)
    {
    }

    /// <summary>
    /// Also reports false while deferral is active, so during that phase both IsBusy and IsUpToDate
    /// are false.
    /// </summary>
    public virtual
    Boolean IsUpToDate
    {
      get
      {
        SafeMutex ii;
        ii = m_deferred_tasks_mutex;
        if (ii != null)
        {
          ii.WaitOne();
          try
          {
            if (m_deferred_tasks_mutex != null)
            {
              GC.KeepAlive(this);
              return false;
            }
          }
          finally
          {
            ii.ReleaseMutex();
          }
        }
        bool ret = m_depman.IsUpToDate;
        GC.KeepAlive(this);
        return ret;
      }
    }

    /// <summary>
    /// Queued or run like the other setters.
    /// </summary>
    public virtual
    void AddBusyCallback(BooleanCallback b)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<BooleanCallback>(DoAddBusyCallback, b);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoAddBusyCallback(b);
        }
      }
      else
        DoAddBusyCallback(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Registers on depman directly, not through the interpreter.
    /// </summary>
    public void DoAddBusyCallback(BooleanCallback b)
    {
      m_depman.AddBusyCallback(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued in call order, so a removal after a queued add is replayed after it.
    /// </summary>
    public virtual
    void RemoveBusyCallback(BooleanCallback b)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<BooleanCallback>(DoRemoveBusyCallback, b);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoRemoveBusyCallback(b);
        }
      }
      else
        DoRemoveBusyCallback(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Removes from depman directly.
    /// </summary>
    public void DoRemoveBusyCallback(BooleanCallback b)
    {
      m_depman.RemoveBusyCallback(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued or run like AddBusyCallback.
    /// </summary>
    public virtual
    void AddUpToDateCallback(BooleanCallback b)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<BooleanCallback>(DoAddUpToDateCallback, b);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoAddUpToDateCallback(b);
        }
      }
      else
        DoAddUpToDateCallback(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Registers on depman directly.
    /// </summary>
    public void DoAddUpToDateCallback(BooleanCallback b)
    {
      m_depman.AddUpToDateCallback(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued in call order after any queued add.
    /// </summary>
    public virtual
    void RemoveUpToDateCallback(BooleanCallback b)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<BooleanCallback>(DoRemoveUpToDateCallback, b);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoRemoveUpToDateCallback(b);
        }
      }
      else
        DoRemoveUpToDateCallback(b);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Removes from depman directly.
    /// </summary>
    public void DoRemoveUpToDateCallback(BooleanCallback b)
    {
      m_depman.RemoveUpToDateCallback(b);
      GC.KeepAlive(this);
    }


    /// <summary>
    /// Queues every option, including symbolic_result_maximum_size, so when deferred the zero check
    /// in DoSetOption runs only when the task is replayed, not inside this call.
    /// </summary>
    public virtual
    void SetOption(String option, object v)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<string, object>(DoSetOption, option, v);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoSetOption(option, v);
        }
      }
      else
        DoSetOption(option, v);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// symbolic_result_maximum_size is kept on this object and never reaches the interpreter.
    /// Convert.ToInt32 accepts any convertible value, e.g. the string "500" or the double 500.4,
    /// which becomes 500. Zero throws ArgumentException; a negative value is stored and turns the
    /// limit off in FilterDict.
    /// </summary>
    public void DoSetOption(String option, object v)
    {
      if (option.Equals("symbolic_result_maximum_size"))
      {
        System.Int32 value = Convert.ToInt32(v);
        if (value == 0)
          throw new ArgumentException();
        else
          m_symbolic_result_maximum_size = value;
      }
      else
        m_set_option.Invoke2(option, v);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued or run like SetOption.
    /// </summary>
    public virtual
    void SetOptions(object[] o)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<object[]>(DoSetOptions, o);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoSetOptions(o);
        }
      }
      else
        DoSetOptions(o);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// The array goes to the interpreter unchanged; it is not scanned for
    /// symbolic_result_maximum_size the way DoSetOption checks the name.
    /// </summary>
    public void DoSetOptions(object[] o)
    {
      m_set_options.Invoke1(o);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// symbolic_result_maximum_size is answered from the field as a boxed int; every other option
    /// comes from the interpreter.
    /// </summary>
    public virtual
    object GetOption(String option)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      if (option.Equals("symbolic_result_maximum_size"))
      {
        object ret = m_symbolic_result_maximum_size;
        GC.KeepAlive(this);
        return ret;
      }
      else
      {
        object ret = m_get_option.Invoke1(option);
        GC.KeepAlive(this);
        return ret;
      }
    }

    /// <summary>
    /// Queued or run like the other setters.
    /// </summary>
    public virtual
    void RequestEcho(Int32 h, Int32 n)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<int, int>(DoRequestEcho, h, n);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoRequestEcho(h, n);
        }
      }
      else
        DoRequestEcho(h, n);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Passes h and n to the interpreter.
    /// </summary>
    public void DoRequestEcho(Int32 h, Int32 n)
    {
      m_request_echo.Invoke2(h, n);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued while deferral is active, so loading happens in call order relative to queued edits.
    /// </summary>
    public virtual
    void LoadMplFileRec(String path)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<string>(DoLoadMplFileRec, path);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoLoadMplFileRec(path);
        }
      }
      else
        DoLoadMplFileRec(path);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Loads through the interpreter.
    /// </summary>
    public void DoLoadMplFileRec(String path)
    {
      m_load_mpl_file_rec.Invoke1(path);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Waits for initialization; a result that is not a String comes back as null.
    /// </summary>
    public virtual
    String GetMplModuleName(String path)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      String ret = m_get_mpl_module_name.Invoke1(path) as String;
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Waits for initialization; a result that is not an IList comes back as null.
    /// </summary>
    public virtual
    IList GetDefined(Int32 h)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IList ret = m_get_defined.Invoke1(h) as IList;
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Waits for initialization; a result that is not an IList comes back as null.
    /// </summary>
    public virtual
    IList GetDependencies(Int32 h)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IList ret = m_get_dependencies.Invoke1(h) as IList;
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Takes name before h and passes them to the interpreter in that order.
    /// </summary>
    public virtual
    IList GetDependents(String name, Int32 h)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IList ret = m_get_dependents.Invoke2(name, h) as IList;
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Unlike the value getters, filtering is optional: the raw dictionary is returned unless
    /// bQuoteForXaml is true, and a null result skips FilterDict.
    /// </summary>
    public virtual
    IDictionary PeekValue(Int32 h, Int32 __unnamed001, Boolean bQuoteForXaml)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IDictionary d = m_peek_value.Invoke1(h) as IDictionary;
      if ((d != null) && bQuoteForXaml)
        d = FilterDict(d);
      return d;
    }

    /// <summary>
    /// Delegates with bQuoteForXaml false, so its result is never filtered; the second parameter is
    /// ignored.
    /// </summary>
    public virtual
    IDictionary PeekValue(Int32 h, Int32 __unnamed001)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      GC.KeepAlive(this);
      return PeekValue(h, 0, false);
    }

    /// <summary>
    /// Waits for initialization and returns the interpreter's result uncast.
    /// </summary>
    public virtual
    object GetVariable(String name)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      object ret = m_get_variable.Invoke1(name);
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Queued or run like the other setters.
    /// </summary>
    public virtual
    void SetVariable(String name, object value)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task2<string, object>(DoSetVariable, name, value);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoSetVariable(name, value);
        }
      }
      else
        DoSetVariable(name, value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Sets the variable through the interpreter.
    /// </summary>
    public void DoSetVariable(String name, object value)
    {
      m_set_variable.Invoke2(name, value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued in call order after any queued SetVariable for the same name.
    /// </summary>
    public virtual
    void UnsetVariable(String name)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<string>(DoUnsetVariable, name);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoUnsetVariable(name);
        }
      }
      else
        DoUnsetVariable(name);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Unsets the variable through the interpreter.
    /// </summary>
    public void DoUnsetVariable(String name)
    {
      m_unset_variable.Invoke1(name);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Waits for initialization; a result that is not an IList comes back as null.
    /// </summary>
    public virtual
    IList GetBuiltins()
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IList ret = m_get_builtins.Invoke0() as IList;
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Does nothing until DoStartNotify has created m_callbacks.
    /// </summary>
    public void DoAddNotify(IntPtr hwnd)
    {
      MCEngCallbacks ii = m_callbacks;
      if (ii != null)
        ii.Add(hwnd);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Does nothing until DoStartNotify has created m_callbacks.
    /// </summary>
    public void DoRemoveNotify(IntPtr hwnd)
    {
      MCEngCallbacks ii = m_callbacks;
      if (ii != null)
        ii.Remove(hwnd);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued or run like the other setters.
    /// </summary>
    public virtual void StartNotify()
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task0(DoStartNotify);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoStartNotify();
        }
      }
      else
        DoStartNotify();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Creates the callback sink once; later calls find m_callbacks set and do nothing. The
    /// registrations go through the public AddNodeCallback and AddBusyCallback, so they pass the
    /// deferral check again instead of being applied directly.
    /// </summary>
    public void DoStartNotify()
    {
      if (m_callbacks == null) {
        MCEngCallbacks x = new MCEngCallbacks();
        // Stored before registering, so the null check above sees it on any later call.
        m_callbacks = x;
        AddNodeCallback(new NodeCallback(x.OnNode));
        AddBusyCallback(new BooleanCallback(m_callbacks.OnBusy));
      }
    }

    /// <summary>
    /// Registrations are keyed by m_engine_id, so each engine keeps its own components.
    /// </summary>
    public virtual
    Int32 RegisterComponent(IMathcadComponent component, Int32 handle)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = ComponentSupport.RegisterComponent(m_engine_id, component, handle);
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Same as the overload above but without a caller-chosen handle.
    /// </summary>
    public virtual
    Int32 RegisterComponent(IMathcadComponent component)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      Int32 ret = ComponentSupport.RegisterComponent(m_engine_id, component);
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Looks the handle up among this engine's registrations.
    /// </summary>
    public virtual
    IMathcadComponent LookupComponent(Int32 handle)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IMathcadComponent ret = ComponentSupport.LookupComponent(m_engine_id, handle);
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Removes the handle from this engine's registrations and returns what ComponentSupport gives
    /// back.
    /// </summary>
    public virtual
    IMathcadComponent UnregisterComponent(Int32 handle)
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      IMathcadComponent ret = ComponentSupport.UnregisterComponent(m_engine_id, handle);
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Not deferred: it waits for initialization and runs at once, whereas CalculateNow is queued.
    /// </summary>
    public virtual void RecalculateAll()
    {
      SafeEvent ii;
      ii = m_initialized;
      if (ii != null)
        ii.WaitOne();
      m_recalculate_all.Invoke0();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Queued while deferral is active, unlike RecalculateAll.
    /// </summary>
    public virtual void CalculateNow(Int32 h)
    {
      SafeMutex ii;
      ii = m_deferred_tasks_mutex;
      if (ii != null)
      {
        ii.WaitOne();
        if (m_deferred_tasks_mutex != null)
        {
          Task jj = new Task1<int>(DoCalcNow, h);
          m_deferred_tasks.Enqueue(jj);
          ii.ReleaseMutex();
        }
        else
        {
          ii.ReleaseMutex();
          DoCalcNow(h);
        }
      }
      else
        DoCalcNow(h);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Calculates h through the interpreter.
    /// </summary>
    public void DoCalcNow(Int32 h)
    {
      m_calculate_now.Invoke1(h);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Suppresses finalization after the explicit cleanup, so the cleanup is not run a second time.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// od runs only for a true argument; Dispose(false) does nothing.
    /// </summary>
    protected virtual void Dispose(Boolean disposing)
    {
      if (disposing)
        od();
    }

    /// <summary>
    /// Target of the *notify* special written in DoAddNodeCallback.
    /// </summary>
    private Interpreter m_interpreter;

    /// <summary>
    /// Combined delegate built by DoAddNodeCallback; null until the first callback is added.
    /// </summary>
    private NodeCallback m_node_callback;

    /// <summary>
    /// Created lazily by DoStartNotify; DoAddNotify and DoRemoveNotify have no effect while it is
    /// null.
    /// </summary>
    private MCEngCallbacks m_callbacks;

    /// <summary>
    /// Answers auto-calc, thread-count, queue-size, busy and up-to-date queries directly and holds
    /// the busy and up-to-date callbacks; also exposed to interpreter code as *app-data*'s neighbor
    /// special *depman*.
    /// </summary>
    private Depman m_depman;

    /// <summary>
    /// Passed to the interpreter's initialize routine at the end of init.
    /// </summary>
    private GartaFen m_core;

    /// <summary>
    /// Same instance that init publishes as front12.*scan*.
    /// </summary>
    private Scan m_scan;

    /// <summary>
    /// Passed to the interpreter at initialization and used as the key for every ComponentSupport
    /// call.
    /// </summary>
    private Int32 m_engine_id;

    private Hashtable m_status_map;

    /// <summary>
    /// Each Function field below is bound once in init through lispf and invoked by the matching Do
    /// method or getter; a field whose lookup failed holds null.
    /// </summary>
    private Function m_addafter;

    private Function m_addafter_and_set;

    private Function m_addbefore;

    private Function m_addbefore_and_set;

    private Function m_moveafter;

    private Function m_movebefore;

    private Function m_remove;

    private Function m_update;

    private Function m_set_priority;

    private Function m_get_priority;

    private Function m_set_auto_calc;

    private Function m_set_synchronous_callbacks;

    private Function m_get_synchronous_callbacks;

    private Function m_get_value_sync;

    private Function m_get_value_async;

    private Function m_get_value_at;

    private Function m_get_value_at_async;

    private Function m_get_value_after;

    private Function m_get_value_after_async;

    private Function m_get_value_before;

    private Function m_get_value_before_async;

    private Function m_get_last_available;

    private Function m_get_last_available_async;

    private Function m_is_bound_at;

    private Function m_set_value;

    private Function m_treat_as_ready;

    private Function m_protect_region_value;

    private Function m_is_region_value_protected;

    private Function m_add_region_after;

    private Function m_add_region_before;

    private Function m_add_child;

    private Function m_add_child_and_set;

    private Function m_adopt;

    private Function m_replace;

    private Function m_add_aggregate_after;

    private Function m_add_aggregate_after_and_set;

    private Function m_add_aggregate_before;

    private Function m_add_aggregate_before_and_set;

    private Function m_children;

    private Function m_child_count;

    private Function m_child;

    private Function m_parent;

    private Function m_get_top_nodes;

    private Function m_permit_event_callbacks;

    private Function m_event_callbacks_permitted;

    private Function m_enable_threading;

    private Function m_stop_workers;

    private Function m_set_num_threads;

    private Function m_wait_up_to_date;

    private Function m_start_workers;

    private Function m_unload;

    private Function m_get_option;

    private Function m_set_option;

    private Function m_set_options;

    private Function m_request_echo;

    private Function m_load_mpl_file_rec;

    private Function m_get_mpl_module_name;

    private Function m_get_defined;

    private Function m_get_definition;

    private Function m_get_dependencies;

    private Function m_get_dependents;

    private Function m_peek_value;

    private Function m_initialize;

    private Function m_recalculate_all;

    private Function m_calculate_now;

    private Function m_get_variable;

    private Function m_set_variable;

    private Function m_unset_variable;

    private Function m_get_builtins;

    private Function m_get_node_type;

    /// <summary>
    /// Static wrapper over String.StartsWith, which compares culture-sensitively; a null str throws
    /// NullReferenceException.
    /// </summary>
    public static Boolean StartsWith(string str, String pref)
    {
      return str.StartsWith(pref);
    }

    /// <summary>
    /// Filters status reports for one client before they reach c, whose trailing arguments are
    /// always 0. BUSY and UP_TO_DATE are counted in client_count; other statuses fire only with
    /// bForce, or with bPrimary for ERROR or UNMARKED, and only when changed in client_status.
    /// Because of short-circuiting, statuses failing the first test are never recorded. A null c
    /// skips all table updates.
    /// </summary>
    public static void CallNodeCallback(
      NodeCallback c,
      Int32 client_handle,
      NodeStatus s,
      Hashtable client_status,
      Hashtable client_count,
      Boolean bPrimary,
      Boolean bForce)
    {
      if (c != null)
      {
        if (s == NodeStatus.CALENDAR_BUSY)
        {
          // Only the 0 to 1 transition fires, so nested busy periods report BUSY once. Example:
          // three BUSY reports raise the count to 1, 2, 3 and fire only at 1.
          if (IncrementComputeCount(client_handle, 1, client_count) == 1)
            c(client_handle, NodeStatus.CALENDAR_BUSY, 0, 0, 0);
        }
        else
          if (s == NodeStatus.CALENDAR_UP_TO_DATE)
          {
            // Continuing the example, UP_TO_DATE reports take 3 to 2 and 2 to 1 silently, and fire
            // when the count reaches 0.
            int count = IncrementComputeCount(client_handle, -1, client_count);
            if (count == 0)
              c(client_handle, NodeStatus.CALENDAR_UP_TO_DATE, 0, 0, 0);
            else
              if (bForce)
              {
                // With bForce a pending count is cleared at once by adding its negation. The
                // callback fires only if the count was positive, so a negative count left by
                // surplus UP_TO_DATE reports is reset silently. Example: a count of 2 after the
                // decrement becomes 0 and fires.
                IncrementComputeCount(client_handle, -count, client_count);
                if (count > 0)
                  c(client_handle, NodeStatus.CALENDAR_UP_TO_DATE, 0, 0, 0);
              }
          }
          else
            if ((bForce ||
                    (bPrimary &&
                      ((s == NodeStatus.CALENDAR_ERROR) ||
                        (s == NodeStatus.CALENDAR_UNMARKED)))) &&
                  NewStatus(client_handle, s, client_status))
              c(client_handle, s, 0, 0, 0);
      }
    }
  }
}
