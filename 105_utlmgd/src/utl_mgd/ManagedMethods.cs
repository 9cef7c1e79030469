using System;
using System.Collections.Generic;
using System.Threading;

namespace utl_mgd {

// The wait-handle and critical-section calls of NativeMethods, done with .NET's own primitives so
// that the handles also work where kernel32 is absent (Mono). A handle is a number that names a
// Mutex or ManualResetEvent in a table; a critical section's address names a monitor object.
internal static unsafe class ManagedMethods
{
  private static readonly Dictionary<long, object> s_objects = new Dictionary<long, object>();
  private static long s_next = 1;
  private static readonly Dictionary<string, Mutex> s_named = new Dictionary<string, Mutex>();

  private static void* Add(object o)
  {
    lock (s_objects) { long h = s_next++; s_objects[h] = o; return (void*)h; }
  }

  private static object Get(void* handle)
  {
    lock (s_objects) { object o; s_objects.TryGetValue((long)handle, out o); return o; }
  }

  private static object Get(IntPtr p) { return Get((void*)p); }

  /// <summary>
  /// Every handle made with the same non-null name shares one mutex, which stays open.
  /// </summary>
  internal static void* CreateMutex(string name)
  {
    if (name == null) return Add(new Mutex(false));
    lock (s_named) {
      Mutex m;
      if (!s_named.TryGetValue(name, out m)) { m = new Mutex(false); s_named[name] = m; }
      return Add(m); }
  }

  internal static void* CreateEventW(void* eventAttributes, int manualReset, int initialState, string name)
  {
    if (manualReset != 0) return Add(new ManualResetEvent(initialState != 0));
    return Add(new AutoResetEvent(initialState != 0));
  }

  internal static int CloseHandle(void* handle)
  {
    object o;
    lock (s_objects) { if (!s_objects.TryGetValue((long)handle, out o)) return 0; s_objects.Remove((long)handle); }
    lock (s_named) { if (s_named.ContainsValue(o as Mutex)) return 1; }
    ((IDisposable)o).Dispose();
    return 1;
  }

  /// <summary>
  /// 0 (WAIT_OBJECT_0) when signalled or acquired, 258 (WAIT_TIMEOUT) when the time ran out.
  /// </summary>
  internal static uint WaitForSingleObject(void* handle, uint milliseconds)
  {
    WaitHandle h = (WaitHandle)Get(handle);
    int ms = milliseconds == 0xFFFFFFFF ? Timeout.Infinite : (int)Math.Min(milliseconds, int.MaxValue);
    try { return h.WaitOne(ms) ? 0u : 258u; }
    catch (AbandonedMutexException) { return 0x80; }
  }

  /// <summary>
  /// Nonzero while the calling thread still owned the mutex; zero once it owns it no longer.
  /// </summary>
  internal static int ReleaseMutex(void* handle)
  {
    try { ((Mutex)Get(handle)).ReleaseMutex(); return 1; }
    catch (ApplicationException) { return 0; }
  }

  internal static int SetEvent(void* handle) { return ((EventWaitHandle)Get(handle)).Set() ? 1 : 0; }

  internal static int ResetEvent(void* handle) { return ((EventWaitHandle)Get(handle)).Reset() ? 1 : 0; }

  internal static void InitializeCriticalSection(IntPtr criticalSection)
  {
    lock (s_objects) { s_objects[(long)criticalSection] = new object(); }
  }

  internal static void DeleteCriticalSection(IntPtr criticalSection)
  {
    lock (s_objects) { s_objects.Remove((long)criticalSection); }
  }

  internal static void EnterCriticalSection(IntPtr criticalSection) { Monitor.Enter(Get(criticalSection)); }

  internal static int TryEnterCriticalSection(IntPtr criticalSection) { return Monitor.TryEnter(Get(criticalSection)) ? 1 : 0; }

  internal static void LeaveCriticalSection(IntPtr criticalSection) { Monitor.Exit(Get(criticalSection)); }
}

}
