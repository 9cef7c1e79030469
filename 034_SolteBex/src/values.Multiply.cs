/*
 * Builds product expressions and flattens nested products. When either operand is already a
 * product application, its factor list is spliced with the other operand's factors and handed to
 * multiplyx; otherwise multiply2 builds a plain two-factor node.
 */
using Mpl.Run;
using Mpl;

namespace SolteBex
{
    public partial class values
    {
        const int AppTag = 4;
        const int LiteralTag = 0;
        const int ProductOperatorTag = 117;

        /// <summary>
        /// Returns expr as an App only when its tag is 4 and its head is a Literal whose own tag is
        /// 117; otherwise it returns null, so callers can test for a product.
        /// </summary>
        static App asProductTerm(object expr)
        {
            if (((Tag)expr).m_tag != AppTag) return null;
            App app = (App)expr;
            if (((Tag)app.Field1).m_tag != LiteralTag) return null;
            Literal literal = (Literal)app.Field1;
            if (((Tag)literal.Field1).m_tag != ProductOperatorTag) return null;
            return app;
        }

        public static object multiply(object @as, object by)
        {
            App left = asProductTerm(@as);
            if (left != null)
            {
                App right = asProductTerm(by);
                if (right != null)
                    return multiplyx(MplPrelude.values.concat(new Cons(left.Field2, new Cons(right.Field2, null))));
                // The right operand is wrapped in a one-element list so concat adds it as a single
                // factor: (a*b) times c gives [a,b,c].
                return multiplyx(MplPrelude.values.concat(new Cons(left.Field2, new Cons(new Cons(by, null), null))));
            }
            App other = asProductTerm(by);
            if (other != null)
                return multiplyx(MplPrelude.values.concat(new Cons(new Cons(@as, null), new Cons(other.Field2, null))));
            // Neither operand is a product, so no flattening applies.
            return multiply2(@as, by);
        }

        /// <summary>
        /// The product of two factors as it is written: an App of the T_MULT literal.
        /// </summary>
        public static object multiply2(object @as, object by)
        {
            return new App(new Literal(DorroNia.T_MULT.singleton), new Cons(@as, new Cons(by, null)));
        }
    }
}
