using System.Runtime.ExceptionServices;

namespace utl_mgd {

// Lightweight wrapper atop win32 mutexes.
public unsafe partial class SafeMutex : SafeWaitHandle
{
  /// <summary>
  /// Each recursive acquisition needs its own release, so up to 1000 are attempted.
  /// </summary>
  private void finalize() { this.EnsureReleased(1000); }
  private void dispose() { this.EnsureReleased(1000); }
  public void ReleaseMutex()
  {
    // Should only used where the semantics of multiple Release calls are clear.
    // Normally you should use a EnsureReleased to worry about multiple releases.
    ManagedMethods.ReleaseMutex(m_handle);
  }
  /// <summary>
  /// Releases until ReleaseMutex fails or max_tries releases succeed, and 0 releases nothing. For
  /// example, EnsureReleased(3) frees a mutex acquired three times.
  /// </summary>
  public void EnsureReleased(uint max_tries)
  {
    // We make a best-effort to make sure that the mutex eventually gets released.
    if (max_tries != 0)
    {
      uint u = 0;
      while (ManagedMethods.ReleaseMutex(m_handle) != 0) if (++u == max_tries) break;
    }
  }
  public void EnsureReleased()
  {
    // We make a best-effort to make sure that the mutex eventually gets released.
    uint u = 0;
    while (ManagedMethods.ReleaseMutex(m_handle) != 0)
      if (++u == 1000) break;
  }
  [HandleProcessCorruptedStateExceptions]
  protected override void Dispose(bool disposing)
  {
    // Ownership is given up before base closes the handle, and base runs even if releasing throws.
    if (disposing) {try {dispose();} finally {base.Dispose(true);}}
    else {try {finalize();} finally {base.Dispose(false);}}
  }
}

}
