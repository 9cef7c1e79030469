/*
 * Builds the negation of a symbolic expression and tests two expressions for structural equality.
 * negative pushes the sign into numeric literals or the first factor of a product, cancels an
 * existing unary minus, and otherwise wraps the expression in a unary-minus application. expr_eq
 * walks both trees in step, returning True.singleton on a match and null otherwise. List-like
 * nodes are compared element by element through Seq, so lists of different lengths never match.
 */
using Mpl.Run;
using DorroNia;

namespace SolteBex {
    public partial class values {
        public static object negative(object @as) {
            Literal literal = @as as Literal;
            if (literal != null)
            {
                object token = literal.Field1;
                if (token is ITok || token is BigITok || token is Float)
                    return new Literal(negToken(literal.Field1));
            }
            App app = @as as App;
            if (app != null)
            {
                Literal op = app.Field1 as Literal;
                if (op != null)
                {
                    Mpl.Run.Cons args = (Mpl.Run.Cons)app.Field2;
                    if (op.Field1 is T_MULT)
                    {
                        // An empty product stands for one, so its negation is the literal -1,
                        // computed as 0 - 1.
                        if (args == null)
                            return new Literal(new ITok(MplPrelude.values.SubtractInts(0, 1)));
                        // A product with a single factor is just that factor.
                        if (args.Field2 == null)
                            return negative(args.Field1);
                        // Only the first factor takes the sign: for factors a, b, c the result is
                        // multiply(-a, b*c), with the remaining factors rebuilt as a T_MULT
                        // application.
                        return multiply(negative(args.Field1), new App(new Literal(T_MULT.singleton), args.Field2));
                    }
                    // Double negation cancels, so -(-x) yields x, but only when the unary minus
                    // has exactly one argument.
                    if (op.Field1 is T_UMINUS && args != null && args.Field2 == null)
                        return args.Field1;
                }
            }
            // Any other case, including non-numeric literals, is wrapped as a one-argument
            // T_UMINUS application.
            return new App(new Literal(T_UMINUS.singleton), new Mpl.Run.Cons(@as, null));
        }
        public static object expr_eq(object @as, object by) {
            // Callers test the result against null, since a mismatch returns null rather than a
            // false value.
            if (@as is Literal && by is Literal)
                return tok_eq(((Literal)@as).Field1, ((Literal)by).Field1);
            if (@as is Seq && by is Seq)
            {
                object left = ((Seq)@as).Field1, right = ((Seq)by).Field1;
                // Equal only if both lists end together; if one ends first, the lengths differ.
                if (left == null)
                    return right == null ? True.singleton : (object)null;
                if (right == null)
                    return null;
                Mpl.Run.Cons leftCons = (Mpl.Run.Cons)left, rightCons = (Mpl.Run.Cons)right;
                // Heads are compared first, and the tails only if the heads match, so the walk
                // stops at the first difference.
                return expr_eq(leftCons.Field1, rightCons.Field1) == null ? null : expr_eq(new Seq(leftCons.Field2), new Seq(rightCons.Field2));
            }
            if (@as is SList && by is SList)
                return expr_eq(new Seq(((SList)@as).Field1), new Seq(((SList)by).Field1));
            if (@as is Progn && by is Progn)
                return expr_eq(new Seq(((Progn)@as).Field1), new Seq(((Progn)by).Field1));
            if (@as is Parens && by is Parens)
                return expr_eq(((Parens)@as).Field1, ((Parens)by).Field1);
            if (@as is App && by is App)
                return expr_eq(((App)@as).Field1, ((App)by).Field1) == null ? null : expr_eq(new Seq(((App)@as).Field2), new Seq(((App)by).Field2));
            if (@as is SLam && by is SLam)
                return expr_eq(new Seq(((SLam)@as).Field1), new Seq(((SLam)by).Field1)) == null ? null : expr_eq(((SLam)@as).Field2, ((SLam)by).Field2);
            // Nodes of different kinds, or kinds not handled above, never compare equal.
            if (!(@as is SPiecewise) || !(by is SPiecewise))
                return null;
            object leftCases = ((SPiecewise)@as).Field1, rightCases = ((SPiecewise)by).Field1;
            if (leftCases == null)
                return rightCases == null ? True.singleton : (object)null;
            if (rightCases == null)
                return null;
            Mpl.Run.Cons leftCase = (Mpl.Run.Cons)leftCases, rightCase = (Mpl.Run.Cons)rightCases;
            // Each case is a two-element array; both elements must match before the next case is
            // checked, so case order matters.
            object[] leftPair = (object[])leftCase.Field1;
            object[] rightPair = (object[])rightCase.Field1;
            if ((expr_eq(leftPair[0], rightPair[0]) == null ? null : expr_eq(leftPair[1], rightPair[1])) != null)
                return expr_eq(new SPiecewise(leftCase.Field2), new SPiecewise(rightCase.Field2));
            return null;
        }
    }
}
