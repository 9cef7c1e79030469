/*
 * Wraps one untyped value in Field1 and passes 7 to the Tag base. ToString prints it as (SList
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class SList: Tag
{
   public object Field1;
public SList( System.Object @as): base (7) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(SList ", Field1, ")");
  }
}
}
