/*
 * Plain holder for six untyped values that countForAny gets from emitAndGetState; countForAny
 * returns Field5 from it as the count.
 */
using _utl_mgd = Mpl.Run;
namespace SelveBex
{
  public class EmitterState
  {
    public object Field1;
    public object Field2;
    public object Field3;
    public object Field4;
    public object Field5;
    public object Field6;

    public EmitterState(object field1, object field2, object field3, object field4, object field5, object field6)
    {
      Field1 = field1;
      Field2 = field2;
      Field3 = field3;
      Field4 = field4;
      Field5 = field5;
      Field6 = field6;
    }

    /// <summary>
    /// Joins the fields in order with single spaces, so fields a through f print as (EmitterState a
    /// b c d e f).
    /// </summary>
    public override string ToString()
    {
      return Mpl.Run.DynamicType.MplConcat3(Mpl.Run.DynamicType.MplConcat3(Mpl.Run.DynamicType.MplConcat3(Mpl.Run.DynamicType.MplConcat3(Mpl.Run.DynamicType.MplConcat3(Mpl.Run.DynamicType.MplConcat3("(EmitterState ", Field1, " "), Field2, " "), Field3, " "), Field4, " "), Field5, " "), Field6, ")");
    }

  }
}
