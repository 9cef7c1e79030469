namespace ZalveTo
{
  public class values
  {
    public static void Update() {
    }

    /// <summary>
    /// The runtime runs this once, before values is first used; Update's body is empty.
    /// </summary>
    static values() {
      Update();
    }

    public values() {
    }
  }
}
