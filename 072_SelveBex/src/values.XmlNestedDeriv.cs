/*
 * Walks down nested derivative applications, adding each layer's order to `by` and taking a style
 * from derivStyle, until it reaches an operand that is not such a layer. It then emits that
 * operand once with the total order, in either Leibniz or prime-applied form.
 */
using Mpl;
using Mpl.Run;

namespace SelveBex
{
public partial class values {
public static object emitXMLNestedDeriv(object @as, object by, object @do, object hq) {
  // Only applications (tag 4) whose head is a literal are unwrapped; any other node ends the
  // recursion and goes to emission.
  if (((Tag)@do).m_tag == 4) {
    var app = (SolteBex.App)@do;
    object head = app.Field1;
    if (((Tag)head).m_tag == 0) {
      var literal = (SolteBex.Literal)head;
      object token = literal.Field1;
      int kind = ((Tag)token).m_tag;
      object args = app.Field2;
      if (kind >= 178 && kind <= 183) {
        if (args != null) {
          var cell = (Cons)args;
          object rest = cell.Field2;
          // Exactly one argument is required; with none or several, the whole application is
          // emitted as the operand.
          if (rest == null) {
            object inner = cell.Field1;
            if (kind == 178) {
              // Tag 178 adds one order and resets the style to null, so the result can still take
              // the Leibniz branch below.
              return emitXMLNestedDeriv(null, MplPrelude.values.AddInts(by, 1), inner, hq);
            }
            object style = derivStyle(@as, inner);
            // Tags 179 to 183 carry their order in the tag itself: 181 gives 3, and 179 adds 1
            // like 178 but keeps a style.
            int order = kind - 178;
            return emitXMLNestedDeriv(style, MplPrelude.values.AddInts(by, order), inner, hq);
          }
        }
      } else if (kind == 184) {
        if (args != null) {
          var first = (Cons)args;
          object rest = first.Field2;
          if (rest != null) {
            var second = (Cons)rest;
            object tail = second.Field2;
            // Tag 184 needs exactly two arguments, the second a literal whose token has tag 3; its
            // Field1 is added to the order, so 0 plus 2 gives 2.
            if (tail == null) {
              object orderArg = second.Field1;
              if (((Tag)orderArg).m_tag == 0) {
                object orderToken = ((SolteBex.Literal)orderArg).Field1;
                if (((Tag)orderToken).m_tag == 3) {
                  var number = (DorroNia.ITok)orderToken;
                  object style = derivStyle(@as, first.Field1);
                  return emitXMLNestedDeriv(style, MplPrelude.values.AddInts(by, number.Field1), first.Field1, hq);
                }
              }
            }
          }
        }
      }
    }
  }

  // The accumulated order is built into an expression once here, after all layers are removed.
  object exprStyle = iExpr(by);
  // Leibniz form needs no style and `hq` a literal with token tag 1 or 2; every other case is
  // prime-applied.
  if (@as == null && ((Tag)hq).m_tag == 0) {
    object varToken = ((SolteBex.Literal)hq).Field1;
    int varKind = ((Tag)varToken).m_tag;
    if (varKind == 1 || varKind == 2) {
      return emitXMLDerivLeibniz(exprStyle, asLam(@do), hq);
    }
  }
  return emitXMLDerivPrimeApplied(exprStyle, @do, hq);
}
}
}
