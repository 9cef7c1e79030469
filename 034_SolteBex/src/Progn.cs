/*
 * Wraps one untyped value in Field1 and passes 9 to the Tag base. ToString prints it as (Progn
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class Progn: Tag
{
   public object Field1;
public Progn( System.Object @as): base (9) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(Progn ", Field1, ")");
  }
}
}
