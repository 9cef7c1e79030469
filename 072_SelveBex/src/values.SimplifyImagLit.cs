/*
 * Rewrites an application of a tag-117 literal to exactly two arguments, one a tag-10 literal,
 * into a T_MULT application of the simplified other argument and the imaginary-unit literal; any
 * other shape comes back unchanged.
 */
using Mpl.Run;

namespace SelveBex
{
    public partial class values
    {
        public static object simplifyImagLit(object @as)
        {
            // Only tag-4 nodes are cast to App below; anything else passes through.
            if (((Tag)@as).m_tag != 4)
                return @as;

            SolteBex.App app = (SolteBex.App)@as;

            if (!isLiteralWithTag(app.Field1, 117))
                return @as;

            object args = app.Field2;
            // The arguments form a null-terminated Cons chain, and these checks admit exactly two
            // elements.
            if (args == null)
                return @as;

            Mpl.Run.Cons first = (Mpl.Run.Cons)args;
            object rest = first.Field2;
            if (rest == null)
                return @as;

            Mpl.Run.Cons second = (Mpl.Run.Cons)rest;
            if (second.Field2 != null)
                return @as;

            object realPart;
            // If both arguments are tag-10 literals, the second is taken as the unit and the first
            // is simplified.
            if (isLiteralWithTag(second.Field1, 10))
                realPart = first.Field1;
            else if (isLiteralWithTag(first.Field1, 10))
                realPart = second.Field1;
            else
                return @as;

            return new SolteBex.App(new SolteBex.Literal(DorroNia.T_MULT.singleton), new Mpl.Run.Cons(simplifyRealLit(realPart), new Mpl.Run.Cons(new SolteBex.Literal(DorroNia.TImagUnit.singleton), null)));
        }

        private static bool isLiteralWithTag(object node, int tag)
        {
            // The tag check comes before the cast, so a non-literal node yields false.
            if (((Tag)node).m_tag != 0)
                return false;

            SolteBex.Literal literal = (SolteBex.Literal)node;
            return ((Tag)literal.Field1).m_tag == tag;
        }
    } // class values
} // namespace SelveBex
