/*
 * Stores two untyped values, `as` in Field1 and `by` in Field2, and passes 2 to the Tag base.
 * ToString prints them as (NO_LED Field1 Field2).
 */
namespace SolteBex {
  using Mpl.Run;

public class NO_LED: Tag
{
   public object Field1;
public object Field2;
public NO_LED( System.Object @as,  System.Object by): base (2) {
this.Field1 = @as;
this.Field2 = by;
}
  public override string ToString() {
    return DynamicType.MplConcat3(DynamicType.MplConcat3("(NO_LED ", Field1, " "), Field2, ")");
  }
}
}
