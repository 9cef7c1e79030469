namespace utl_mgd {

public unsafe partial class SafeMutex
{
  /// <summary>
  /// The name labels the mutex (ToString); the system mutex itself is unnamed and unowned.
  /// </summary>
  public SafeMutex(string name)
    : base(name, NativeMethods.CreateMutexW(null, 0, null)) { }

  /// <summary>
  /// A nonzero named also gives the name to the system mutex, so every SafeMutex made with that
  /// name shares one lock.
  /// </summary>
  public SafeMutex(string name, int named)
    : base(name, NativeMethods.CreateMutexW(null, 0, named != 0 ? name : null)) { }
}

}
