/*
 * Rewrites a derivative request, given as a cons list of an expression followed by a single
 * variable literal, into a DN application of a one-parameter lambda, an integer order and that
 * variable. Before building it, a loop peels off directly nested D and DN applications taken in
 * the same variable and sums their orders, so a stack of same-variable derivatives becomes one
 * node. Token equality goes through tok_eq, whose null result counts as a mismatch. Any argument
 * shape it does not recognise is wrapped unchanged in a plain D application.
 */
namespace SelveBex
{
    public partial class values
    {
        public static object preemitAxiomDeriv(object @as, object by)
        {
            // The folding path needs exactly two arguments: the expression, then one variable
            // literal. A missing variable, a longer list or a non-literal variable falls through
            // to the final return.
            if (by != null)
            {
                Mpl.Run.Cons exprCell = (Mpl.Run.Cons)by;
                if (exprCell.Field2 != null)
                {
                    Mpl.Run.Cons varCell = (Mpl.Run.Cons)exprCell.Field2;
                    if (varCell.Field2 == null && varCell.Field1 is SolteBex.Literal)
                    {
                        SolteBex.Literal variable = (SolteBex.Literal)varCell.Field1;
                        // count is the running derivative order, and the outer request itself
                        // contributes 1.
                        object count = 1;
                        object token = variable.Field1;
                        object body = exprCell.Field1;

                        // Fold nested derivatives in the same variable into one order count.
                        for (;;)
                        {
                            // Each pass inspects the current body. Anything other than an App
                            // headed by a literal operator ends the folding and keeps that body as
                            // it is.
                            SolteBex.App app = body as SolteBex.App;
                            if (app == null || !(app.Field1 is SolteBex.Literal))
                            {
                                break;
                            }
                            object op = ((SolteBex.Literal)app.Field1).Field1;

                            // A nested D folds only when it has exactly two arguments and the
                            // second is a literal equal to this variable. For example, D(D(f, x),
                            // x) gives count 2 and body f.
                            if (op is DorroNia.T_D)
                            {
                                if (app.Field2 == null)
                                {
                                    break;
                                }
                                Mpl.Run.Cons args = (Mpl.Run.Cons)app.Field2;
                                if (args.Field2 == null)
                                {
                                    break;
                                }
                                Mpl.Run.Cons rest = (Mpl.Run.Cons)args.Field2;
                                SolteBex.Literal operand = rest.Field1 as SolteBex.Literal;
                                if (operand == null || rest.Field2 != null)
                                {
                                    break;
                                }
                                if (SolteBex.values.tok_eq(token, operand.Field1) == null)
                                {
                                    break;
                                }
                                count = MplPrelude.values.AddInts(count, 1);
                                body = args.Field1;
                                continue;
                            }

                            // A nested DN folds only when it has exactly three arguments: a
                            // lambda, an ITok order and a variable literal. The lambda must have
                            // one parameter, and both it and the variable must match token. For
                            // example, D(DN(λx.g, 3, x), x) adds 3, giving count 4 and body g.
                            if (op is DorroNia.T_DN)
                            {
                                if (app.Field2 == null)
                                {
                                    break;
                                }
                                Mpl.Run.Cons args = (Mpl.Run.Cons)app.Field2;
                                if (args.Field2 == null)
                                {
                                    break;
                                }
                                Mpl.Run.Cons orderCell = (Mpl.Run.Cons)args.Field2;
                                SolteBex.Literal orderLiteral = orderCell.Field1 as SolteBex.Literal;
                                if (orderLiteral == null || !(orderLiteral.Field1 is DorroNia.ITok))
                                {
                                    break;
                                }
                                DorroNia.ITok order = (DorroNia.ITok)orderLiteral.Field1;
                                if (orderCell.Field2 == null)
                                {
                                    break;
                                }
                                Mpl.Run.Cons outerVarCell = (Mpl.Run.Cons)orderCell.Field2;
                                if (outerVarCell.Field2 != null)
                                {
                                    break;
                                }
                                SolteBex.Literal outerVar = outerVarCell.Field1 as SolteBex.Literal;
                                if (outerVar == null)
                                {
                                    break;
                                }
                                SolteBex.SLam lambda = args.Field1 as SolteBex.SLam;
                                if (lambda == null || lambda.Field1 == null)
                                {
                                    break;
                                }
                                Mpl.Run.Cons paramCell = (Mpl.Run.Cons)lambda.Field1;
                                if (paramCell.Field2 != null)
                                {
                                    break;
                                }
                                SolteBex.Literal param = paramCell.Field1 as SolteBex.Literal;
                                if (param == null)
                                {
                                    break;
                                }
                                // A DN in another variable, or one whose lambda binds another
                                // name, stops the loop and stays as the innermost body rather than
                                // being merged.
                                if (SolteBex.values.tok_eq(token, param.Field1) == null
                                    || SolteBex.values.tok_eq(token, outerVar.Field1) == null)
                                {
                                    break;
                                }
                                // The ITok's own value is added, so an order-3 DN raises count by
                                // 3 rather than by 1.
                                count = MplPrelude.values.AddInts(count, order.Field1);
                                body = lambda.Field2;
                                continue;
                            }

                            break;
                        }

                        // One Literal instance serves as both the lambda parameter and the
                        // trailing variable argument. Even with no nesting the result is a DN of
                        // order 1, so D(f, x) becomes DN(λx.f, 1, x).
                        object boundVar = new SolteBex.Literal(token);
                        return new SolteBex.App(
                            new SolteBex.Literal(DorroNia.T_DN.singleton),
                            new Mpl.Run.Cons(
                                new SolteBex.SLam(new Mpl.Run.Cons(boundVar, null), body),
                                new Mpl.Run.Cons(
                                    new SolteBex.Literal(new DorroNia.ITok(count)),
                                    new Mpl.Run.Cons(boundVar, null))));
                    }
                }
            }
            // An unrecognised shape is kept as a plain D application over the original, untouched
            // argument list.
            return new SolteBex.App(new SolteBex.Literal(DorroNia.T_D.singleton), by);
        }
    }
}
