/*
 * Wraps one untyped value in Field1 and passes 3 to the Tag base. ToString prints it as (SMat
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class SMat: Tag
{
   public object Field1;
public SMat( System.Object @as): base (3) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(SMat ", Field1, ")");
  }
}
}
