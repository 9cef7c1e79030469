/*
 * Tagged value with runtime tag 1 that carries one payload in Field1; ToString prints it as
 * (OP_EM_RETURN payload).
 */
using _utl_mgd = Mpl.Run;
namespace SelveBex
{
  public class OP_EM_RETURN : Mpl.Run.Tag
  {
    public object Field1;

    public OP_EM_RETURN(object value)
      : base(1)
    {
      Field1 = value;
    }

    public override string ToString()
    {
      return Mpl.Run.DynamicType.MplConcat3("(OP_EM_RETURN ", Field1, ")");
    }

  }
}
