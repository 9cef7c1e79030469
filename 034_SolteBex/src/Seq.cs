/*
 * Wraps one untyped value in Field1 and passes 1 to the Tag base. ToString prints it as (Seq
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class Seq: Tag
{
   public object Field1;
public Seq( System.Object @as): base (1) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(Seq ", Field1, ")");
  }
}
}
