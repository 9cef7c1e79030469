/*
 * Gives each object its own native critical section on demand, looked up in a table keyed by the
 * object under a global mutex. Each record counts Enter and successful TryEnter calls not yet
 * matched by Exit. When the count falls to zero, the section leaves the table and is pooled for
 * the next object. Pooled sections are deleted and freed at process exit or domain unload.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace utl_mgd {

// Implementation of "synchronized" for all CLR objects atop native critical sections.
public class SafeMonitor {
  private class CSecRecord {
    public long csec; public int count;
    public CSecRecord(long c, int cn) { csec = c; count = cn; } }
  private static Hashtable s_csecmap = new Hashtable();
  private static Stack s_csecpool = new Stack();
  private static SafeMutex s_mutex = new SafeMutex("SafeMonitor");
  static SafeMonitor() {
    if (AppDomain.CurrentDomain.IsDefaultAppDomain())
      AppDomain.CurrentDomain.ProcessExit += delegate { on_exit(); };
    else
      AppDomain.CurrentDomain.DomainUnload += delegate { on_exit(); }; }
  private static IntPtr GetCriticalSection(object o, int inc) {
    s_mutex.WaitOne();
    try {
      IntPtr p = IntPtr.Zero;
      // Hashtable lookup uses the object's Equals and GetHashCode, so objects that compare equal
      // share one section.
      CSecRecord csr = s_csecmap[o] as CSecRecord;
      if (csr != null) {
	p = new IntPtr(csr.csec);
	csr.count += inc; }
      else if (s_csecpool.Count == 0) {
	IntPtr q =
	  Marshal.AllocHGlobal(40); // sizeof(_RTL_CRITICAL_SECTION)==40
	p = q;
	ManagedMethods.InitializeCriticalSection(q);
	csr = new CSecRecord(q.ToInt64(), inc);
	s_csecmap[o] = csr; }
      else {
	// Pooled sections are already initialized, so they are reused without
	// InitializeCriticalSection.
	p = new IntPtr((long)s_csecpool.Pop());
	csr = new CSecRecord(p.ToInt64(), inc);
	s_csecmap[o] = csr; }
      // Example: Enter twice, then Exit twice, moves the count 1, 2, 1, 0; only the last Exit
      // returns the section to the pool.
      if (csr.count == 0) {
	s_csecmap.Remove(o);
	s_csecpool.Push(csr.csec); }
      return p; }
    finally {s_mutex.ReleaseMutex();} }
  private static void Free() {
    s_mutex.WaitOne();
    try {
      while (s_csecpool.Count != 0) {
	IntPtr p = new IntPtr((long)s_csecpool.Pop());
	ManagedMethods.DeleteCriticalSection(p);
	Marshal.FreeHGlobal(p); } }
    finally {s_mutex.Free();} }
  private static int on_exit() { Free(); return 0; }
  public static void Enter(object o) {
    IntPtr p = GetCriticalSection(o, 1);
    ManagedMethods.EnterCriticalSection(p); }
  public static bool TryEnter(object o) {
    IntPtr p = GetCriticalSection(o, 1);
    if (ManagedMethods.TryEnterCriticalSection(p) != 0) return true;
    // Undoes the count added above, so a failed TryEnter leaves no trace.
    GetCriticalSection(o, -1);
    return false; }
  public static void Exit(object o) {
    IntPtr p = GetCriticalSection(o, -1);
    ManagedMethods.LeaveCriticalSection(p); }
}

}
