/*
 * Wraps one untyped value in Field1 and passes 2 to the Tag base. ToString prints it as (Parens
 * Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class Parens: Tag
{
   public object Field1;
public Parens( System.Object @as): base (2) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(Parens ", Field1, ")");
  }
}
}
