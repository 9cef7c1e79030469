/*
 * Emits formatted output for function applications, XML ranges, expression sequences and
 * evaluate-at point sets. emitMuPadAxiomApply decides from the token's tag whether to write an
 * explicit apply operator or the token itself. emitXMLRange wraps a bound list of two or three
 * expressions in an "ml:range" tag. emitEvalAtSet walks an equation list, collecting left/right
 * pairs before passing them to emitEvalAt.
 */
using Mpl.Run;
namespace SelveBex {
  public partial class values {
    public static object emitMuPadAxiomApply(object format, object function, object token, object args) {
      object isAxiom;
      // For tags 0 to 2, the result of he on the token's Field1 decides the form; tags 3 to 5
      // always use the apply form; any other tag leaves isAxiom null, so the token is written
      // directly.
      switch (((Tag)token).m_tag) {
      case 0:
        isAxiom = he(((DorroNia.STok)token).Field1);
        break;
      case 1:
        isAxiom = he(((DorroNia.Id)token).Field1);
        break;
      case 2:
        isAxiom = he(((DorroNia.LabeledId)token).Field1);
        break;
      case 3:
      case 4:
      case 5:
        isAxiom = True.singleton;
        break;
      default:
        isAxiom = null;
        break;
      }
      // In the apply form the function joins the arguments, so f applied to a and b is written as
      // the apply token followed by (f,a,b).
      if ((isAxiom != null)) {
        return eTwo(emitToken(format, DorroNia.T_OP_APPLY.singleton), emitParenthesized(emitExprsDelimited(format, new Cons(function, args), ",")));
      }
      else {
        return eTwo(emitToken(format, token), emitParenthesized(emitExprsDelimited(format, args, ",")));
      }
    }
    /// <summary>
    /// A list of [a,b] becomes a range over a,b, and [a,b,c] becomes a range holding the sequence
    /// (a,b) followed by c; null, one-element and longer lists raise "illegal range".
    /// </summary>
    public static object emitXMLRange(object bounds) {
      if ((bounds != null)) {
        var first = (Cons)bounds;
        if ((first.Field2 != null)) {
          var second = (Cons)first.Field2;
          if ((second.Field2 == null)) {
            return emitTagged("ml:range", null, emitExprSeq(DorroNia.XML.singleton, bounds));
          }
          var third = (Cons)second.Field2;
          if ((third.Field2 == null)) {
            return emitTagged("ml:range", null, emitSequence(DorroNia.XML.singleton, new Cons(emitTagged("ml:sequence", null, emitExprSeq(DorroNia.XML.singleton, new Cons(first.Field1, new Cons(second.Field1, null)))), new Cons(emitExpr(DorroNia.XML.singleton, third.Field1), null))));
          }
        }
      }
      return AppException.Raise("illegal range");
    }
    public static object emitExprSeq(object format, object exprs) {
      // emitExpr98 is first given the format, and the resulting function is mapped over exprs,
      // joined by that format's delimiter.
      return eDelimitedMap(((Function)emitExpr98).Call_1<object, object>(format), exprs, delimiter(format));
    }
    /// <summary>
    /// pending collects pairs newest first and is reversed once the equations run out, which
    /// restores input order.
    /// </summary>
    public static object emitEvalAtSet(object format, object point, object equations, object pending) {
      if ((equations == null)) {
        return emitEvalAt(format, point, ((Function)MplPrelude.values.reverse).Call_1<object, object>(pending));
      }
      var cell = (Cons)equations;
      var equation = cell.Field1;
      if ((((Tag)equation).m_tag == 4)) {
        var app = (SolteBex.App)equation;
        if ((((Tag)app.Field1).m_tag == 0)) {
          var literal = (SolteBex.Literal)app.Field1;
          var op = ((Tag)literal.Field1).m_tag;
          // Only an application of operator tag 135 or 141 to exactly two operands counts as an
          // equation here; anything else falls through to the "bad_syntax" raise.
          if ((op == 135 || op == 141)) {
            var operands = app.Field2;
            if ((operands != null)) {
              var left = (Cons)operands;
              if ((left.Field2 != null)) {
                var right = (Cons)left.Field2;
                if ((right.Field2 == null)) {
                  var pair = new object[] { left.Field1, right.Field1 };
                  // An equation whose two sides expr_eq reports as equal is dropped instead of
                  // being collected.
                  if ((SolteBex.values.expr_eq(pair[0], pair[1]) != null)) {
                    return emitEvalAtSet(format, point, cell.Field2, pending);
                  }
                  return emitEvalAtSet(format, point, cell.Field2, new Cons(new object[] { pair[0], pair[1] }, pending));
                }
              }
            }
          }
        }
      }
      return AppException.Raise("bad_syntax");
    }
  }
}
