/*
 * Holds one value of any type and prints it as "(Str value)".
 */
using System;
using Mpl.Run;

namespace Mpl
{
  public class Str
  {
    public object Field1;
    public Str (object b)
    {
      // Stored as given, with no check, so null is accepted.
      Field1 = b;
    }
    public override String ToString() {
      return DynamicType.MplConcat3("(Str ", Field1, ")");
    }
  }
}
