namespace utl_mgd {

public unsafe partial class SafeEvent
{
  /// <summary>
  /// A manual-reset event that starts unsignalled; it stays set until Reset.
  /// </summary>
  public SafeEvent(string name)
    : base(name, ManagedMethods.CreateEventW(null, 1, 0, null)) { }
}

}
