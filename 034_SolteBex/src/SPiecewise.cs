/*
 * Wraps one untyped value in Field1 and passes 8 to the Tag base. ToString prints it as
 * (SPiecewise Field1).
 */
namespace SolteBex {
  using Mpl.Run;

public class SPiecewise: Tag
{
   public object Field1;
public SPiecewise( System.Object @as): base (8) {
this.Field1 = @as;
}
  public override string ToString() {
    return DynamicType.MplConcat3("(SPiecewise ", Field1, ")");
  }
}
}
