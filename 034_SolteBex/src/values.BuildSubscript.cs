/*
 * Builds an expression tree for a subscripted base. One index becomes a T_SUB1 application and two
 * indices become a T_SUB2 application. If match_range_subscript finds a two-bound range among the
 * indices, the result is a T_MUSUBMATRIX application with row and column bounds instead. An index
 * list that is empty or holds more than two indices throws.
 */
using System.Numerics;
using Mpl;

namespace SolteBex
{
    public partial class values
    {
        public static object build_subscript(object @as, object by)
        {
            if (by == null)
            {
                throw new Mpl.Run.AppException("pattern match exception");
            }
            Mpl.Run.Cons dk = (Mpl.Run.Cons)by;
            object ej = dk.Field2;

            // With exactly one index, a range gives a submatrix whose column bounds are both the
            // literal 1, so a[2..5] becomes MUSUBMATRIX(a, 2, 5, 1, 1).
            if (ej == null)
            {
                object dl = (new Literal(new DorroNia.Id("mc_ORIGIN")));
                object lo, hi;

                if (match_range_subscript(dk.Field1, out lo, out hi))
                {
                    return (new App((new Literal(DorroNia.T_MUSUBMATRIX.singleton)), (new Mpl.Run.Cons(@as, (new Mpl.Run.Cons(lo, (new Mpl.Run.Cons(hi, (new Mpl.Run.Cons((new Literal(new DorroNia.ITok(1))), (new Mpl.Run.Cons((new Literal(new DorroNia.ITok(1))), null))))))))))));
                }
                // A plain single index is passed as predecessor(mc_ORIGIN + index), and mc_ORIGIN
                // itself is passed as the last argument.
                return (new App((new Literal(DorroNia.T_SUB1.singleton)), (new Mpl.Run.Cons(@as, (new Mpl.Run.Cons(predecessor((new App((new Literal(DorroNia.T_PLUS.singleton)), (new Mpl.Run.Cons(dl, (new Mpl.Run.Cons(dk.Field1, null))))))), (new Mpl.Run.Cons(dl, null))))))));
            }
            Mpl.Run.Cons dr = (Mpl.Run.Cons)ej;

            // Three or more indices raise the same exception as an empty list.
            if (dr.Field2 != null)
            {
                throw new Mpl.Run.AppException("pattern match exception");
            }
            object ds = (new Literal(new DorroNia.Id("mc_ORIGIN")));
            object rowLo, rowHi, colLo, colHi;

            if (match_range_subscript(dk.Field1, out rowLo, out rowHi))
            {
                if (match_range_subscript(dr.Field1, out colLo, out colHi))
                {
                    return (new App((new Literal(DorroNia.T_MUSUBMATRIX.singleton)), (new Mpl.Run.Cons(@as, (new Mpl.Run.Cons(rowLo, (new Mpl.Run.Cons(rowHi, (new Mpl.Run.Cons(colLo, (new Mpl.Run.Cons(colHi, null))))))))))));
                }
                // A range paired with a plain index uses that index as both bounds of its
                // dimension, so a[1..3, 4] gives MUSUBMATRIX(a, 1, 3, 4, 4).
                return (new App((new Literal(DorroNia.T_MUSUBMATRIX.singleton)), (new Mpl.Run.Cons(@as, (new Mpl.Run.Cons(rowLo, (new Mpl.Run.Cons(rowHi, (new Mpl.Run.Cons(dr.Field1, (new Mpl.Run.Cons(dr.Field1, null))))))))))));
            }

            if (match_range_subscript(dr.Field1, out colLo, out colHi))
            {
                return (new App((new Literal(DorroNia.T_MUSUBMATRIX.singleton)), (new Mpl.Run.Cons(@as, (new Mpl.Run.Cons(dk.Field1, (new Mpl.Run.Cons(dk.Field1, (new Mpl.Run.Cons(colLo, (new Mpl.Run.Cons(colHi, null))))))))))));
            }
            // When neither index is a range, each one gets the same predecessor(mc_ORIGIN + index)
            // wrapping as in the one-index case.
            return (new App((new Literal(DorroNia.T_SUB2.singleton)), (new Mpl.Run.Cons(@as, (new Mpl.Run.Cons((predecessor((new App((new Literal(DorroNia.T_PLUS.singleton)), (new Mpl.Run.Cons(ds, (new Mpl.Run.Cons(dk.Field1, null)))))))), (new Mpl.Run.Cons((predecessor((new App((new Literal(DorroNia.T_PLUS.singleton)), (new Mpl.Run.Cons(ds, (new Mpl.Run.Cons(dr.Field1, null)))))))), (new Mpl.Run.Cons(ds, null))))))))));
        }

        // A range subscript is an application of the range token literal to exactly two bounds.
        private static bool match_range_subscript(object e, out object lo, out object hi)
        {
            // Both outputs are set to null first, so every false return leaves them null.
            lo = null;
            hi = null;

            // Tag 4 is cast to App, the function must carry tag 0 to be cast to Literal, and that
            // literal's payload must carry tag 27.
            if (((Mpl.Run.Tag)e).m_tag != 4)
            {
                return false;
            }
            App app = (App)e;
            object fn = app.Field1;

            if (((Mpl.Run.Tag)fn).m_tag != 0)
            {
                return false;
            }
            Literal op = (Literal)fn;

            if (((Mpl.Run.Tag)op.Field1).m_tag != 27)
            {
                return false;
            }
            object args = app.Field2;

            // Zero, one, or three or more arguments all report no match.
            if (args == null)
            {
                return false;
            }
            Mpl.Run.Cons first = (Mpl.Run.Cons)args;
            object rest = first.Field2;

            if (rest == null)
            {
                return false;
            }
            Mpl.Run.Cons second = (Mpl.Run.Cons)rest;

            if (second.Field2 != null)
            {
                return false;
            }
            lo = first.Field1;
            hi = second.Field1;
            return true;
        }
    }
}
