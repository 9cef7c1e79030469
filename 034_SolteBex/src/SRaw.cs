/*
 * Stores two untyped values, `as` in Field1 and `by` in Field2, and passes 15 to the Tag base.
 * ToString prints them as (SRaw Field1 Field2).
 */
namespace SolteBex {
  using Mpl.Run;

public class SRaw: Tag
{
   public object Field1;
public object Field2;
public SRaw( System.Object @as,  System.Object by): base (15) {
this.Field1 = @as;
this.Field2 = by;
}
  public override string ToString() {
    return DynamicType.MplConcat3(DynamicType.MplConcat3("(SRaw ", Field1, " "), Field2, ")");
  }
}
}
