namespace utl_mgd {

public unsafe partial class SafeMutex
{
  /// <summary>
  /// The name labels the mutex (ToString); the mutex itself is unnamed and unowned.
  /// </summary>
  public SafeMutex(string name)
    : base(name, ManagedMethods.CreateMutex(null)) { }

  /// <summary>
  /// With named set the name is also given to the mutex, so every SafeMutex made with that name
  /// shares one lock.
  /// </summary>
  public SafeMutex(string name, bool named)
    : base(name, ManagedMethods.CreateMutex(named ? name : null)) { }

  public SafeMutex(string name, int named)
    : this(name, named != 0) { }
}

}
