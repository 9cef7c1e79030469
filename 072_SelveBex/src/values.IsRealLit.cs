#pragma warning disable 164
#pragma warning disable 162
using Mpl.Run;
using MplPrelude;
using DorroNia;
using SolteBex;
using ObriDex;
using BrideTro = EfiSymbolicsMap;
using VelriNix;
using SelveBex;
namespace SelveBex {
using Mpl.Run;
public partial class values {
  // true for a number literal, a parenthesized one, or one operator applied to a single number literal
  public static object isRealLit(object _c1) {
    object tok;
    switch (((Tag)_c1).m_tag) {
    case 0:
      {
        tok = ((SolteBex.Literal)_c1).Field1;
        break;
      }
    case 2:
      {
        SolteBex.Parens parens = (SolteBex.Parens)_c1;
        // Nesting of parentheses is unbounded; each layer recurses once until a non-parenthesized
        // node decides.
        return isRealLit(parens.Field1);
      }
    case 4:
      {
        SolteBex.App app = (SolteBex.App)_c1;
        object op = app.Field1;
        if (((Tag)op).m_tag != 0)
          return null;
        // Tag 120 is the only operator accepted here; any other operator literal makes the whole
        // expression not a plain number.
        if (((Tag)((Literal)op).Field1).m_tag != 120)
          return null;
        object args = app.Field2;
        if (args == null)
          return null;
        // The argument list is a cons chain with null as its end, so a null tail below means
        // exactly one argument.
        Mpl.Run.Cons cell = (Mpl.Run.Cons)args;
        if (cell.Field2 != null)
          return null;
        object arg = cell.Field1;
        if (((Tag)arg).m_tag != 0)
          return null;
        tok = ((SolteBex.Literal)arg).Field1;
        break;
      }
    default:
      // Null is the false result; callers only ever see True.singleton or null.
      return null;
    }
    // Both paths meet here with tok holding a lexer token; only integer, big integer and float
    // tokens count.
    switch (((Tag)tok).m_tag) {
    case 3:
      {
        DorroNia.ITok _d3 = (DorroNia.ITok)tok;
        return Mpl.Run.True.singleton;
      }
    case 4:
      {
        DorroNia.BigITok _d4 = (DorroNia.BigITok)tok;
        return Mpl.Run.True.singleton;
      }
    case 5:
      {
        DorroNia.Float _d5 = (DorroNia.Float)tok;
        return Mpl.Run.True.singleton;
      }
    default:
      return null;
    }
  }
}
}
