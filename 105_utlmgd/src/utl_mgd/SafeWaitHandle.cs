/*
 * Base for the wait-handle wrappers: it owns a raw Win32 handle, closes it on Dispose or
 * finalization, and offers infinite or timed waits.
 */
using System;
using System.Runtime.ExceptionServices;

namespace utl_mgd {

public abstract unsafe class SafeWaitHandle : IDisposable
{
  private const uint WAIT_TIMEOUT = 258;
  protected string m_name;
  protected void* m_handle;
  protected SafeWaitHandle(string name, void* handle)
    { m_name = name; m_handle = handle; }
  private void finalize() { ManagedMethods.CloseHandle(m_handle); }
  private void dispose() { ManagedMethods.CloseHandle(m_handle); }
  public void WaitOne() { ManagedMethods.WaitForSingleObject(m_handle, 0xFFFFFFFF); }
  /// <summary>
  /// Only WAIT_TIMEOUT yields false; any other result counts as a completed wait. -1 waits forever,
  /// as 0xFFFFFFFF is INFINITE.
  /// </summary>
  public bool WaitOneWithTimeout(int ms)
  {
    if (ms == -1) {ManagedMethods.WaitForSingleObject(m_handle, 0xFFFFFFFF); return true;}
    uint n = ManagedMethods.WaitForSingleObject(m_handle, (uint)ms);
    if (n == WAIT_TIMEOUT) return false;
    return true;
  }
  // Disposes the handle.
  public void Free() { if (this != null) ((IDisposable)this).Dispose(); }
  public void* GetUnmanagedHandle() { return m_handle; }
  public override string ToString() { return m_name; }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose(bool disposing)
  {
    if (disposing) dispose();
    else finalize();
  }
  public void Dispose()
  {
    Dispose(true);
    // Without this, the finalizer would close the already closed handle a second time.
    GC.SuppressFinalize(this);
  }
  ~SafeWaitHandle() { Dispose(false); }
}

}
