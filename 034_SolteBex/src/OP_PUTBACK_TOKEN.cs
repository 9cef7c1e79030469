/*
 * Wraps one untyped value in Field1 and passes 6 to the Tag base. ToString prints it as
 * (OP_PUTBACK_TOKEN Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class OP_PUTBACK_TOKEN: Tag
{
   public object Field1;
public OP_PUTBACK_TOKEN( System.Object @as): base (6) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(OP_PUTBACK_TOKEN ", Field1, ")");
  }
}
}
