/*
 * Wraps one untyped value in Field1 and passes 1 to the Tag base. ToString prints it as (OP_LED
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class OP_LED: Tag
{
   public object Field1;
public OP_LED( System.Object @as): base (1) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(OP_LED ", Field1, ")");
  }
}
}
