/*
 * Classifies a term by its tags, returning Prime.singleton or null. derivStyle checks its first
 * argument for null and passes the term to fDerivStyle, which follows applications through their
 * first argument until it reaches a literal.
 */
using SolteBex;
using DorroNia;

namespace SelveBex {

public partial class values {
  public static object fDerivStyle(object @as) {
    int tag = ((Mpl.Run.Tag)@as).m_tag;
    if (tag == 4) {
      SolteBex.App app = (SolteBex.App)@as;
      int headTag = ((Mpl.Run.Tag)app.Field1).m_tag;
      // Heads with tags 1–17 return null before the head is cast to Literal.
      if (headTag >= 1 && headTag <= 17) {
        return null;
      }
      SolteBex.Literal head = (SolteBex.Literal)app.Field1;
      int opTag = ((Mpl.Run.Tag)head.Field1).m_tag;
      // Only head tags 179–183 or above 315 get past this; they recurse into the first argument.
      if ((opTag >= 0 && opTag <= 178) || (opTag >= 184 && opTag <= 315)) {
        return null;
      }
      object args = app.Field2;
      // An empty argument list yields null; otherwise only the first element is followed.
      if (args != null) {
        Mpl.Run.Cons first = (Mpl.Run.Cons)(args);
        return fDerivStyle(first.Field1);
      }
      return null;
    }
    if (tag >= 1 && tag <= 17) {
      return null;
    }
    SolteBex.Literal literal = (SolteBex.Literal)(@as);
    int idTag = ((Mpl.Run.Tag)literal.Field1).m_tag;
    // Prime only for identifier tags 1, 2 or above 315.
    if (idTag == 0 || (idTag >= 3 && idTag <= 315)) {
      return null;
    }
    return Prime.singleton;
  }

  public static object derivStyle(object @as, object term) {
    // term is never inspected when @as is null.
    if ((@as) == null) {
      return null;
    }
    return fDerivStyle(term);
  }
}

}
