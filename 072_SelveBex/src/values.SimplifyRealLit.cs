/*
 * Removes enclosing parentheses and turns a minus applied to one numeric literal into the negated
 * literal from SolteBex.values.negative; any other expression comes back unchanged.
 */
using SolteBex;
using DorroNia;

namespace SelveBex
{
public partial class values
{
/// <summary>
/// The operator literal's token tag must equal this value for the application to be folded.
/// </summary>
const int MinusTokenTag = 120;

public static object simplifyRealLit(object t)
  {
    // Each pass peels one Parens layer, so Parens(Parens(x)) reaches x after two passes.
    while (true) {
      object expr = t;
      if (expr is Literal) {
        return t;
      }
      else if (expr is App) {
        App app = (App)expr;
        Literal op = app.Field1 as Literal;
        if (op == null || ((Mpl.Run.Tag)op.Field1).m_tag != MinusTokenTag) {
          return t;
        }
        Mpl.Run.Cons args = app.Field2 as Mpl.Run.Cons;
        // Only an argument list with exactly one element qualifies.
        if (args != null && args.Field2 == null) {
          Literal x = args.Field1 as Literal;
          if (x != null) {
            object tok = x.Field1;
            // Only ITok, BigITok and Float tokens are negated.
            if (tok is ITok) {
              return SolteBex.values.negative(args.Field1);
            }
            else if (tok is BigITok) {
              return SolteBex.values.negative(args.Field1);
            }
            else if (tok is Float) {
              return SolteBex.values.negative(args.Field1);
            }
            else {
              return t;
            }
          }
          else {
            return t;
          }
        }
        else {
          return t;
        }
      }
      else if (expr is Parens) {
        Parens p = (Parens)expr;
        object inner = p.Field1;
        t = inner;
        continue;
      }
      else {
        return t;
      }
    }
  }
}
}
