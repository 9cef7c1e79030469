/*
 * Wraps Win32 wait handles and critical sections for managed code. SafeWaitHandle owns a raw
 * handle, waits on it and closes it on Dispose or finalization. SafeMutex first releases any
 * ownership the calling thread still holds, and SafeEvent adds set and reset. SafeMonitor gives
 * any object a lock backed by a native critical section, kept in a shared map with a use count and
 * returned to a pool when no Enter remains unmatched. Pooled sections are deleted when the process
 * exits.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.ExceptionServices;
using System.Runtime.Hosting;
using System.Security.Policy;
using System.Collections;

namespace ManagedUtilities {
public abstract class SafeWaitHandle: IDisposable {

  protected String m_name;

  unsafe protected void * m_handle;

  unsafe protected SafeWaitHandle(String name, void * h) {
    m_name = name;
    m_handle = h;
  }

 /// <summary>
 /// Finalization and Dispose both close the handle; Dispose suppresses finalization so the handle
 /// is closed only once on that path.
 /// </summary>
 [HandleProcessCorruptedStateExceptions]
  ~SafeWaitHandle() {
    Dispose(false);
  }

  unsafe private void ReleaseHandleOnFinalize() {
    Native.CloseHandle(m_handle);
  }

  unsafe private void ReleaseHandleOnDispose() {
    Native.CloseHandle(m_handle);
  }

  unsafe public void WaitOne() {
    // uint.MaxValue is the Win32 INFINITE timeout, so this blocks until the handle is signaled.
    Native.WaitForSingleObject(m_handle, uint.MaxValue);
  }

  unsafe public Boolean WaitOneWithTimeout(int millis) {

    // -1 waits without limit; after that, any wait result other than a timeout returns true.
    if (millis == -1) {
      Native.WaitForSingleObject(m_handle, uint.MaxValue);
      return true;
    }

    // 258 is WAIT_TIMEOUT
    if (258 == Native.WaitForSingleObject(m_handle, (uint)millis)) {
      return false;
    }

    return true;
  }

  public void Free() {
    if (this != null) {
      Dispose();
    }
  }

  unsafe public void * GetUnmanagedHandle() {
    return m_handle;
  }

  public override String ToString() {
    return m_name;
  }

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean b) {
    if (b) {
      ReleaseHandleOnDispose();
    } else {
      ReleaseHandleOnFinalize();
    }
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

}


public partial class SafeMutex: SafeWaitHandle {

  unsafe public void ReleaseMutex() {
    Native.ReleaseMutex(m_handle);
  }

  /// <summary>
  /// ReleaseMutex returns nonzero only while the calling thread still owns the mutex, so this
  /// undoes up to max_tries nested acquisitions, and zero tries does nothing. Example: after three
  /// WaitOne calls with max_tries 4, three releases succeed and the fourth call fails and ends the
  /// loop.
  /// </summary>
  unsafe public void EnsureReleased(uint max_tries) {
    uint tries = 0;
    if (max_tries == 0) 
      return;

    while (Native.ReleaseMutex(m_handle) != 0) {
      tries++;
      if (tries == max_tries) 
	break;
    }
  }

  /// <summary>
  /// Same loop, capped at 1000 releases.
  /// </summary>
  unsafe public void EnsureReleased() {
    uint tries = 0;
    while (Native.ReleaseMutex(m_handle) != 0) {
      tries++;
      if (tries == 1000) 
	break;
    }
  }

  /// <summary>
  /// Releases any ownership this thread holds before the handle is closed; the finally still closes
  /// it if releasing throws.
  /// </summary>
  [HandleProcessCorruptedStateExceptions]
  protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean b) {
    if (b) {
      try  {
	EnsureReleased();
      }
      finally {
        base.Dispose(true);
      }
    }
    else {
      try {
	EnsureReleased();
      }
      finally {
	base.Dispose(false);
      }
    }
  }
}




public partial class SafeEvent: SafeWaitHandle {

  unsafe public void Set() {
    Native.SetEvent(m_handle);
  }

  unsafe public void Reset() {
    Native.ResetEvent(m_handle);
  }

}



public class SafeMonitor {

  /// <summary>
  /// csec points to the native critical section; count is how many Enter calls on the object,
  /// including ones still waiting, are not yet matched by Exit.
  /// </summary>
  private class CSecRecord {
    public IntPtr csec;
    public int count;
    public CSecRecord(IntPtr c, int cn) {
      csec = c;
      count = cn;
    }
  }

  private static Hashtable s_csecmap;
  private static Stack s_csecpool;
  private static SafeMutex s_mutex;

  /// <summary>
  /// Under s_mutex, finds or creates the record for o and adds inc to its count, taking a section
  /// from the pool before allocating and initializing a new one. When the count reaches zero the
  /// record is removed and its section pushed back to the pool, while the pointer is still
  /// returned. The Hashtable compares keys with Equals and GetHashCode, so equal objects share one
  /// section.
  /// </summary>
  unsafe private static Native._RTL_CRITICAL_SECTION * GetCriticalSection(Object o, int inc) {
    s_mutex.WaitOne();
    try {
      Native._RTL_CRITICAL_SECTION * cs = null;
      CSecRecord r = s_csecmap[o] as CSecRecord;
      if (r != null) {
	cs = (Native._RTL_CRITICAL_SECTION *)r.csec;
	r.count = r.count + inc;
      } else {
	if (s_csecpool.Count == 0) {
	  Native._RTL_CRITICAL_SECTION * c = (Native._RTL_CRITICAL_SECTION *)Native.AllocNativeObject(40);
	  cs = c;
	  
	  Native.InitializeCriticalSection(c);
	  r = new CSecRecord((IntPtr)c, inc);
	  s_csecmap[o] = r;
	} else {
	  cs = (Native._RTL_CRITICAL_SECTION *)(IntPtr)s_csecpool.Pop();
	  r = new CSecRecord((IntPtr)cs, inc);
	  s_csecmap[o] = r;
	}
      }
      if (r.count == 0) {
	s_csecmap.Remove(o);
	s_csecpool.Push(r.csec);
      }

      Native._RTL_CRITICAL_SECTION * ret = cs;
      return ret;
    }
    finally {
      s_mutex.ReleaseMutex();
    }
  }

  unsafe private static void Free() {
    s_mutex.WaitOne();
    try {
      while (s_csecpool.Count != 0) {
	Native._RTL_CRITICAL_SECTION * c = (Native._RTL_CRITICAL_SECTION *)(IntPtr)s_csecpool.Pop();
	Native.DeleteCriticalSection(c);
	Native._RTL_CRITICAL_SECTION * cc = c;
	Native.FreeNativeObject((Native._RTL_CRITICAL_SECTION *)cc);
      }
    }
    finally {
      s_mutex.Free();
    }
  }


  unsafe private static Int32 on_exit() {
    Free();
    return 0;
  }


 unsafe static SafeMonitor() {
   // construct static class objects 
   s_csecmap = new Hashtable();
   s_csecpool = new Stack();
   s_mutex = new SafeMutex("SafeMonitor");
   
   // Registers on_exit so pooled critical sections are deleted and freed at process exit.
   Native._onexit_m(&on_exit);
 }

  unsafe public static void Enter(Object o) {
    // Example: A enters (count 1), B blocks in Enter (count 2), A exits (1), B exits (0, section
    // pooled).
    Native._RTL_CRITICAL_SECTION * cs = GetCriticalSection(o, 1);
    Native.EnterCriticalSection(cs);
  }

  unsafe public static Boolean TryEnter(Object o) {
    Native._RTL_CRITICAL_SECTION * cs = GetCriticalSection(o, 1);
    if (0 != Native.TryEnterCriticalSection(cs)) {
      return true;
    } else {
      // Undoes the increment made above, since a failed TryEnter leaves nothing for Exit to match.
      cs = GetCriticalSection(o, -1);
      return false;
    }
  }

  unsafe public static void Exit(Object o) {
    Native._RTL_CRITICAL_SECTION * cs = GetCriticalSection(o, -1);
    Native.LeaveCriticalSection(cs);
  }



}
}
