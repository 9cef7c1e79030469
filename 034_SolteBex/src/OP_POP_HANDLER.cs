/*
 * A Tag with no fields that passes 9 to its base. The static constructor puts one shared instance
 * in singleton before the class is first used, and ToString returns OP_POP_HANDLER.
 */
namespace SolteBex {
  using Mpl.Run;

public class OP_POP_HANDLER: Tag
{
  public static OP_POP_HANDLER singleton;
public OP_POP_HANDLER(): base (9) {
}
  public override string ToString() {
    return "OP_POP_HANDLER";
  }

  static OP_POP_HANDLER() {
    singleton = new SolteBex.OP_POP_HANDLER();
  }
}
}
