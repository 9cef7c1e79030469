/*
 * Rewrites expression trees before emission for a target mode. _preemit dispatches on the node's
 * tag, applies NLam heads at preemit time by calling their function on the arguments, rewrites
 * literal tokens with omaptok, and recurses into children. Results are wrapped with pe_return or
 * chained through pe_bind with closures that carry the mode. preemitXApp reuses _preemit for
 * application heads under the RL or XML singleton, and sunbox wraps a value in an application of
 * the literal id "unboxed".
 */
using System;
using System.Linq.Expressions;
using Mpl.Run;
namespace SelveBex
{
    public partial class values
    {

        /// <summary>
        /// Builds App(Literal(Id "unboxed"), [as]), where the argument list is a one-element Cons
        /// ending in null.
        /// </summary>
        public static Object sunbox (Object @as)
        {
            return new SolteBex.App((new SolteBex.Literal((new DorroNia.Id("unboxed")))),(new Mpl.Run.Cons(@as,null)));
        }

        /// <summary>
        /// Prepares an application for the RL or XML target: the head, then the arguments, are
        /// prepared in that target and the App is rebuilt from the results.
        /// </summary>
        public static Object preemitXApp (Object @as, Object head, Object args)
        {
            return pe_bind(_preemit(@as,head),Function.closure(preemitFn18,new Object[]{@as,args},2));
        }

        public static Object _preemit (Object @as, Object by)
        {
            Object @in = by;
            // The tags grouped first have no special rewrite; they break out of the switch to the
            // generic child mapping at the end.
            switch (((Tag)@in).m_tag) {
                case 1:
                case 2:
                case 3:
                case 7:
                case 8:
                case 9:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 17:
                    break;
                case 4:
                    {
                        SolteBex.App ie = (SolteBex.App)@in;
                        Object @is = ie.Field1;
                        int headTag = ((Tag)@is).m_tag;
                        // The head's tag picks the reduction. Literal heads may be dropped. NLam
                        // heads (tag 10, or a tag outside 0..17) are applied here. All other heads
                        // fall through to the mode switch below.
                        if (headTag == 0) {
                            SolteBex.Literal il = (SolteBex.Literal)@is;
                            int ty = ((Tag)il.Field1).m_tag;
                            // A literal head outside the ordinary token range (tag 131, negative
                            // or above 315) is dropped only in mode tag 2, and only when there is
                            // at least one argument; the first argument becomes the new head in
                            // XML mode.
                            if ((ty == 131 || ty < 0 || ty > 315) && ie.Field2 != null && ((Tag)@as).m_tag == 2) {
                                Mpl.Run.Cons im = (Mpl.Run.Cons)ie.Field2;
                                return _preemit((DorroNia.XML.singleton),new SolteBex.App(im.Field1,im.Field2));
                            }
                        }
                        else if (headTag == 10 || headTag < 0 || headTag > 17) {
                            SolteBex.NLam @if = (SolteBex.NLam)@is;
                            // ig counts the supplied arguments and ih the lambda's parameters;
                            // IsEqual and IsGreater signal true by returning non-null.
                            Object ig = MplPrelude.values.length(ie.Field2);
                            Object ih = MplPrelude.values.length(@if.Field2);
                            if (MplPrelude.values.IsEqual(ih,ig) != null) {
                                // With exact arity, the lambda's function is called on the
                                // argument list and the expression it returns is preemitted in the
                                // same mode.
                                return _preemit(@as,((Function)@if.Field1).Call_1<object, object>(ie.Field2));
                            }
                            Object ij = null;
                            // With fewer arguments than parameters, say 3 parameters and 1
                            // argument, ij holds the last 2 parameters. The function receives the
                            // argument followed by those 2, and its result is wrapped in an SLam
                            // over them.
                            if (MplPrelude.values.IsGreater(ih,ig) != null) {
                                ij = MplPrelude.values.drop(ig,@if.Field2);
                                return _preemit(@as,new SolteBex.SLam(ij,((Function)@if.Field1).Call_1<object, object>(MplPrelude.values.Append(ie.Field2,ij))));
                            }
                            // More arguments than parameters raises an error carrying both counts
                            // tab-separated; a 2-parameter lambda given 3 arguments yields
                            // too_many_arguments, then 2, then 3.
                            return AppException.Raise(((string)(ObriDex.values.strcat_l((new Mpl.Run.Cons("too_many_arguments\t",new Mpl.Run.Cons(((Function)(ObriDex.values.int_to_str)).Call_1<object, object>(ih),new Mpl.Run.Cons("\t",new Mpl.Run.Cons(((Function)(ObriDex.values.int_to_str)).Call_1<object, object>(ig),null)))))))));
                        }
                        // Modes 0, 1 and 4 keep the current mode: the head is preemitted, then the
                        // mode and arguments go to preemitFn2. Mode 2 re-enters through
                        // preemitXApp under the XML singleton, and any other mode under RL.
                        switch (((Tag)@as).m_tag) {
                            case 0:
                            case 1:
                            case 4:
                                {
                                    Object @do = @as;
                                    Object hq = ie.Field1;
                                    Object hr = ie.Field2;
                                    Object[] hs = new Object[]{@do,hr};

                                    return pe_bind(_preemit(@do,hq),Function.closure(preemitFn2,hs,2));
                                }
                            case 2:
                                {
                                    Object hv = ie.Field1;
                                    Object hw = ie.Field2;
                                    return preemitXApp(DorroNia.XML.singleton,hv,hw);
                                }
                            default:
                                {
                                    Object ht = ie.Field1;
                                    Object hu = ie.Field2;
                                    return preemitXApp(DorroNia.RL.singleton,ht,hu);
                                }
                        }
                    }
                case 5:
                    {
                        SolteBex.SLam hy = (SolteBex.SLam)@in;
                        Object[] hz = new Object[]{@as,hy.Field2};
                        // A standalone SLam has its parameter list mapped through _preemit19
                        // applied to the mode; preemitFn4 then receives the mode and the body.
                        return pe_bind(pe_map(((Function)_preemit19).Call_1<object, object>(@as),hy.Field1),Function.closure(preemitFn4,hz,2));
                    }
                case 10:
                    {
                        SolteBex.NLam ia = (SolteBex.NLam)@in;
                        Object ib = null;
                        Object ic = null;
                        // A standalone NLam is turned into an SLam by calling its function on its
                        // own parameters. If that call or the nested preemit throws, the NLam is
                        // returned rebuilt from its unchanged fields.
                        try {
                            Object ip = @as;
                            Object iq = ia.Field2;
                            ic = ia.Field1;
                            ib = _preemit(ip,new SolteBex.SLam(iq,((Function)ic).Call_1<object, object>(ia.Field2)));
                        }
                        catch (Exception) {
                            ib = pe_return(new SolteBex.NLam(ia.Field1,ia.Field2));
                        }
                        return ib;
                    }
                case 0:
                default:
                    {
                        SolteBex.Literal hx = (SolteBex.Literal)@in;
                        int tg = ((Tag)hx.Field1).m_tag;
                        // Tag 12 and out-of-range tokens are not rewritten by omaptok; they are
                        // emitted as a unary-minus application to infinity instead.
                        if (tg != 12 && tg >= 0 && tg <= 315) {
                            // omaptok receives the mode as well as the token, so the rewritten
                            // literal depends on the target.
                            return pe_return(new SolteBex.Literal(omaptok((@as),hx.Field1)));
                        }
                        return preemitXApp(@as,new SolteBex.Literal(DorroNia.T_UMINUS.singleton),new Mpl.Run.Cons(new SolteBex.Literal(DorroNia.T_INFINITY.singleton),null));
                    }
            }
            // For nodes without a case above, a non-null result from maps sends the children
            // through pe_mapExpr in the same mode; otherwise the node is returned unchanged.
            if (SolteBex.values.maps((by)) != null) {
                return pe_mapExpr(((Function)_preemit19).Call_1<object, object>(@as),by);
            }
            else {
                return pe_return(by);
            }
        }

    }

}
