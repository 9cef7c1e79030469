/*
 * Runs a dedicated background thread that handles messages from a Mailbox. The thread receives the
 * owner only through a WeakReference, together with the data, the mailbox, the handlers and a
 * death-event handle. The int-only constructor builds the thread without starting it, so Start
 * must be called once before any message is handled. TaskQueue runs function objects one at a time
 * and lets callers wait until every queued task has finished.
 */
using System;
using System.Collections;
using System.Threading;

namespace utl_mgd {

public partial class MessageQueue<Owner, Data, Msg> : Queue, IDisposable where Owner : class
{
  public delegate void OnInit(Owner owner, Data data);
  public delegate bool OnMessage(Owner owner, Data data, Msg msg);

  private Mailbox<Msg> m_mailbox;
  private Thread m_thread;
  private int m_stack_size;
  private unsafe void* m_death_handle;

  private unsafe void Init(int stack_size)
  {
    m_mailbox = new Mailbox<Msg>();
    // -1 is the handle value passed to the thread when no death event is created.
    m_death_handle = (void*)(-1L);
    // stack_size is in bytes; the other constructors default to 1048576, which is 1 MiB.
    Thread t = new Thread(new ParameterizedThreadStart(MsgLoop), stack_size);
    t.IsBackground = true;
    m_thread = t;
  }

  public MessageQueue(Owner owner, Data data, OnInit oi, OnMessage om)
  {
    Init(1048576);
    Start(owner, data, oi, om, true);
  }

  public MessageQueue(Owner owner, Data data, OnInit oi, OnMessage om, int stack_size)
  {
    Init(stack_size);
    Start(owner, data, oi, om, true);
  }

  public MessageQueue(int stack_size)
  {
    Init(stack_size);
  }

  private void finalize() { Stop(); }
  private void dispose() { finalize(); }

  public unsafe void Start(Owner owner, Data data, OnInit oi, OnMessage om, bool bStopThreadOnFinalize)
  {
    // A thread name can be set only once, so an existing name is kept.
    if (m_thread.Name == null)
      m_thread.Name = "MsgLoop(" + owner.ToString() + ")";
    if (bStopThreadOnFinalize)
      m_death_handle = ManagedMethods.CreateEventW(null, 1, 0, null);
    m_thread.Start(Tuple.Create<WeakReference, Data, Mailbox<Msg>, OnInit, OnMessage, long>(
      new WeakReference(owner), data, m_mailbox, oi, om, (long)m_death_handle));
  }

  public Mailbox<Msg> GetMailbox() { return m_mailbox; }

  public Thread GetThread() { return m_thread; }

  protected virtual void Dispose(bool disposing)
  {
    if (disposing) dispose();
    else finalize();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  ~MessageQueue() { Dispose(false); }
}

public class TaskQueue : MessageQueue<TaskQueue, int, Function>
{
  private SafeMutex m_empty_mutex;
  private SafeEvent m_empty;

  // Message handler of the task queue: runs the task.
  private static bool ExecuteTask(TaskQueue q, int unused, Function f)
  {
    f.Invoke0();
    q.OnTaskExecuted();
    return true;
  }

  protected void OnTaskExecuted()
  {
    // EnqueueTask holds the same mutex, so checking the count and setting the event cannot fall
    // between its reset and its put.
    m_empty_mutex.WaitOne();
    try { if (GetMailbox().Count() == 0) m_empty.Set(); }
    finally {m_empty_mutex.EnsureReleased(1);}
  }

  public TaskQueue() : base(1048576)
  {
    m_empty_mutex = new SafeMutex("TaskQueue empty mutex");
    m_empty = new SafeEvent("TaskQueue empty");
    Start(this, 0, null, new OnMessage(ExecuteTask), true);
    // Starts signaled because no task has been queued yet.
    m_empty.Set();
  }

  public void EnqueueTask(Function f)
  {
    m_empty_mutex.WaitOne();
    try {
      m_empty.Reset();
      GetMailbox().PutMessage(f); }
    finally {m_empty_mutex.EnsureReleased(1);}
  }

  public void WaitEmpty()
  {
    m_empty.WaitOne();
  }

  public new int Count()
  {
    return GetMailbox().Count();
  }
}

}
