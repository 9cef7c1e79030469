/*
 * Provides the managed side of a dependency manager: symbols with label sets, scopes compared by
 * id, per-thread interrupt bookkeeping, actions and their results, and an environment that caches
 * attribute lookups. SharedThreadContext keeps a map from managed thread id to ThreadData, and its
 * ExecuteInterruptibly runs work on a helper thread wrapped in SafeRun, polling for interrupts
 * while it waits. ActionChainMgd owns a CachingEnv and records every dependency reported through
 * add_dep. CachingEnv serves lookups under the shared dependency mutex and returns cached
 * dictionaries until do_check finds a changed lookup result. A changed result, or a dead chain,
 * turns a lookup into SafeAbortException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

using utl;
using utl_mgd;
using MgdMutex = utl_mgd.SafeMutex;

namespace depman {
  #region Scope

  /// <summary>
  /// Two scopes are equal exactly when their Id values match, and the hash is the Id itself, so
  /// scopes collapse to one entry in a HashSet&lt;Scope&gt; per id.
  /// </summary>
  public abstract class Scope {
    public abstract Scope Parent { get; }
    public abstract int Id { get; }

    public override int GetHashCode() {
      return Id;
    }
    public override bool Equals(Object o) {
      var s = o as Scope;
      if (s == null) {
        return false;
      }
      return Id == s.Id;
    }
  }

  public struct DSym {
    public string name;
    public LabelSet labels;
    private string m_full;

    /// <summary>
    /// The plain name comes from LabelUtils.SplitName and the labels are interned through
    /// LabelTrie, both from the same input string. m_full starts null and is built later.
    /// </summary>
    public DSym(string s) {
      name = LabelUtils.SplitName(s);
      labels = LabelTrie.InternLabels(s);
      m_full = null;
    }

    public bool wild {
      get { return labels.Wild(); }
    }

    public string full {
      // Built on first use by appending the label set's text to the name, then stored in m_full
      // for later reads of this same value.
      get {
        if (m_full == null) {
          m_full = name + labels.ToString();
        }
        return m_full;
      }
    }

    /// <summary>
    /// Hashing uses the combined name-plus-labels string, so two symbols with the same name but
    /// different labels usually hash differently.
    /// </summary>
    public override int GetHashCode() {
      return full.GetHashCode();
    }
  }

  #endregion

  #region NodeTimer

  /// <summary>
  /// Wraps a native PerformanceTimer pointer. Start, Stop and GetElapsed pass m_timer straight to
  /// Module1, so it must be assigned before they are called.
  /// </summary>
  public class NodeTimer : IDisposable {
    public unsafe PerformanceTimer* m_timer = null;
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing) {
      if (disposing) {
        { unsafe { Dispose_umgd(); } }
      }
      else {
        { unsafe { Dispose_umgd(); } }
      }
    }
    /// <summary>
    /// A null timer is skipped. Otherwise the timer is reset before it is deleted.
    /// </summary>
    private unsafe void Dispose_umgd() {
      PerformanceTimer* timer = m_timer;
      if (timer != null) {
        Module1.ResetTimer(timer);
        Module1.delete(timer, 112);
      }
    }
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    public void Start() {
      unsafe { Module1.StartTimer(m_timer); }
    }
    public void Stop() {
      unsafe { Module1.StopTimer(m_timer); }
    }
    public double GetElapsed() {
      unsafe { return Module1.GetElapsedSeconds(m_timer); }
    }
  }

  #endregion

  #region ThreadData

  /// <summary>
  /// Per-thread interrupt state kept in SharedThreadContext's map. interruptible_task holds the
  /// helper thread that ExecuteInterruptibly is currently waiting on, and interrupt_requested is
  /// read by check_interrupt.
  /// </summary>
  class ThreadData : IDisposable {
    public Thread interruptible_task;
    public bool coop_interrupt_only;
    public utl_mgd.InterruptControl interrupt_control;
    public unsafe utl.InterruptControl* interrupt_control_umgd;
    public bool interrupt_requested;
    public MgdMutex interrupt_mutex;
    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose(bool disposing) {
      if (disposing) {
        { unsafe { Module1.delete(interrupt_control_umgd, 1); } }
      }
      else {
        { unsafe { Module1.delete(interrupt_control_umgd, 1); } }
      }
    }
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }

  #endregion

  #region SharedThreadContext

  partial class SharedThreadContext {
    /// <summary>
    /// Maps a managed thread id to its ThreadData. Every read, write and removal goes through
    /// m_data_mutex.
    /// </summary>
    private Hashtable m_thread_map;
    private MgdMutex m_mutex;
    private MgdMutex m_data_mutex;
    private bool m_abort_requested;
    private Lorrevex.RuntimeOptions m_runtime_options;
    private int m_worker_stack_size;

    private SharedThreadContext GetSharedThreadContext() {
      return this;
    }
    /// <summary>
    /// Requires the calling thread to be registered, because get_thread_data returns null for an
    /// unknown id. Throws the shared SafeAbortException when an interrupt has been requested.
    /// </summary>
    private void check_interrupt() {
      Thread t = Thread.CurrentThread;
      ThreadData data = get_thread_data(t.ManagedThreadId);
      if (data.interrupt_requested) {
        throw SafeAbortException.Instance();
      }
    }
    private ThreadData get_thread_data() {
      Thread t = Thread.CurrentThread;
      return get_thread_data(t.ManagedThreadId);
    }
    private ThreadData get_thread_data(int threadId) {
      m_data_mutex.WaitOne();
      try {
        // A missing key makes the Hashtable indexer return null, and the as-cast passes that null
        // through.
        return m_thread_map[threadId] as ThreadData;
      }
      finally {
        m_data_mutex.ReleaseMutex();
      }
    }

    private void clear_thread_data(int threadId) {
      m_data_mutex.WaitOne();
      try {
        m_thread_map.Remove(threadId);
      }
      finally {
        m_data_mutex.ReleaseMutex();
      }
    }

    public SharedThreadContext(int worker_stack_size) {
      m_thread_map = new Hashtable();
      m_mutex = new MgdMutex("DependencyMutex");
      m_data_mutex = new MgdMutex("ThreadDataMutex");
      m_runtime_options = new Lorrevex.RuntimeOptions();
      m_worker_stack_size = worker_stack_size;
    }
    public MgdMutex Mutex {
      get { return m_mutex; }
    }
    public Lorrevex.RuntimeOptions RuntimeOptions {
      get { return m_runtime_options; }
    }
    /// <summary>
    /// The interrupt check runs only after the mutex has been taken. If it throws, the caller still
    /// holds the mutex.
    /// </summary>
    public void ObtainMutex(bool bCheckInterrupt) {
      m_mutex.WaitOne();
      if (bCheckInterrupt) {
        check_interrupt();
      }
    }
    /// <summary>
    /// The release happens before the interrupt check, so a SafeAbortException from the check
    /// leaves the mutex released.
    /// </summary>
    public void ReleaseMutex(bool bCheckInterrupt) {
      m_mutex.EnsureReleased(1);
      if (bCheckInterrupt) {
        check_interrupt();
      }
    }
    public void Abort(int threadId) {
      interrupt(threadId);
    }
    /// <summary>
    /// Sets up the helper thread and records it, with its cooperative-only flag, while holding the
    /// thread's interrupt_mutex. A pending interrupt is checked first, so no worker is created once
    /// an interrupt has been requested.
    /// </summary>
    public unsafe void ExecuteInterruptibly(ThreadStart ts, bool bCoopOnly) {
      Thread worker = null;
      ThreadData data;
      SafeRun runner = null;

      Thread current = Thread.CurrentThread;
      data = get_thread_data(current.ManagedThreadId);

      data.interrupt_mutex.WaitOne();
      try {
        check_interrupt();
        runner = new SafeRun(ts, m_runtime_options, data.interrupt_control,
          data.interrupt_control_umgd);
        worker = new Thread(new ThreadStart(runner.Run), m_worker_stack_size);
        worker.Name = "EngineHelperThread";
        worker.IsBackground = true;
        data.interruptible_task = worker;
        data.coop_interrupt_only = bCoopOnly;
      }
      finally {
        data.interrupt_mutex.ReleaseMutex();
      }

      // In cooperative-only mode the caller blocks until the worker finishes. Otherwise it polls
      // check_interrupt once per second of waiting. A requested interrupt then throws here while
      // the background worker keeps running.
      worker.Start();
      if (bCoopOnly) {
        worker.Join();
      }
      else if (!worker.Join(/* Msecs = */1000)) {
        do {
          check_interrupt();
        } while (!worker.Join(/* Msecs = */1000));
      }
      // After the join, the task is cleared and interrupts are checked again. Only then are errors
      // captured by SafeRun rethrown, so a pending interrupt takes precedence over a worker
      // failure.
      data.interruptible_task = null;
      check_interrupt();
      runner.CheckErrors();
    }
    public void CheckInterrupt() {
      check_interrupt();
    }
    /// <summary>
    /// Resets the flag and task. The native interrupt state is cleared only for cooperative-only
    /// runs, and the flag is cleared with it.
    /// </summary>
    public unsafe void ClearInterrupt(int threadId) {
      ThreadData data = get_thread_data(threadId);
      data.interrupt_requested = false;
      data.interruptible_task = null;
      if (data.coop_interrupt_only) {
        Module1.SetInterruptState(data.interrupt_control_umgd, false);
        data.coop_interrupt_only = false;
      }
    }
    /// <summary>
    /// Stores a fresh, default-initialised ThreadData and replaces any earlier entry for the same
    /// id.
    /// </summary>
    public void RegisterThread(int threadId) {
      ThreadData d = new ThreadData();
      m_data_mutex.WaitOne();
      try {
        m_thread_map[threadId] = d;
      }
      finally {
        m_data_mutex.ReleaseMutex();
      }
    }
    public void UnregisterThread(int threadId) {
      clear_thread_data(threadId);
    }
    public void SyncToThread() {
      m_runtime_options.SyncToThread();
    }
  }

  #endregion

  #region DepException

  public abstract class DepException : Exception {
    public DepException() {}
  } // DepException

  /// <summary>
  /// A single shared instance is thrown each time. Callers can test for the type but should not
  /// attach per-throw state to it.
  /// </summary>
  public class SafeAbortException : DepException {
    private SafeAbortException() {}
    public static SafeAbortException Instance() {
      return s_instance;
    }
    private static readonly SafeAbortException s_instance = new SafeAbortException();
  } // SafeAbortException

  /// <summary>
  /// Carries the native position that must be resolved before the failed lookup can succeed.
  /// </summary>
  public class DepNeededException : DepException {
    private unsafe Position* p;
    public unsafe DepNeededException(Position* _p) {
      p = _p;
    }
    public unsafe Position* Location() {
      return p;
    }
  } // DepNeededException

  #endregion

  #region ActionResult

  /// <summary>
  /// Holds either a final result or a next action to run. The constructor chosen depends on the
  /// static type of the first argument: an Action-typed value picks the first overload and leaves
  /// result null.
  /// </summary>
  public struct ActionResult {
    public object result;
    public Action next;
    public object state;

    public ActionResult(Action a, object s) {
      result = null;
      next = a;
      state = s;
    }
    public ActionResult(object d, object s) {
      result = d;
      next = null;
      state = s;
    }
    public object GetResult() {
      return result;
    }
    public Action GetNext() {
      return next;
    }
    public object GetState() {
      return state;
    }
  }

  #endregion

  internal struct CacheKey {
    public DSym Symbol;
    public ScopingMode Mode;
    public DependencyType DependencyKind;

    public CacheKey(DSym _ds, ScopingMode _sm, DependencyType _dt) {
      Symbol = _ds;
      Mode = _sm;
      DependencyKind = _dt;
    }
    public string name {
      get { return Symbol.full; }
    }
    /// <summary>
    /// Folds the symbol hash, dependency kind and mode together with XOR. For example, a symbol
    /// hash of 6, kind 1 and mode 2 gives 6^1 = 7, then 7^2 = 5.
    /// </summary>
    public override int GetHashCode() {
      int n1 = Symbol.GetHashCode() ^ (int)DependencyKind;
      return (int)Mode ^ n1;
    }
  }

  partial class ActionChainMgd : IDisposable {
    private unsafe ActionChain* m_chain_umgd;
    private Action m_action;
    private CachingEnv m_env;
    private object m_state;
    private object m_result;
    /// <summary>
    /// Maps each recorded dependency key to the scopes it was seen in. add_env_scope and ClearDeps
    /// work from these keys.
    /// </summary>
    private Dictionary<CacheKey, HashSet<Scope>> m_deps;

    public unsafe ActionChainMgd(ActionChain* chain, Action action,
        DepTrackingEnv env, object state) {
      m_chain_umgd = chain;
      m_action = action;
      // The caching environment gets a back-reference to this chain, and its lookups report
      // dependencies through this chain's add_dep.
      m_env = new CachingEnv(env, this);
      m_state = state;
      m_deps = new Dictionary<CacheKey, HashSet<Scope>>();
    }
    protected virtual void Dispose(bool disposing) {
      if (disposing) {
        { if (m_action != null) m_action.Dispose(); }
      }
    }
    public Action action() {
      return m_action;
    }
    public CachingEnv GetEnv() {
      return m_env;
    }
    public object state() {
      return m_state;
    }
    public object result() {
      return m_result;
    }
    public void set_result(object r) {
      m_result = r;
    }

    public OnDep on_dep() {
      return new OnDep(add_dep);
    }

    /// <summary>
    /// Replays every dependency recorded so far against the new scope s, so s is linked to each
    /// known key.
    /// </summary>
    public void add_env_scope(Scope s) {
      foreach (CacheKey k in m_deps.Keys) {
        add_dep(s, k.Symbol, k.Mode, k.DependencyKind);
      }
    }

    /// <summary>
    /// A leading "CHILD_ONLY:" (11 characters) or "EXCLUDE_CHILD:" (14 characters) selects the
    /// scoping mode and is stripped. For example, "CHILD_ONLY:foo" becomes a CHILD_ONLY lookup of
    /// "foo". Any other name is looked up in NORMAL mode as a STATIC dependency.
    /// </summary>
    public unsafe void AddStaticDep(string name) {
      ScopingMode sm = ScopingMode.NORMAL;
      if (name.StartsWith("CHILD_ONLY:")) {
        sm = ScopingMode.CHILD_ONLY;
        name = name.Substring(11);
      }
      else if (name.StartsWith("EXCLUDE_CHILD:")) {
        sm = ScopingMode.EXCLUDE_CHILD;
        name = name.Substring(14);
      }
      DepTrackingEnv env = m_env.GetDepTrackingEnv();
      OnDep on_dep = new OnDep(add_dep);
      env.Lookup(name, sm, DependencyType.STATIC, on_dep);
    }

    /// <summary>
    /// Dependencies are unregistered while m_deps still holds them, then the map is emptied.
    /// </summary>
    public void ClearDeps() {
      UnregisterDeps();
      m_deps.Clear();
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  } // ActionChainMgd

  class PositionalEnv : SEnvironment {
    private unsafe DepManager* m_depman;
    private unsafe Position* m_pos;
    private SharedThreadContext m_thread_context;
    public unsafe PositionalEnv(DepManager* d, SharedThreadContext c, Position* p) {
      m_depman = d;
      m_pos = p;
      m_thread_context = c;
    }
    public virtual SharedThreadContext GetSharedThreadContext() {
      return m_thread_context;
    }
  }

  class DepTrackingEnv {
    private unsafe Position* m_loc;
    public unsafe DepTrackingEnv(Position* p) {
      m_loc = p;
    }
    public unsafe SharedThreadContext GetSharedThreadContext() {
      return Module1.GetSharedThreadContext((PositionBase*)m_loc);
    }
    public virtual unsafe int GetRegionId() {
      return Module1.GetRegionId((PositionBase*)m_loc);
    }
    public unsafe Position* Location() {
      return m_loc;
    }
  }

  partial class CachingEnv : Environment {
    /// <summary>
    /// Caches lookup results keyed by CCacheKey (symbol plus mode). m_needs_check is set when a
    /// lookup needed a dependency, and it makes the next lookup revalidate the whole cache.
    /// </summary>
    private Hashtable m_table;
    private bool m_needs_check;
    private DepTrackingEnv m_env;
    private ActionChainMgd m_chain;

    public CachingEnv(DepTrackingEnv e, ActionChainMgd c) {
      m_table = new Hashtable();
      m_needs_check = false;
      m_env = e;
      m_chain = c;
    }
    public void set_needs_check(bool b) {
      m_needs_check = b;
    }
    public bool needs_check() {
      return m_needs_check;
    }
    /// <summary>
    /// Revalidation runs only while the flag is set, so the cost of do_check is paid only after a
    /// DepNeededException.
    /// </summary>
    public bool check_changed() {
      if (m_needs_check && do_check()) {
        return true;
      }
      return false;
    }
    /// <summary>
    /// Runs under the shared dependency mutex without interrupt checks. If the chain is dead or the
    /// cache proved stale, the mutex is released and SafeAbortException is thrown. A
    /// DepNeededException from GetDict also propagates after the release.
    /// </summary>
    public virtual IDictionary Lookup(string name) {
      DSym ds = new DSym(name);
      m_chain.GetSharedThreadContext().ObtainMutex(false);
      try {
        if (!m_chain.IsDead() && !check_changed()) {
          return GetDictCache(ds, ScopingMode.NORMAL);
        }
      }
      finally {
        m_chain.GetSharedThreadContext().ReleaseMutex(false);
      }
      throw SafeAbortException.Instance();
    }
    /// <summary>
    /// Same as Lookup, but with the caller's scoping mode instead of NORMAL.
    /// </summary>
    public virtual IDictionary LookupEx(string name, ScopingMode m) {
      DSym ds = new DSym(name);
      m_chain.GetSharedThreadContext().ObtainMutex(false);
      try {
        if (!m_chain.IsDead() && !check_changed()) {
          return GetDictCache(ds, m);
        }
      }
      finally {
        m_chain.GetSharedThreadContext().ReleaseMutex(false);
      }
      throw SafeAbortException.Instance();
    }
    public DepTrackingEnv GetDepTrackingEnv() {
      return m_env;
    }
    public virtual void ExecuteInterruptibly(ThreadStart ts, bool bCoopOnly) {
      m_chain.GetSharedThreadContext().ExecuteInterruptibly(ts, bCoopOnly);
    }
    public virtual int GetRegionId() {
      return m_env.GetRegionId();
    }
    public SharedThreadContext GetSharedThreadContext() {
      return m_chain.GetSharedThreadContext();
    }

    private IDictionary GetDictCache(DSym ds, ScopingMode m) {
      CCacheKey k;

      k.Symbol = ds;
      k.Mode = m;

      IDictionary ret;
      if (m_table.ContainsKey(k)) {
        ret = m_table[k] as IDictionary;
      }
      else {
        // The raw result is stored, and filtered below on every call, so do_check compares
        // against what the lookup actually gave.
        ret = GetDict(ds, m);
        m_table[k] = ret;
      }
      // Only a dictionary that has an "%errors" entry, contains the symbol's full name, or belongs
      // to a symbol starting with "__region" is handed back. Anything else yields null while the
      // raw result stays cached.
      if (ret != null) {
        if (ret.Contains("%errors") ||
            ret.Contains(ds.full) ||
            ds.full.StartsWith("__region")) {
          return ret;
        }
      }
      return null;
    }
    /// <summary>
    /// Looks the symbol up as an ATTRIBUTE dependency and reports it to the chain. A null or
    /// endpoint position yields null. A position that cannot yet be viewed as a dictionary flags
    /// the cache for checking and throws DepNeededException carrying that position.
    /// </summary>
    private unsafe IDictionary GetDict(DSym ds, ScopingMode m) {
      DepTrackingEnv env = m_env;
      Position* p = env.Lookup(ds.full, m, DependencyType.ATTRIBUTE,
          new OnDep(m_chain.add_dep));

      if (p != null && !Module1.is_endpoint((PositionBase*)p)) {
        IDictionary d = Module1.as_IDictionary((PositionBase*)p);
        if (d != null) {
          return d;
        }

        set_needs_check(true);
        throw new DepNeededException(p);
      }
      return null;
    }
    public struct CCacheKey {
      public DSym Symbol;
      public ScopingMode Mode;
      public CCacheKey(DSym _ds, ScopingMode _m) {
        Symbol = _ds;
        Mode = _m;
      }
      public override int GetHashCode() {
        return Symbol.GetHashCode() ^ (int)Mode;
      }
    }
    /// <summary>
    /// Repeats every cached lookup and compares it with the stored result. On the first mismatch
    /// the whole cache is cleared and true is returned, with the needs-check flag left set. If
    /// every entry matches, the flag is cleared.
    /// </summary>
    private bool do_check() {
      foreach (CCacheKey k in m_table.Keys) {
        IDictionary c = m_table[k] as IDictionary;
        IDictionary d = GetDict(k.Symbol, k.Mode);
        if (IsIdentical(k.Symbol, c, d)) {
          continue;
        }

        m_table.Clear();
        return true;
      }

      m_needs_check = false;
      return false;
    }
  }
}

namespace depman {
  #region Msg

  struct Msg {
    public MsgCode Code;
    public long Data1;
    public long Data2;
    public NQThreadData Sender;

    public Msg(MsgCode c, long data1, long data2, NQThreadData sender) {
      Code = c;
      Data1 = data1;
      Data2 = data2;
      Sender = sender;
    }
    public Msg(MsgCode c, long data, NQThreadData sender) {
      Code = c;
      Data1 = data;
      Data2 = 0;
      Sender = sender;
    }
  }

  #endregion

  /// <summary>
  /// Per-thread record: the thread, its abort flag, and the mailbox that receives Msg values.
  /// </summary>
  class NQThreadData {
    public Thread Thread;
    public bool Aborted;
    public Mailbox<Msg> Inbox;

    public NQThreadData(Thread t, Mailbox<Msg> inbox) {
      Thread = t;
      Aborted = false;
      Inbox = inbox;
    }
  };

  partial class Aborter {
    private Thread thread;
    private utl_mgd.InterruptControl interrupt_control;
    private unsafe utl.InterruptControl* interrupt_control_umgd;

    public unsafe Aborter(Thread t, utl_mgd.InterruptControl c, utl.InterruptControl* uc) {
      thread = t;
      interrupt_control = c;
      interrupt_control_umgd = uc;
    }

    /// <summary>
    /// Runs Do on a new background thread, so Abort returns without waiting for it.
    /// </summary>
    public void Abort() {
      Thread t = new Thread(new ThreadStart(Do));
      t.IsBackground = true;
      t.Start();
    }
  }

  class SafeRun {
    private ThreadStart ts;
    private Lorrevex.RuntimeOptions options;
    private utl_mgd.InterruptControl interrupt_control;
    private unsafe utl.InterruptControl* interrupt_control_umgd;
    private Exception ex;

    public unsafe SafeRun(ThreadStart _ts,
        Lorrevex.RuntimeOptions o,
        utl_mgd.InterruptControl c,
        utl.InterruptControl* c_umgd) {
      ts = _ts;
      options = o;
      interrupt_control = c;
      interrupt_control_umgd = c_umgd;
    }
    /// <summary>
    /// Order matters: the runtime options and interrupt control are bound to this helper thread
    /// before the work runs. Any exception is kept in ex instead of escaping the thread, so the
    /// joining thread can report it.
    /// </summary>
    public unsafe void Run() {
      try {
        options.SyncToThread();
        utl_mgd.InterruptControl.ThreadInitialize(interrupt_control);
        Module1.DisableInterrupts(interrupt_control_umgd);
        ts();
      }
      catch (Exception e) {
        ex = e;
      }
    }
    /// <summary>
    /// Walks the captured exception and its inner chain. A ThreadAbortException anywhere in the
    /// chain becomes the shared SafeAbortException. Otherwise the captured exception is rethrown.
    /// </summary>
    public void CheckErrors() {
      if (ex != null) {
        Exception e = ex;
        do {
          if (e is ThreadAbortException) {
            throw SafeAbortException.Instance();
          }
          e = e.InnerException;
        } while (e != null);

        throw ex;
      }
    }
  }

  /// <summary>
  /// Returns the same one-entry table, holding the constant under "%result", on every Invoke, and
  /// passes the state through with no next action.
  /// </summary>
  public class ConstAction : Action {
    private Hashtable m_env = new Hashtable(1);

    public ConstAction(object o) {
      m_env["%result"] = o;
    }
    protected virtual void Dispose(bool disposing) {
    }
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    public virtual ActionResult Invoke(Environment env, object state) {
      ActionResult ret;
      ret.result = m_env;
      ret.next = null;
      ret.state = state;
      return ret;
    }
    public virtual ICollection GetDefs() {
      return null;
    }
    public virtual bool IsUndefine() {
      return false;
    }
    public virtual bool IsChildOnly() {
      return false;
    }
  }

  /// <summary>
  /// Invoke yields the stored value with no next action. GetDefs exposes the variables being
  /// undefined, and IsChildOnly reports the flag given to the constructor.
  /// </summary>
  public class UndefineAction : Action {
    private ICollection m_vars;
    private object m_value;
    private bool m_child_only;

    public UndefineAction(ICollection c, object v, bool b) {
      m_vars = c;
      m_value = v;
      m_child_only = b;
    }
    protected virtual void Dispose(bool disposing) {
    }
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    public virtual ActionResult Invoke(Environment env, object state) {
      ActionResult ret;
      ret.result = m_value;
      ret.next = null;
      ret.state = state;
      return ret;
    }
    public virtual ICollection GetDefs() {
      return m_vars;
    }
    public virtual bool IsUndefine() {
      return true;
    }
    public virtual bool IsChildOnly() {
      return m_child_only;
    }
  }
} // depman
