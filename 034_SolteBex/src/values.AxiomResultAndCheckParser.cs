/*
 * Builds small parsers from token matchers, reparses string tokens with the Axiom grammar, and
 * tests grammars. checkParser parses an input and compares the printed result with an expected
 * value, raising an error whose message names the input when parsing fails or the text differs.
 * Tag-based predicates return True or null, with null meaning false.
 */
namespace SolteBex {
  public partial class values {
    /// <summary>
    /// Returns True only for tags 3 and 4, and null for every other tag.
    /// </summary>
    public static object cu(object token) {
      switch (((Mpl.Run.Tag)token).m_tag) {
        case 3:
        case 4:
          return Mpl.Run.True.singleton;
        default:
          return null;
      }
    }
    public static object cv(object arg) {
      return pBind(pMatchIf(am), an);
    }
    public static object cw(object arg) {
      return pMatchTok(DorroNia.T_RPAREN.singleton);
    }
    public static object cx(object arg) {
      return pBind(pMatchIf(ap), aq);
    }
    public static object cy(object arg) {
      object state = arg;
      return pBind(pZeroOrMore(getToken), Mpl.Run.Function.closure<object>(ao, state, 2));
    }
    public static object cz(object token, object arg) {
      object result;
      // Only tag 0 is accepted, and its Field1 text is parsed with the Axiom grammar; any other
      // token raises bad_syntax.
      if (((Mpl.Run.Tag)token).m_tag == 0) {
        DorroNia.STok stringToken = (DorroNia.STok)token;
        result = parseString(DorroNia.Axiom.singleton, stringToken.Field1);
      }
      else {
        result = Mpl.Run.AppException.Raise("bad_syntax");
      }
      return pempty(result);
    }
    public static object checkParser(object grammar, object input, object expectedValue) {
      // Both sides are compared as strings, so an expected 5 matches any result that prints as
      // "5".
      object expected = expectedValue.ToString();
      object parsed;
      try {
        parsed = parseString(grammar, input);
      }
      catch(System.Exception) {
        parsed = Mpl.Run.AppException.Raise(
          (string)ObriDex.values.strcat_l(
            new Mpl.Run.Cons("error parsing ", new Mpl.Run.Cons(input, new Mpl.Run.Cons("; expected ", new Mpl.Run.Cons(expected, null)))))
        );
      }
      object actual = parsed.ToString();
      Mpl.Run.True matches;
      if (!expected.Equals(actual)) {
        matches = null;
      }
      else {
        matches = Mpl.Run.True.singleton;
      }
      if (matches != null) {
        // Null signals success.
        return null;
      }
      return Mpl.Run.AppException.Raise(
        (string)ObriDex.values.strcat_l(
          new Mpl.Run.Cons("parse error parsing ", new Mpl.Run.Cons(input, new Mpl.Run.Cons("; expected: ", new Mpl.Run.Cons(expected, new Mpl.Run.Cons("; got: ", new Mpl.Run.Cons(actual, null))))))
        )
      );
    }
    public static object treat_mc_relations_as_functions(object option) {
      // Tags 2, 3 and 4 give null; all others give True.
      switch (((Mpl.Run.Tag)option).m_tag) {
        case 2:
        case 3:
        case 4:
          return null;
        default:
          return Mpl.Run.True.singleton;
      }
    }
  }
}
