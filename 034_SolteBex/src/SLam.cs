/*
 * Stores two untyped values, `as` in Field1 and `by` in Field2, and passes 5 to the Tag base.
 * ToString prints them as (SLam Field1 Field2).
 */
namespace SolteBex {
  using Mpl.Run;

public class SLam: Tag
{
   public object Field1;
public object Field2;
public SLam( System.Object @as,  System.Object by): base (5) {
this.Field1 = @as;
this.Field2 = by;
}
  public override string ToString() {
    return DynamicType.MplConcat3(DynamicType.MplConcat3("(SLam ", Field1, " "), Field2, ")");
  }
}
}
