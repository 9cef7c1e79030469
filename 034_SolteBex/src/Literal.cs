/*
 * Wraps one untyped value in Field1 and passes 0 to the Tag base. ToString prints it as (Literal
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class Literal: Tag
{
   public object Field1;
public Literal( System.Object @as): base (0) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(Literal ", Field1, ")");
  }
}
}
