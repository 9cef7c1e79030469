/*
 * Tagged value with runtime tag 0 that carries one payload in Field1; ToString prints it as
 * (OP_EM_BIND payload).
 */
using _utl_mgd = Mpl.Run;
namespace SelveBex
{
  public class OP_EM_BIND : Mpl.Run.Tag
  {
    public object Field1;

    public OP_EM_BIND(object value)
      : base(0)
    {
      Field1 = value;
    }

    public override string ToString()
    {
      return Mpl.Run.DynamicType.MplConcat3("(OP_EM_BIND ", Field1, ")");
    }

  }
}
