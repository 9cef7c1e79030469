/*
 * Wraps one untyped value in Field1 and passes 6 to the Tag base. ToString prints it as (SThunk
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class SThunk: Tag
{
   public object Field1;
public SThunk( System.Object @as): base (6) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(SThunk ", Field1, ")");
  }
}
}
