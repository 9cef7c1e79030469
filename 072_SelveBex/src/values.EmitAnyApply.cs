/*
 * Rewrites an operator application into the form a given target expects, then hands it on to be
 * emitted. emitAnyApply takes the target (@as), the operator expression (by) and the argument list
 * (@do). @do is a Cons chain linked through Field2, with each argument in Field1. When the
 * operator is a literal token, the method matches that token, checks the argument count and often
 * the target, and builds new App nodes or argument lists. Rewritten forms go back through
 * emitAnyApply or emitExpr, and anything unmatched goes to emitAnyDefaultApply unchanged; targets
 * are compared by reference with the XML, MuPad and Axiom singletons.
 */
namespace SelveBex {
    using nat = System.UInt32;

    using varid = System.String;

    using exprseq = Mpl.Run.Cons;
    /* exprseq := [expr] */

    public partial class values {
        public static object
        emitAnyApply(object @as, object by, object @do) {
            // Counts cells by following Field2 until the value is no longer a Cons, so null or a
            // non-list gives 0 and a one-argument list gives 1.
            int count(object list) {
                int n = 0;
                for (var c = list as exprseq; c != null; c = c.Field2 as exprseq) {
                    n++;
                }
                return n;
            }
            // Returns the n-th argument, zero-based, by stepping n links. Callers compare the
            // arity first, because an index past the end leaves c null before c.Field1 is read.
            object item(object list, int n) {
                var c = (exprseq)list;
                for (; n > 0; n--) {
                    c = (exprseq)c.Field2;
                }
                return c.Field1;
            }
            // True only for a literal whose token is an ITok holding n. The test uses
            // object.Equals with n boxed as an int.
            bool isInt(object e, int n) =>
                e is SolteBex.Literal lit &&
                lit.Field1 is DorroNia.ITok itok &&
                object.Equals(itok.Field1, n);

            // A non-literal operator has no token to match, so it goes straight to the default
            // emitter.
            var op = by as SolteBex.Literal;
            if (op == null) {
                return emitAnyDefaultApply(@as, by, @do);
            }
            object tok = op.Field1;
            // Most rules below compare arity before indexing with item, so item never runs past
            // the end of @do.
            int arity = count(@do);
            bool xml = @as == DorroNia.XML.singleton;

            // For XML, a conjunction of two comparisons that share an operand becomes one chained
            // comparison; for example, a < b and b <= c becomes (a < b) <= c.
            if (tok is DorroNia.T_AND) {
                if (arity != 2) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                var left = item(@do, 0) as SolteBex.App;
                var right = item(@do, 1) as SolteBex.App;
                var leftOp = left?.Field1 as SolteBex.Literal;
                var rightOp = right?.Field1 as SolteBex.Literal;
                // Each side must be an App with a literal operator and exactly two operands, and
                // the target must be XML; otherwise the AND is emitted as is.
                if (leftOp == null || rightOp == null ||
                    count(left.Field2) != 2 || count(right.Field2) != 2 || !xml) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                // Both operators must point the same way, either both from {>, >=} or both from
                // {<, <=}. A mix such as a < b and b > c is not chained. tok_in signals membership
                // with a non-null result.
                bool bothGreater =
                    SolteBex.values.tok_in(leftOp.Field1, new exprseq(DorroNia.T_GT.singleton,
                                                     new exprseq(DorroNia.T_GTEQ.singleton, null))) != null &&
                    SolteBex.values.tok_in(rightOp.Field1, new exprseq(DorroNia.T_GT.singleton,
                                                     new exprseq(DorroNia.T_GTEQ.singleton, null))) != null;
                bool bothLess =
                    SolteBex.values.tok_in(leftOp.Field1, new exprseq(DorroNia.T_LT.singleton,
                                                     new exprseq(DorroNia.T_LTEQ.singleton, null))) != null &&
                    SolteBex.values.tok_in(rightOp.Field1, new exprseq(DorroNia.T_LT.singleton,
                                                     new exprseq(DorroNia.T_LTEQ.singleton, null))) != null;
                // Both operators must also give a non-null is_log_op result against the XML
                // target, in addition to passing the direction test.
                if (is_log_op(DorroNia.XML.singleton, leftOp.Field1) != null &&
                    is_log_op(DorroNia.XML.singleton, rightOp.Field1) != null &&
                    (bothGreater || bothLess)) {
                    object x1 = item(left.Field2, 0), y1 = item(left.Field2, 1);
                    object x2 = item(right.Field2, 0), y2 = item(right.Field2, 1);
                    // Case y1 = x2: x1 op1 y1 and y1 op2 y2 nests the left comparison as the first
                    // operand of the right operator, keeping x1, y1, y2 in reading order.
                    if (SolteBex.values.expr_eq(y1, x2) != null) {
                        return emitExpr(DorroNia.XML.singleton,
                            new SolteBex.App(new SolteBex.Literal(rightOp.Field1),
                                new exprseq(new SolteBex.App(new SolteBex.Literal(leftOp.Field1),
                                                new exprseq(x1, new exprseq(y1, null))),
                                new exprseq(y2, null))));
                    }
                    // Case y2 = x1, where the right comparison leads into the left one: x2 op2 x1
                    // and x1 op1 y1 becomes (x2 op2 x1) op1 y1.
                    if (SolteBex.values.expr_eq(y2, x1) != null) {
                        return emitExpr(DorroNia.XML.singleton,
                            new SolteBex.App(new SolteBex.Literal(leftOp.Field1),
                                new exprseq(new SolteBex.App(new SolteBex.Literal(rightOp.Field1),
                                                new exprseq(x2, new exprseq(x1, null))),
                                new exprseq(y1, null))));
                    }
                }
                // When no operand is shared, the AND is passed on with a fresh T_AND literal and
                // the original arguments.
                return emitAnyDefaultApply(DorroNia.XML.singleton,
                    new SolteBex.Literal(DorroNia.T_AND.singleton), @do);
            }

            // For XML, a power whose exponent is the integer 1 after stripParens is emitted as its
            // base alone, so x^(1) becomes x. Other powers are passed on with the stripped
            // exponent and the base untouched.
            if (tok is DorroNia.T_POW) {
                if (arity != 2 || !xml) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                var exponent = stripParens(item(@do, 1));
                if (isInt(exponent, 1)) {
                    return emitExpr(DorroNia.XML.singleton, item(@do, 0));
                }
                return emitAnyDefaultApply(DorroNia.XML.singleton,
                    new SolteBex.Literal(DorroNia.T_POW.singleton),
                    new exprseq(item(@do, 0), new exprseq(exponent, null)));
            }

            // For XML, the single square-root argument loses its outer parentheses.
            if (tok is DorroNia.T_SQRT) {
                if (arity != 1 || !xml) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                return emitAnyDefaultApply(DorroNia.XML.singleton,
                    new SolteBex.Literal(DorroNia.T_SQRT.singleton),
                    new exprseq(stripParens(item(@do, 0)), null));
            }

            // An nth root with index literal 2 becomes a square-root App sent through emitExpr.
            // The index is tested without stripParens, so a parenthesised 2 takes the general
            // path, where only the radicand is stripped.
            if (tok is DorroNia.T_NTHROOT) {
                if (arity != 2 || !xml) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                if (isInt(item(@do, 1), 2)) {
                    return emitExpr(DorroNia.XML.singleton,
                        new SolteBex.App(new SolteBex.Literal(DorroNia.T_SQRT.singleton),
                            new exprseq(item(@do, 0), null)));
                }
                return emitAnyDefaultApply(DorroNia.XML.singleton,
                    new SolteBex.Literal(DorroNia.T_NTHROOT.singleton),
                    new exprseq(stripParens(item(@do, 0)), new exprseq(item(@do, 1), null)));
            }

            // For XML, both numerator and denominator are stripped of outer parentheses.
            if (tok is DorroNia.T_DIVIDE) {
                if (arity != 2 || !xml) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                return emitAnyDefaultApply(DorroNia.XML.singleton,
                    new SolteBex.Literal(DorroNia.T_DIVIDE.singleton),
                    new exprseq(stripParens(item(@do, 0)), new exprseq(stripParens(item(@do, 1)), null)));
            }

            // For any target, this becomes the negation of mc_csgn applied to timesI of the
            // argument.
            if (tok is DorroNia.T_SIGN_IM) {
                if (arity != 1) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                return emitExpr(@as, SolteBex.values.negative(
                    new SolteBex.App(new SolteBex.Literal(new DorroNia.Id("mc_csgn")),
                        new exprseq(SolteBex.values.timesI(item(@do, 0)), null))));
            }

            // Becomes mc_signum(x, 0), and emitAnyApply is called again with that new application.
            if (tok is DorroNia.T_SIGNUM0) {
                if (arity != 1) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                return emitAnyApply(@as,
                    new SolteBex.Literal(new DorroNia.Id("mc_signum")),
                    new exprseq(item(@do, 0),
                        new exprseq(new SolteBex.Literal(new DorroNia.ITok(0)), null)));
            }

            // A logarithm with an explicit base receives its arguments as (base, x). Base literal
            // 10 becomes T_LOG(x), and any other base becomes T_LOG(x, base), with the order
            // swapped.
            if (tok is DorroNia.T_XLOG) {
                if (arity != 2) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                if (isInt(item(@do, 0), 10)) {
                    return emitAnyApply(@as,
                        new SolteBex.Literal(DorroNia.T_LOG.singleton),
                        new exprseq(item(@do, 1), null));
                }
                return emitAnyApply(@as,
                    new SolteBex.Literal(DorroNia.T_LOG.singleton),
                    new exprseq(item(@do, 1), new exprseq(item(@do, 0), null)));
            }

            // Becomes T_EI(1, x), with the integer 1 placed before the argument.
            if (tok is DorroNia.T_XEI) {
                if (arity != 1) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                return emitAnyApply(@as,
                    new SolteBex.Literal(DorroNia.T_EI.singleton),
                    new exprseq(new SolteBex.Literal(new DorroNia.ITok(1)),
                        new exprseq(item(@do, 0), null)));
            }

            // With one argument, the call becomes T_PSI(x). With two, the order is reversed, so
            // (a, b) becomes T_PSI(b, a). Any other count goes to the default.
            if (tok is DorroNia.T_XPSI) {
                if (arity == 1) {
                    return emitAnyApply(@as,
                        new SolteBex.Literal(DorroNia.T_PSI.singleton),
                        new exprseq(item(@do, 0), null));
                }
                if (arity == 2) {
                    return emitAnyApply(@as,
                        new SolteBex.Literal(DorroNia.T_PSI.singleton),
                        new exprseq(item(@do, 1), new exprseq(item(@do, 0), null)));
                }
                return emitAnyDefaultApply(@as, by, @do);
            }

            // Uses the same reordering as T_XPSI, producing T_DIRAC.
            if (tok is DorroNia.T_XDIRAC) {
                if (arity == 1) {
                    return emitAnyApply(@as,
                        new SolteBex.Literal(DorroNia.T_DIRAC.singleton),
                        new exprseq(item(@do, 0), null));
                }
                if (arity == 2) {
                    return emitAnyApply(@as,
                        new SolteBex.Literal(DorroNia.T_DIRAC.singleton),
                        new exprseq(item(@do, 1), new exprseq(item(@do, 0), null)));
                }
                return emitAnyDefaultApply(@as, by, @do);
            }

            // A norm whose index is T_EUCLIDEAN or the integer 2 drops that index and becomes the
            // one-argument T_MC_NORM. A different or non-literal index keeps the original form.
            if (tok is DorroNia.T_MC_NORM) {
                if (arity == 2 && item(@do, 1) is SolteBex.Literal index &&
                    (index.Field1 is DorroNia.T_EUCLIDEAN || isInt(index, 2))) {
                    return emitAnyApply(@as,
                        new SolteBex.Literal(DorroNia.T_MC_NORM.singleton),
                        new exprseq(item(@do, 0), null));
                }
                return emitAnyDefaultApply(@as, by, @do);
            }

            // Flattens nested derivatives. When the first argument is itself a T_XDN with at least
            // two arguments, its inner expression is lifted out and the two variable lists are
            // joined, outer list first. For example, XDN(XDN(f, x), y) becomes XDN(f, y, x), and
            // the recursive call repeats this while the first argument is still a T_XDN.
            if (tok is DorroNia.T_XDN) {
                if (arity < 2) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                var first = item(@do, 0);
                // rest holds the arguments after the differentiated expression; arity >= 2 makes
                // it non-null.
                var rest = (exprseq)((exprseq)@do).Field2;
                var inner = first as SolteBex.App;
                var innerOp = inner?.Field1 as SolteBex.Literal;
                if (innerOp != null && innerOp.Field1 is DorroNia.T_XDN && count(inner.Field2) >= 2) {
                    // innerRest holds the inner arguments after the first, and the count >= 2
                    // check guarantees it is non-null.
                    var innerRest = (exprseq)((exprseq)inner.Field2).Field2;
                    return emitAnyApply(@as,
                        new SolteBex.Literal(DorroNia.T_XDN.singleton),
                        new exprseq(item(inner.Field2, 0),
                            MplPrelude.values.concat(
                                new exprseq(new exprseq(rest.Field1, rest.Field2),
                                new exprseq(new exprseq(innerRest.Field1, innerRest.Field2), null)))));
                }
                // emitXDN receives the expression and the remaining arguments in a fresh head cell
                // that shares the tail of @do.
                return emitXDN(@as, first, new exprseq(rest.Field1, rest.Field2));
            }

            // A submatrix needs exactly five arguments: the matrix followed by four index bounds.
            if (tok is DorroNia.T_SUBMATRIX) {
                if (arity != 5) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                // For MuPad, the call becomes submatrix with a literal 0 placed before all five
                // original arguments.
                if (@as == DorroNia.MuPad.singleton) {
                    return emitAnyApply(DorroNia.MuPad.singleton,
                        new SolteBex.Literal(new DorroNia.Id("submatrix")),
                        new exprseq(new SolteBex.Literal(new DorroNia.ITok(0)), @do));
                }
                // For XML, each of the four bounds becomes mc_ORIGIN plus the predecessor of that
                // index, built by fromOrigin, while the matrix is passed unchanged. Other targets
                // use the default.
                if (xml) {
                    object origin = new SolteBex.Literal(new DorroNia.Id("mc_ORIGIN"));
                    object fromOrigin(object index) =>
                        new SolteBex.App(new SolteBex.Literal(DorroNia.T_PLUS.singleton),
                            new exprseq(origin, new exprseq(SolteBex.values.predecessor(index), null)));
                    return emitAnyApply(DorroNia.XML.singleton,
                        new SolteBex.Literal(new DorroNia.Id("mc_submatrix")),
                        new exprseq(item(@do, 0),
                        new exprseq(fromOrigin(item(@do, 1)),
                        new exprseq(fromOrigin(item(@do, 2)),
                        new exprseq(fromOrigin(item(@do, 3)),
                        new exprseq(fromOrigin(item(@do, 4)), null))))));
                }
                return emitAnyDefaultApply(@as, by, @do);
            }

            // A definite integral is rewritten for Axiom only. The second argument must be a
            // lambda with exactly one bound variable, and the result is T_INTEGRATE(body, v =
            // lo..hi) built from the third and fourth arguments. The first and fifth arguments do
            // not appear in the output.
            if (tok is DorroNia.T_MC_INTEGRAL) {
                if (arity != 5 || @as != DorroNia.Axiom.singleton) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                // The result of destructure_lambda is read as an array, with the bound-variable
                // list at index 0 and the body at index 1.
                var lambda = (object[])destructure_lambda(item(@do, 1));
                var bound = lambda[0] as exprseq;
                // Zero or several bound variables cannot map to one integration variable, so this
                // case raises the pattern match exception.
                if (bound == null || bound.Field2 != null) {
                    throw new Mpl.Run.AppException("pattern match exception");
                }
                return emitAnyApply(DorroNia.Axiom.singleton,
                    new SolteBex.Literal(DorroNia.T_INTEGRATE.singleton),
                    new exprseq(lambda[1],
                        new exprseq(new SolteBex.App(new SolteBex.Literal(DorroNia.T_EQ.singleton),
                            new exprseq(bound.Field1,
                                new exprseq(new SolteBex.App(new SolteBex.Literal(DorroNia.T_RANGE.singleton),
                                    new exprseq(item(@do, 2), new exprseq(item(@do, 3), null))), null))), null)));
            }

            // For Axiom, (lambda, variable) becomes T_INTEGRATE(integrand, variable), with the
            // same one-variable rule as the definite case.
            if (tok is DorroNia.T_MC_INDEF_INTEGRAL) {
                if (arity != 2 || @as != DorroNia.Axiom.singleton) {
                    return emitAnyDefaultApply(@as, by, @do);
                }
                var lambda = (object[])destructure_lambda(item(@do, 0));
                var bound = lambda[0] as exprseq;
                if (bound == null || bound.Field2 != null) {
                    throw new Mpl.Run.AppException("pattern match exception");
                }
                var variable = item(@do, 1);
                // A null expr_eq means the requested variable differs from the bound name, and the
                // body then goes through betaReduce with both names. If both are x, the body is
                // used as it is.
                var integrand = SolteBex.values.expr_eq(variable, bound.Field1) == null
                    ? SolteBex.values.betaReduce(bound.Field1, variable, lambda[1])
                    : lambda[1];
                return emitAnyApply(DorroNia.Axiom.singleton,
                    new SolteBex.Literal(DorroNia.T_INTEGRATE.singleton),
                    new exprseq(integrand, new exprseq(variable, null)));
            }

            // T_INTEGRAL has no arity check here. It keeps only the first argument and the head of
            // the tail, passing them on with a fresh T_INTEGRAL literal and dropping any further
            // arguments.
            if (tok is DorroNia.T_INTEGRAL) {
                return emitAnyDefaultApply(@as,
                    new SolteBex.Literal(DorroNia.T_INTEGRAL.singleton),
                    new exprseq(MplPrelude.values.head(@do),
                        new exprseq(MplPrelude.values.head(MplPrelude.values.tail(@do)), null)));
            }

            // Any other token reaches the default emitter with its original operator and
            // arguments.
            return emitAnyDefaultApply(@as, by, @do);
        }
    }
}
