/*
 * Wraps one untyped value in Field1 and passes 16 to the Tag base. ToString prints it as (MV
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class MV: Tag
{
   public object Field1;
public MV( System.Object @as): base (16) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(MV ", Field1, ")");
  }
}
}
