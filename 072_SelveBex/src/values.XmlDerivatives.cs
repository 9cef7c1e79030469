/*
 * Emits XML markup for derivatives of a function in two notations: a Leibniz form for the
 * derivative of `by` evaluated at `@do`, and a prime form for the derivative function itself, with
 * the order given by the expression `@as`. When the order is the integer literal 0 and the
 * function is a one-parameter lambda, the result is the lambda body with the argument substituted.
 * Positive integer orders in prime form are built by recursion, one derivative wrapper per step.
 * Any other order goes to the "messy" path. That path declares a local function over a fixed
 * variable, defines it through the Leibniz emitter, and yields the function's name.
 */
using Mpl.Run;

namespace SelveBex {
    public partial class values {
        /// <summary>
        /// Handles only the order-0, one-parameter-lambda case here. Every other combination of
        /// order and function drops out of the nested switches to the analysis call at the end.
        /// </summary>
        public static object emitXMLDerivLeibniz(object @as, object by, object @do) {
            object expr = @as;
            switch (((Mpl.Run.Tag)@as).m_tag) {
                case 0: // SolteBex.Literal
                    {
                        SolteBex.Literal literal = (SolteBex.Literal)expr;
                        object token = literal.Field1;
                        switch (((Mpl.Run.Tag)token).m_tag) {
                            case 3: // DorroNia.ITok
                                {
                                    DorroNia.ITok intToken = (DorroNia.ITok)token;
                                    int order = (int)intToken.Field1;
                                    switch (order) {
                                        case 0: {
                                                object function = by;
                                                switch (((Mpl.Run.Tag)by).m_tag) {
                                                    case 5: // SolteBex.SLam
                                                        {
                                                            SolteBex.SLam lambda = (SolteBex.SLam)function;
                                                            object parameters = lambda.Field1;
                                                            if (parameters is Mpl.Run.Cons) {
                                                                Mpl.Run.Cons parameterList = (Mpl.Run.Cons)parameters;
                                                                // A null tail means the parameter list has exactly
                                                                // one element, so a lambda with two or more
                                                                // parameters is never beta-reduced here.
                                                                if (parameterList.Field2 == null) {
                                                                    // For order 0 the derivative is the function itself.
                                                                    // Applied to `@do`, that is the body with the
                                                                    // parameter replaced by `@do`.
                                                                    return emitExpr(DorroNia.XML.singleton, SolteBex.values.betaReduce(parameterList.Field1, @do, lambda.Field2));
                                                                }
                                                            }
                                                            break;
                                                        }
                                                        default: {
                                                            break;
                                                        }
                                                }
                                                break;
                                            }
                                            default: {
                                                break;
                                            }
                                    }
                                    break;
                                }
                                default: {
                                    break;
                                }
                        }
                        break;
                    }
                default: {
                        break;
                    }
            }
            // Reached for a nonzero or non-literal order, a non-lambda function, or a lambda whose
            // parameter count is not one.
            return emitXMLDerivLeibnizAnalyze(@as, by, @do);
        }
        /// <summary>
        /// Emits a derivative applied to an argument.
        /// </summary>
        public static object emitXMLDerivPrimeApplied(object @as, object by, object @do) {
            object function = by;
            switch (((Mpl.Run.Tag)by).m_tag) {
                case 5: // SolteBex.SLam
                    {
                        SolteBex.SLam lambda = (SolteBex.SLam)function;
                        object parameters = lambda.Field1;
                        if (parameters is Mpl.Run.Cons) {
                            Mpl.Run.Cons parameterList = (Mpl.Run.Cons)parameters;
                            // A one-parameter lambda is sent to the Leibniz emitter, which can
                            // substitute the argument into the body.
                            if (parameterList.Field2 == null) {
                                return emitXMLDerivLeibniz(@as, by, @do);
                            }
                        }
                        break;
                    }
                    default: {
                        break;
                    }
            }
            // Other functions become an `ml:apply` of the prime-form derivative to the emitted
            // argument, separated by a newline.
            return emitTagged("ml:apply", null, eThree(emitXMLDerivPrime(@as, by), emitNewline, emitExpr(DorroNia.XML.singleton, @do)));
        }
        /// <summary>
        /// Returns markup denoting the derivative function itself, with no argument.
        /// </summary>
        public static object emitXMLDerivPrime(object @as, object by) {
            object expr = @as;
            switch (((Mpl.Run.Tag)@as).m_tag) {
                case 0: // SolteBex.Literal
                    {
                        SolteBex.Literal literal = (SolteBex.Literal)expr;
                        object token = literal.Field1;
                        switch (((Mpl.Run.Tag)token).m_tag) {
                            case 3: // DorroNia.ITok
                                {
                                    DorroNia.ITok intToken = (DorroNia.ITok)token;
                                    int order = (int)intToken.Field1;
                                    switch (order) {
                                        case 0: {
                                                // Order 0 yields the function unchanged.
                                                return emitExpr(DorroNia.XML.singleton, by);
                                            }
                                        default: {
                                                // Case 0 has already been taken, so here a non-null
                                                // result from `IsNonPositive` can only come from a
                                                // negative order. That order goes to the messy path
                                                // instead of recursing.
                                                if (MplPrelude.values.IsNonPositive(intToken.Field1, 0) != null) {
                                                    return emitXMLDerivPrimeMessy(@as, by);
                                                }
                                                // Wraps the order-minus-one result in one
                                                // `ml:functionDerivative` application. For order 2,
                                                // this nests `functionDerivative` twice around the
                                                // plain function emitted at order 0.
                                                return emitTagged("ml:apply", null, eThree(emitEmptyTag("ml:functionDerivative", null), emitNewline, emitXMLDerivPrime(new SolteBex.Literal(new DorroNia.ITok(MplPrelude.values.SubtractInts(intToken.Field1, 1))), by)));
                                            }
                                    }
                                }
                                default: {
                                    break;
                                }
                        }
                        break;
                    }
                default: {
                        break;
                    }
            }
            // Reached when the order is not an integer literal, or when the function is not in a
            // form handled above.
            return emitXMLDerivPrimeMessy(@as, by);
        }
        /// <summary>
        /// Produces an `ml:program` holding a local definition followed by the defined name. The
        /// program's value is therefore the new function.
        /// </summary>
        public static object emitXMLDerivPrimeMessy(object @as, object by) {
            // Fixed variable `mc_x` is both the local function's bound variable and the point at
            // which the Leibniz form is evaluated.
            object @do = new SolteBex.Literal(new DorroNia.Id("mc_x"));
            // The local function's name comes from `gensymFor`, derived from `by` with the prefix
            // `mc_f`.
            object hq = gensymFor(by, "mc_f");
            // Wraps `by` in a one-parameter lambda `mc_x => by(mc_x)`. The Leibniz emitter then
            // sees a single-parameter lambda even when `by` is not one.
            return emitTagged("ml:program", null, emitSequence(DorroNia.XML.singleton, new Mpl.Run.Cons(emitTagged("ml:localDefine", null, eTwo(emitLocalFunctionDefHeader(hq, @do), emitXMLDerivLeibniz(@as, new SolteBex.SLam(new Mpl.Run.Cons(@do, null), new SolteBex.App(by, new Mpl.Run.Cons(@do, null))), @do))), new Mpl.Run.Cons(emitExpr(DorroNia.XML.singleton, hq), null))));
        }
        public static object emitLocalFunctionDefHeader(object @as, object by) {
            return emitTagged("ml:function", null, eTwo(emitExpr(DorroNia.XML.singleton, @as), emitTaggedBreaking("ml:boundVars", null, emitExpr(DorroNia.XML.singleton, by))));
        }
    }
}
