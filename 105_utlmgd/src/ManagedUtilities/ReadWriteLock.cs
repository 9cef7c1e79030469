/*
 * Builds a reader-writer lock from two mutexes, a reader count and an event, and adds a helper
 * that runs a Function on a background thread. Readers pass briefly through the write mutex, so a
 * waiting or active writer blocks new readers. The event is set whenever the count is zero. A
 * writer holds the write mutex and waits for that event.
 */
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Runtime.Hosting;
using System.Security.Policy;

namespace ManagedUtilities {
public class SafeReadWriteLock {

  private SafeMutex m_write_lock;
  private SafeMutex m_reader_count_lock;
  private int m_reader_count;
  private SafeEvent m_no_readers;

  public SafeReadWriteLock() {
      m_write_lock = new SafeMutex("SafeReadWriteLock:write");
      m_reader_count_lock = new SafeMutex("SafeReadWriteLock:rcount");
      m_reader_count = 0;
      m_no_readers = new SafeEvent("SafeReadWriteLock:no readers");
      m_no_readers.Set();
  }

  public void WaitReadLock() {
      m_write_lock.WaitOne();
      m_reader_count_lock.WaitOne();
      try {
	  int rc;
	  rc = m_reader_count + 1;
	  m_reader_count = rc;

	  // Only the first reader resets the event, and only the last one, in ReleaseReadLock, sets it
	  // again.
	  if (rc == 1) {
	      m_no_readers.Reset();
	  }
      }
      finally {
	  m_reader_count_lock.ReleaseMutex();
	  m_write_lock.ReleaseMutex();
      }
  }

  public void ReleaseReadLock() {
      m_reader_count_lock.WaitOne();
      try {
	  int rc;
	  rc = m_reader_count - 1;
	  m_reader_count = rc;

	  if (rc == 0) {
	      m_no_readers.Set();
	  }
      }
      finally {
	  m_reader_count_lock.ReleaseMutex();
      }
  }

  public void WaitWriteLock() {
    m_write_lock.WaitOne();
    m_no_readers.WaitOne();
  }

  public void ReleaseWriteLock() {
    m_write_lock.ReleaseMutex();
  }

}

public abstract class ThreadingUtils {
  

 public static void Spawn(Function f) {
   VFunc v = new VFunc(f);
   Thread t = new Thread(new ThreadStart(v.Invoke));
   t.IsBackground = true;
   t.Start();
 }

}

}
