/*
 * Turns conditional branches into output markup. emitIfThen picks a form from the tag of its what
 * argument: plain lists for tags 0, 1 and 4, "otherwise"/"ifthen" wrappers for tag 3, and ml:
 * elements for any other tag. The piecewise pair walks a list of condition/result pairs into a
 * sequence of ml:else, ml:elseif or ml:also elements. The small helpers after them add one, build
 * an application of "unboxed", compose two functions and return their last argument.
 */
using Mpl.Run;
using Id = DorroNia.Id;
using SolteBex;

namespace SelveBex {
    public partial class values {
        public static object emitIfThen(object what, object args) {
            switch (((Tag)what).m_tag) {
                case 0:
                case 1:
                case 4: {
                    object[] t31 = (object[])args;
                    // Both condition and result are emitted with the caller's what unchanged,
                    // while the other branches switch to the RL or XML singleton.
                    return emitList(what, new Cons(emitExpr(what, t31[0]), new Cons(emitExpr(what, t31[1]), null)));
                }
                case 3: {
                    object[] t28 = (object[])args;
                    // A literal whose token has tag 14 in the condition slot marks an "otherwise"
                    // branch, which emits only the result; anything else falls through to a full
                    // if/then.
                    if (((Tag)t28[0]).m_tag == 0) {
                        Literal t29 = (Literal)t28[0];
                        if (((Tag)t29.Field1).m_tag == 14) {
                            return emitWrapped("otherwise", emitExpr(DorroNia.RL.singleton, t28[1]));
                        }
                    }
                    return emitWrapped("ifthen", emitExprSeq(DorroNia.RL.singleton, new Cons(t28[0], new Cons(t28[1], null))));
                }
                default: {
                    object[] t24 = (object[])args;
                    if (((Tag)t24[0]).m_tag == 0) {
                        Literal t26 = (Literal)t24[0];
                        if (((Tag)t26.Field1).m_tag == 14) {
                            // Only the result passes through separateProgramBar, in both XML
                            // forms; the condition is emitted as it is.
                            return emitTagged("ml:otherwise", null, emitExpr(DorroNia.XML.singleton, separateProgramBar(t24[1])));
                        }
                    }
                    return emitTagged("ml:ifThen", null, emitExprSeq(DorroNia.XML.singleton, new Cons(t24[0], new Cons(separateProgramBar(t24[1]), null))));
                }
            }
        }
        
        public static object emitPiecewiseXMLPrimeElse(object conds) {
            return emitPiecewiseXMLPrimeMore(null, conds);
        }
        /// <summary>
        /// Recurses over a Cons list of [condition, result] pairs, and each step's output is
        /// sequenced before the rest. An empty list or tail yields eempty, so an empty list emits
        /// nothing.
        /// </summary>
        public static object emitPiecewiseXMLPrimeMore(object more, object conds) {
            if (conds == null) {
                return eempty(null);
            }
            Cons t37 = (Cons)conds;
            object[] t38 = (object[])t37.Field1;
            // A condition equal to the otherwise literal becomes ml:else. Any other uses ml:elseif
            // when more is null and ml:also otherwise, and since more is passed down unchanged,
            // every test in one call gets the same tag. Example: [(c1,r1),(otherwise,r2)] with
            // more null gives elseif(test c1, then r1), then else r2, then eempty.
            return emit_seq(new Cons(SolteBex.values.expr_eq(t38[0], new Literal(DorroNia.T_OTHERWISE.singleton)) != null ? emitTaggedBreaking("ml:else", null, emitExpr(DorroNia.XML.singleton, t38[1])) : emitTaggedBreaking(more == null ? "ml:elseif" : "ml:also", null, eTwo(emitTagged("ml:test", null, emitExpr(DorroNia.XML.singleton, t38[0])), emitTaggedBreaking("ml:then", null, emitExpr(DorroNia.XML.singleton, t38[1])))), new Cons(emitPiecewiseXMLPrimeMore(more, t37.Field2), null)));
        }
        public static object gl(object n) {
            return MplPrelude.values.AddInts(n, 1);
        }
        public static object gm(object args) {
            return new App(new Literal(new Id("unboxed")), new Cons(new Literal(args), null));
        }
        /// <summary>
        /// Composes right to left: fns[1] is applied to z first, and its result is passed to
        /// fns[0].
        /// </summary>
        public static object gn(object[] fns, object z) {
            return ((Function)fns[0]).Call_1<object, object>(((Function)fns[1]).Call_1<object, object>(z));
        }
        /// <summary>
        /// Ignores first and second and returns x unchanged.
        /// </summary>
        public static object go(object first, object second, object x) {
            return x;
        }
    }
}
