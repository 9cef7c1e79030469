/*
 * A Tag with no fields that passes 8 to its base. The static constructor puts one shared instance
 * in singleton, and ToString returns OP_ERROR.
 */
namespace SolteBex {
  using Mpl.Run;

public class OP_ERROR: Tag
{
  public static OP_ERROR singleton;
public OP_ERROR(): base (8) {
}
  public override string ToString() {
    return "OP_ERROR";
  }

  static OP_ERROR() {
    singleton = new SolteBex.OP_ERROR();
  }
}
}
