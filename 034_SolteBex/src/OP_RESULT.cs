/*
 * Wraps one untyped value in Field1 and passes 4 to the Tag base. ToString prints it as (OP_RESULT
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class OP_RESULT: Tag
{
   public object Field1;
public OP_RESULT( System.Object @as): base (4) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(OP_RESULT ", Field1, ")");
  }
}
}
