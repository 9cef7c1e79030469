/*
 * Stores two untyped values, `as` in Field1 and `by` in Field2, and passes 13 to the Tag base.
 * ToString prints them as (SVec1 Field1 Field2).
 */
namespace SolteBex {
  using Mpl.Run;

public class SVec1: Tag
{
   public object Field1;
public object Field2;
public SVec1( System.Object @as,  System.Object by): base (13) {
this.Field1 = @as;
this.Field2 = by;
}
  public override string ToString() {
    return DynamicType.MplConcat3(DynamicType.MplConcat3("(SVec1 ", Field1, " "), Field2, ")");
  }
}
}
