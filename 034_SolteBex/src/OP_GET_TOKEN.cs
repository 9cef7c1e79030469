/*
 * A Tag with no fields that passes 5 to its base. The static constructor puts one shared instance
 * in singleton, and ToString returns OP_GET_TOKEN.
 */
namespace SolteBex {
  using Mpl.Run;

public class OP_GET_TOKEN: Tag
{
  public static OP_GET_TOKEN singleton;
public OP_GET_TOKEN(): base (5) {
}
  public override string ToString() {
    return "OP_GET_TOKEN";
  }

  static OP_GET_TOKEN() {
    singleton = new SolteBex.OP_GET_TOKEN();
  }
}
}
