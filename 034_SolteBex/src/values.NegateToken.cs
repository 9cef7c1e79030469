/*
 * Negates a numeric token by its tag: small integers are subtracted from zero, while big-integer
 * and float tokens, held as text, lose or gain a leading minus sign.
 */
using Mpl;
using Mpl.Run;
using MplPrelude;
using DorroNia;
using ObriDex;
using VelriNix;
using McdRun;

namespace SolteBex {
public partial class values
{
  public static object negToken(object @as) {
    var token = @as;
    switch((token as Tag).m_tag) {
      case 3:
        var intToken = (token as ITok);
        // Computed as 0 minus the value, so 7 gives -7 and -7 gives 7.
        return new DorroNia.ITok(MplPrelude.values.SubtractInts(0, intToken.Field1));
      case 4:
        var bigToken = (token as BigITok);
        // A non-null match means the text already starts with a minus, which is dropped, so "-12"
        // becomes "12".
        if(DorroNia.values.stringEqual(DorroNia.values.substr(bigToken.Field1, 0, 1), "-") != null) {
          return new DorroNia.BigITok(DorroNia.values.substr(bigToken.Field1, 1, (bigToken.Field1 as string).Length));
        }
        return new DorroNia.BigITok(("-") + (bigToken.Field1));
      case 5:
        var floatToken = (token as Float);
        if(DorroNia.values.stringEqual(DorroNia.values.substr(floatToken.Field1, 0, 1), "-") != null) {
          return new DorroNia.Float(DorroNia.values.substr(floatToken.Field1, 1, (floatToken.Field1 as string).Length));
        }
        return new DorroNia.Float(("-") + (floatToken.Field1));
      default:
        // Tags other than 3, 4 and 5 are rejected.
        throw new AppException("pattern match exception");
    }
  }
}

} // end of namespace SolteBex
