/*
 * Emits function applications for the MuPad and Axiom targets, where argument lists are Cons
 * chains ending in null. A head whose tag is not 0 is not a Literal and goes to
 * emitGenericFunctionCall. For a Literal head, MuPad dispatches on the tag of the literal's
 * payload: tags 27 and 28 become a two-operand range, and tag 196 may rewrite its middle argument.
 * All other literals go to emitMuPadAxiomApply, which Axiom also uses.
 */
using Mpl;
using Mpl.Run;

namespace SelveBex
{
  using Mpl.Run;
  
  
  public partial class values
  {
    
    public static object emitMuPadApply(object f, object xs)
    {
      // For MuPad, a non-literal head is not called directly: the call is headed by the apply
      // operator, with f placed in front of the original arguments.
      if (((Mpl.Run.Tag)f).m_tag != 0)
      {
        return emitGenericFunctionCall(DorroNia.MuPad.singleton, new SolteBex.Literal(DorroNia.T_OP_APPLY.singleton), new Mpl.Run.Cons(f, xs));
      }
      SolteBex.Literal x0 = (SolteBex.Literal)f;
      switch (((Mpl.Run.Tag)x0.Field1).m_tag)
      {
        case 27:
        case 28:
          // Range tags discard f entirely and keep only the two operands.
          return emitMuPadRange2(xs);
        case 196:
          // Tag 196 is special-cased only with exactly three arguments; any other count falls
          // through to the shared MuPad/Axiom path.
          if (xs != null)
          {
            // The list is walked as x10, x11 and x12, holding the first, second and third
            // arguments.
            Mpl.Run.Cons x10 = (Mpl.Run.Cons)xs;
            object t1 = x10.Field2;
            if (t1 != null)
            {
              Mpl.Run.Cons x11 = (Mpl.Run.Cons)t1;
              object t2 = x11.Field2;
              if (t2 != null)
              {
                Mpl.Run.Cons x12 = (Mpl.Run.Cons)t2;
                if (x12.Field2 == null)
                {
                  object t3 = x11.Field1;
                  object u = null;
                  bool rewritten = false;
                  // When the middle argument is an App headed by a tag-141 Literal, its head is
                  // swapped for an equality literal and its arguments kept; otherwise hd of the
                  // middle argument is emitted instead.
                  if (((Mpl.Run.Tag)t3).m_tag == 4)
                  {
                    SolteBex.App x13 = (SolteBex.App)t3;
                    object t5 = x13.Field1;
                    if (((Mpl.Run.Tag)t5).m_tag == 0)
                    {
                      SolteBex.Literal x14 = (SolteBex.Literal)t5;
                      if (((Mpl.Run.Tag)x14.Field1).m_tag == 141)
                      {
                        u = new SolteBex.App(new SolteBex.Literal(DorroNia.T_EQ.singleton), x13.Field2);
                        rewritten = true;
                      }
                    }
                  }
                  if (!rewritten)
                  {
                    u = hd(x11.Field1);
                  }
                  // The first and third arguments pass through unchanged, and the original head f
                  // is kept.
                  return emitGenericFunctionCall(DorroNia.MuPad.singleton, f, new Mpl.Run.Cons(x10.Field1, new Mpl.Run.Cons(u, new Mpl.Run.Cons(x12.Field1, null))));
                }
              }
            }
          }
          return emitMuPadAxiomApply(DorroNia.MuPad.singleton, f, x0.Field1, xs);
        default:
          return emitMuPadAxiomApply(DorroNia.MuPad.singleton, f, x0.Field1, xs);
      }
    }

    public static object emitAxiomApply(object f, object xs)
    {
      if (((Mpl.Run.Tag)f).m_tag == 0)
      {
        SolteBex.Literal x = (SolteBex.Literal)f;
        return emitMuPadAxiomApply(DorroNia.Axiom.singleton, f, x.Field1, xs);
      }
      // Unlike MuPad, a non-literal Axiom head is emitted directly as the callee, with no apply
      // operator wrapped around it.
      return emitGenericFunctionCall(DorroNia.Axiom.singleton, f, xs);
    }

    public static object emitMuPadRange2(object x)
    {
      if (x != null)
      {
        Mpl.Run.Cons x0 = (Mpl.Run.Cons)x;
        object t0 = x0.Field2;
        if (t0 != null)
        {
          Mpl.Run.Cons x1 = (Mpl.Run.Cons)t0;
          if (x1.Field2 == null)
          {
            // For operands a and b, this emits a, then "..", then b, and emitParenthesized wraps
            // the result.
            return emitParenthesized(SelveBex.values.eThree(SelveBex.values.emitExpr(DorroNia.MuPad.singleton, x0.Field1), SelveBex.values.emitString(".."), SelveBex.values.emitExpr(DorroNia.MuPad.singleton, x1.Field1)));
          }
        }
      }
      // An empty list, a single operand, or three or more operands all end here.
      return Mpl.Run.AppException.Raise("illegal range");
    }
  }
}
