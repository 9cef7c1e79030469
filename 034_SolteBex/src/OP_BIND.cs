/*
 * Wraps one untyped value in Field1 and passes 3 to the Tag base. ToString prints it as (OP_BIND
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class OP_BIND: Tag
{
   public object Field1;
public OP_BIND( System.Object @as): base (3) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(OP_BIND ", Field1, ")");
  }
}
}
