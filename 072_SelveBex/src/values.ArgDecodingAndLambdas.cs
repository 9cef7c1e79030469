/*
 * Helpers over tagged terms. decodeValArg unpacks one application shape into a two-item list.
 * gensymFor builds a fresh literal name from a header and a counter. asLam and fixLambda turn any
 * term into a lambda with one parameter named mk_x. fixLambda handles SLam (tag 5) and NLam (tag
 * 10) directly and sends every other shape through asLam first.
 */
using System;


namespace SelveBex
{
    public partial class values
    {

        ///<summary>decodeValArg :: value -> (value , value)</summary>
        public static System.Object decodeValArg(System.Object _as) {
          // Accepts only an App (tag 4) whose head is a Literal (tag 0) wrapping tag 135 and whose
          // argument list holds exactly two items.
          if (((Mpl.Run.Tag)(_as)).m_tag != 4) {
            throw new Mpl.Run.AppException("pattern match exception");
          }

          SolteBex.App app = ((SolteBex.App)(_as));

          System.Object head = app.Field1;
          if (((Mpl.Run.Tag)(head)).m_tag != 0) {
            throw new Mpl.Run.AppException("pattern match exception");
          }

          SolteBex.Literal literal = ((SolteBex.Literal)(head));
          if (((Mpl.Run.Tag)literal.Field1).m_tag != 135) {
            throw new Mpl.Run.AppException("pattern match exception");
          }

          // Field2 is a null-terminated Cons chain, and these nested checks require exactly two
          // cells. For example, [a, b] returns Cons(a, Cons(b, null)), while [a] or [a, b, c] fall
          // through to the throw below.
          if (app.Field2 != null) {

            Mpl.Run.Cons first = ((Mpl.Run.Cons)(app.Field2));
            if (first.Field2 != null) {

              Mpl.Run.Cons second = ((Mpl.Run.Cons)(first.Field2));
              if (second.Field2 == null) {
                return (new Mpl.Run.Cons(
                      first.Field1,
                      (new Mpl.Run.Cons(
                        second.Field1,
                        null)))
                    );
              }

            }

          }
          throw new Mpl.Run.AppException("pattern match exception");
        }


        ///<summary>gensymFor :: value -> string -> value</summary>
        public static System.Object gensymFor(System.Object defs, System.Object hdr) {

          // Candidates join hdr with the text of i, starting at 0 and rising by one per pass.
          System.Object i = 0;
          // The loop has no upper bound and ends only when freeOf returns non-null for a
          // candidate.
          while (true) {

            System.Object r = new SolteBex.Literal(new DorroNia.Id(ObriDex.values.strcat_l(new Mpl.Run.Cons(
                    hdr,
                    (new Mpl.Run.Cons(
                      ((Mpl.Run.Function)ObriDex.values.int_to_str).Call_1<System.Object,System.Object>(i),
                      null)))
                  )));

            // A non-null result from freeOf counts as acceptance of r.
            if (SolteBex.values.freeOf(r,defs) != null) {
              return r;
            }

            i = MplPrelude.values.AddInts(i,1);
          }

        }


        ///<summary>asLam :: value -> value</summary>
        public static System.Object asLam(System.Object _as) {

          if (((Mpl.Run.Tag)(_as)).m_tag == 5) {

            SolteBex.SLam lam = ((SolteBex.SLam)(_as));

            if (lam.Field1 != null) {

                // Only an SLam with exactly one parameter is returned unchanged. Any other term t
                // is expanded to SLam([mc_x], App(t, [mc_x])), so the result always has one
                // parameter.
                if (((Mpl.Run.Cons)(lam.Field1)).Field2 == null) {
                  return _as;
                }

            }
          }

          System.Object x = new SolteBex.Literal(new DorroNia.Id("mc_x"));
          return new SolteBex.SLam(
              new Mpl.Run.Cons(
                x,
                null),
              new SolteBex.App(
                _as,
                new Mpl.Run.Cons(
                  x,
                  null))
            );
        }


        ///<summary>fixLambda :: value -> value -> value</summary>
        public static System.Object fixLambda(System.Object _as, System.Object mk_x) {

          switch(((Mpl.Run.Tag)(_as)).m_tag) {
            case 5 :
              {
                SolteBex.SLam slam = ((SolteBex.SLam)(_as));
                if (slam.Field1 != null) {

                    Mpl.Run.Cons vars = ((Mpl.Run.Cons)(slam.Field1));
                    if (vars.Field2 == null) {
                      // Renames the single parameter to mk_x by having betaReduce put mk_x in
                      // place of the old variable throughout the body.
                      return new SolteBex.SLam(
                          new Mpl.Run.Cons(
                            mk_x,
                            null),
                          SolteBex.values.betaReduce(vars.Field1,mk_x,slam.Field2)
                        );
                    }

                }
              }
              break;
            case 10 :
              {
                SolteBex.NLam nlam = ((SolteBex.NLam)(_as));
                if (nlam.Field2 != null) {

                    if (((Mpl.Run.Cons)(nlam.Field2)).Field2 == null) {
                      // An NLam whose Field2 holds one item keeps Field1 and replaces that item
                      // with mk_x.
                      return new SolteBex.NLam(
                          nlam.Field1,
                          new Mpl.Run.Cons(
                            mk_x,
                            null)
                        );
                    }

                }
              }
              break;
          }

          // asLam always yields a one-parameter SLam, so this recursive call returns from case 5
          // and recurses no further.
          return fixLambda(asLam(_as), mk_x);
        }


    }
}
