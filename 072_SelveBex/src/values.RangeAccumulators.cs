/*
 * Builds XML output for range accumulators such as summation, and for products that involve the
 * imaginary unit. emitRangeSum passes "ml:summation" to emitRangeAccumInternal, which puts the
 * emitEmptyTag of that name and an argument list inside an "ml:apply" element. When the range form
 * is an App with an accepted literal head and exactly two arguments, emitRangeAccum2 supplies a
 * lambda and bounds. Any other range form yields hm(by, null). emitHalfImag separately turns a
 * two-element list into an imaginary number or a multiplication.
 */
using System;


namespace SelveBex
{
    public partial class values
    {

        /// <summary>
        /// The first parameter is the element name, the second the body and the third the range
        /// form. Every branch assigns arguments, which becomes the list that follows the name tag.
        /// </summary>
        public static
        object emitRangeAccumInternal(Object @as, Object by, Object @do) {
            Object arguments;
            // Tags 0 to 17 other than 4 are treated as forms without a range, so only the body is
            // emitted. Only tag 4 is read as an App below.
            int doTag = ((Mpl.Run.Tag)@do).m_tag;
            if (doTag >= 0 && doTag <= 17 && doTag != 4)
            {
                arguments = hm(by, null);
            }
            else
            {
                // Reaching here means the tag is 4 or lies outside 0 to 17, and either way the
                // value is handled as an App.
                SolteBex.App app = (SolteBex.App)@do;
                Object head = app.Field1;
                int headTag = ((Mpl.Run.Tag)head).m_tag;
                // Head tags 1 to 17 fall back to hm(by, null), while tag 0 and tags outside that
                // range are handled as a Literal below.
                if (headTag >= 1 && headTag <= 17)
                {
                    arguments = hm(by, null);
                }
                else
                {
                    SolteBex.Literal literal = (SolteBex.Literal)head;
                    int literalTag = ((Mpl.Run.Tag)(literal.Field1)).m_tag;
                    // Only literal tags 26 and 27 go on to the range handling. Every other literal
                    // tag in 0 to 315 falls back to a body-only emission.
                    if (literalTag >= 0 && literalTag <= 315 && literalTag != 27 && literalTag != 28)
                    {
                        arguments = hm(by, null);
                    }
                    else
                    {
                        // The list must hold exactly two elements. For example, [lo, hi] gives
                        // emitRangeAccum2(by, lo, hi), while zero, one, or three or more elements
                        // fall back to hm(by, null).
                        arguments = null;
                        Object list = app.Field2;
                        if (list != null)
                        {
                            Mpl.Run.Cons first = (Mpl.Run.Cons)list;
                            Object rest = first.Field2;
                            if (rest != null)
                            {
                                Mpl.Run.Cons second = (Mpl.Run.Cons)rest;
                                if (null == (second.Field2))
                                {
                                    arguments = emitRangeAccum2(by, first.Field1, second.Field1);
                                }
                                else
                                {
                                    arguments = hm(by, null);
                                }
                            }
                            else
                            {
                                arguments = hm(by, null);
                            }
                        }
                        else
                        {
                            arguments = hm(by, null);
                        }
                    }
                }
            }
            // The name tag is consed onto the front of arguments, so a two-element range gives the
            // order: name tag, lambda of the body, then bounds.
            return emitTagged(("ml:apply"), null, emitSequence(DorroNia.XML.singleton, new Mpl.Run.Cons(emitEmptyTag(@as, null), arguments)));
        }

        /// <summary>
        /// The body and range shift one place right, so "ml:summation" becomes the element name in
        /// emitRangeAccumInternal.
        /// </summary>
        public static
        object emitRangeSum(Object @as, Object by) {
            return emitRangeAccumInternal(("ml:summation"), @as, by);
        }

        /// <summary>
        /// Returns a two-element list: the lambda of the body, then the bounds built from the two
        /// range arguments in their given order.
        /// </summary>
        public static
        object emitRangeAccum2(Object @as, Object by, Object @do) {
            return new Mpl.Run.Cons(emitXMLLam(@as), (new Mpl.Run.Cons(emitXMLBounds(by, @do), null)));
        }

        /// <summary>
        /// Holds only the lambda, with no bounds element.
        /// </summary>
        public static
        object emitRangeAccum0(Object @as) {
            return new Mpl.Run.Cons(emitXMLLam(@as), null);
        }

        /// <summary>
        /// Expects a list of exactly two expressions, a coefficient and a second factor. A null
        /// list, one element or more than two elements all reach the pattern match exception.
        /// </summary>
        public static
        object emitHalfImag(Object @as) {
            if (@as != null)
            {
                Mpl.Run.Cons first = (Mpl.Run.Cons)@as;
                Object rest = first.Field2;
                if (rest != null)
                {
                    Mpl.Run.Cons second = (Mpl.Run.Cons)rest;
                    if (null == (second.Field2))
                    {
                        // When the second factor equals the imaginary-unit literal, for [c,
                        // imaginary unit] only c is emitted, as an ml:imag number inside
                        // ml:complex, and no product is built.
                        if (SolteBex.values.expr_eq(second.Field1, new SolteBex.Literal(DorroNia.TImagUnit.singleton)) != null)
                        {
                            return emitTagged(("ml:complex"), null, emitXMLNum(("ml:imag"), first.Field1));
                        }
                        Object coefficient = first.Field1;
                        int coefficientTag = ((Mpl.Run.Tag)coefficient).m_tag;
                        // Only tag 2 or values outside 0 to 17 are read as Parens here. Other
                        // coefficients skip straight to the plain product at the end.
                        if (coefficientTag < 0 || coefficientTag > 17 || coefficientTag == 2)
                        {
                            SolteBex.Parens parens = (SolteBex.Parens)coefficient;
                            // A parenthesised real literal is multiplied without its Parens
                            // wrapper, because parens.Field1 is used instead of first.Field1.
                            if (isRealLit(parens.Field1) != null)
                            {
                                return emitXMLDefaultApply(new SolteBex.Literal(DorroNia.T_MULT.singleton), new Mpl.Run.Cons(parens.Field1, (new Mpl.Run.Cons(second.Field1, null))));
                            }
                            Object inner = parens.Field1;
                            int innerTag = ((Mpl.Run.Tag)inner).m_tag;
                            if (innerTag < 0 || innerTag > 17 || innerTag == 4)
                            {
                                SolteBex.App app = (SolteBex.App)inner;
                                Object head = app.Field1;
                                int headTag = ((Mpl.Run.Tag)head).m_tag;
                                if (headTag <= 0 || headTag > 17)
                                {
                                    SolteBex.Literal literal = (SolteBex.Literal)head;
                                    int literalTag = ((Mpl.Run.Tag)(literal.Field1)).m_tag;
                                    if (literalTag < 0 || literalTag > 315 || literalTag == 117)
                                    {
                                        // An inner App whose literal head has tag 117 or lies
                                        // outside 0 to 315 is re-emitted as a full expression
                                        // instead of through the default apply.
                                        return emitExpr(DorroNia.XML.singleton, new SolteBex.App(new SolteBex.Literal(DorroNia.T_MULT.singleton), new Mpl.Run.Cons(parens.Field1, (new Mpl.Run.Cons(second.Field1, null)))));
                                    }
                                }
                            }
                        }
                        // Each case not returned above, such as a non-Parens coefficient or a
                        // Parens whose inner expression fails a check, multiplies the coefficient
                        // unchanged by the second factor.
                        return emitXMLDefaultApply(new SolteBex.Literal(DorroNia.T_MULT.singleton), new Mpl.Run.Cons(first.Field1, (new Mpl.Run.Cons(second.Field1, null))));
                    }
                }
            }
            throw new Mpl.Run.AppException("pattern match exception");
        }

    }
}
