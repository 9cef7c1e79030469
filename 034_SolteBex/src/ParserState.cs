/*
 * Holds four untyped values, kept in argument order as Field1 to Field4. It has no Tag base and so
 * carries no number. ToString chains four MplConcat3 calls to print (ParserState Field1 Field2
 * Field3 Field4).
 */
namespace SolteBex {
  using Mpl.Run;

public class ParserState
{
   public object Field1;
public object Field2;
public object Field3;
public object Field4;
public ParserState( System.Object @as,  System.Object by,  System.Object dk,  System.Object dl) {
this.Field1 = @as;
this.Field2 = by;
this.Field3 = dk;
this.Field4 = dl;
}
  public override string ToString() {
    return DynamicType.MplConcat3(DynamicType.MplConcat3(DynamicType.MplConcat3(DynamicType.MplConcat3("(ParserState ", Field1, " "), Field2, " "), Field3, " "), Field4, ")");
  }
}
}
