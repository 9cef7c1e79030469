namespace utl_mgd {

// Lightweight wrapper atop win32 events.
public unsafe partial class SafeEvent : SafeWaitHandle
{
  /// <summary>
  /// The results of SetEvent and ResetEvent are ignored.
  /// </summary>
  public void Set() { ManagedMethods.SetEvent(m_handle); }
  public void Reset() { ManagedMethods.ResetEvent(m_handle); }
}

}
