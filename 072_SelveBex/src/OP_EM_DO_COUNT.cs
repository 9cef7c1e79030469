/*
 * Tagged value with runtime tag 4 that carries one payload in Field1; ToString prints it as
 * (OP_EM_DO_COUNT payload).
 */
using _utl_mgd = Mpl.Run;
namespace SelveBex
{
  public class OP_EM_DO_COUNT : Mpl.Run.Tag
  {
    public object Field1;

    public OP_EM_DO_COUNT(object value)
      : base(4)
    {
      Field1 = value;
    }

    public override string ToString()
    {
      return Mpl.Run.DynamicType.MplConcat3("(OP_EM_DO_COUNT ", Field1, ")");
    }

  }
}
