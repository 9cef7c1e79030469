/*
 * Wraps one untyped value in Field1 and passes 7 to the Tag base. ToString prints it as
 * (OP_ON_ERROR Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class OP_ON_ERROR: Tag
{
   public object Field1;
public OP_ON_ERROR( System.Object @as): base (7) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(OP_ON_ERROR ", Field1, ")");
  }
}
}
