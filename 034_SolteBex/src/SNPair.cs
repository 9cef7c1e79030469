/*
 * Stores two untyped values, `as` in Field1 and `by` in Field2, and passes 11 to the Tag base.
 * ToString prints them as (SNPair Field1 Field2).
 */
namespace SolteBex {
  using Mpl.Run;

public class SNPair: Tag
{
   public object Field1;
public object Field2;
public SNPair( System.Object @as,  System.Object by): base (11) {
this.Field1 = @as;
this.Field2 = by;
}
  public override string ToString() {
    return DynamicType.MplConcat3(DynamicType.MplConcat3("(SNPair ", Field1, " "), Field2, ")");
  }
}
}
