/*
 * A FIFO shared between threads. A mutex guards the queue, and an event is signaled while the
 * queue holds messages, so consumers wait on the event rather than polling.
 */
using System.Collections.Generic;

namespace utl_mgd {

public class Mailbox<T>
{
  private SafeMutex m_mutex;
  private SafeEvent m_nonempty;
  private Queue<T> m_queue;

  public Mailbox()
  {
    m_mutex = new SafeMutex("mailbox mutex");
    m_nonempty = new SafeEvent("mailbox non-empty");
    m_queue = new Queue<T>();
    m_nonempty.Reset();
  }

  public T GetMessage()
  {
    T msg = default(T);
    GetMessage(ref msg, -1);
    return msg;
  }

  public bool GetMessage(ref T msg, int timeout)
  {
    // The timeout restarts on each wait, and the loop retries if another reader took the message
    // first. A false result means a wait timed out.
    do {
      m_mutex.WaitOne();
      try {
        if (m_queue.Count > 0) {
          msg = m_queue.Dequeue();
          if (m_queue.Count == 0) m_nonempty.Reset();
          return true; } }
      finally {m_mutex.EnsureReleased(1);}
    } while (m_nonempty.WaitOneWithTimeout(timeout));
    return false;
  }

  public void PutMessage(T msg)
  {
    m_mutex.WaitOne();
    try {
      m_queue.Enqueue(msg);
      m_nonempty.Set(); }
    finally {m_mutex.EnsureReleased(1);}
  }

  public int Count()
  {
    m_mutex.WaitOne();
    try { return m_queue.Count; }
    finally {m_mutex.EnsureReleased(1);}
  }
}

}
