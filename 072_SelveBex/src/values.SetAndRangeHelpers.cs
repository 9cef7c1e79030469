/*
 * Builds expression trees of App nodes headed by token literals for set-exclusion tests and range
 * bounds, plus small helpers over tagged nodes. build_setMinus turns a literal element list into a
 * chain of inequality tests by recursing on the rest of that list. build_rangePart chooses between
 * strict and non-strict comparison. Each helper branches on the m_tag of the node it is given.
 */
using Mpl.Run;
using Mpl;

namespace SelveBex {
    public partial class values {
        /// <summary>
        /// Conjoins by with a test that as lies outside do. For a set literal {a, b} the recursion
        /// yields AND(by, AND(as≠a, as≠b)). Each step makes the next inequality the new by and
        /// passes the remaining elements wrapped as a fresh set. The empty list ends the recursion
        /// by returning that last by.
        /// </summary>
        public static object build_setMinus(object @as, object by, object @do) {
            if (((Mpl.Run.Tag) @do).m_tag == 4) {
                SolteBex.App app = (SolteBex.App) @do;
                object head = app.Field1;
                if (((Mpl.Run.Tag) head).m_tag == 0) {
                    SolteBex.Literal literal = (SolteBex.Literal) head;
                    // Tag 209 marks the set-literal head; any other head falls through to the
                    // generic "not in" form.
                    if (((Mpl.Run.Tag)literal.Field1).m_tag == 209) {
                        object elements = app.Field2;
                        // An empty set excludes nothing, so only by remains; a top-level {}
                        // returns by unchanged.
                        if (elements == null) {
                            return by;
                        }
                        Mpl.Run.Cons cell = (Mpl.Run.Cons) elements;
                        return new SolteBex.App(new SolteBex.Literal(DorroNia.T_AND.singleton), new Mpl.Run.Cons(by, new Mpl.Run.Cons(build_setMinus(@as, new SolteBex.App(new SolteBex.Literal(DorroNia.T_MC_NEQ.singleton), new Mpl.Run.Cons(@as, new Mpl.Run.Cons(cell.Field1, null))), new SolteBex.App(new SolteBex.Literal(DorroNia.T_SET.singleton), cell.Field2)), null)));
                    }
                }
            }
            // Any other do, such as a named set, becomes AND(by, NOT(IN(as, do))).
            return new SolteBex.App(new SolteBex.Literal(DorroNia.T_AND.singleton), new Mpl.Run.Cons(by, new Mpl.Run.Cons(new SolteBex.App(new SolteBex.Literal(DorroNia.T_NOT.singleton), new Mpl.Run.Cons(new SolteBex.App(new SolteBex.Literal(DorroNia.T_IN.singleton), new Mpl.Run.Cons(@as, new Mpl.Run.Cons(@do, null))), null)), null)));
        }
        /// <summary>
        /// A one-element SList on either side marks a strict bound: [x] with y gives x &lt; y, x
        /// with [y] gives x &lt; y on the unwrapped item, and plain x, y give x &lt;= y. The left
        /// side is checked first, so with two one-element lists only the left one is unwrapped.
        /// </summary>
        public static object build_rangePart(object @as, object by) {
            if (((Mpl.Run.Tag) @as).m_tag == 7) {
                SolteBex.SList lowerList = (SolteBex.SList) @as;
                object lowerItems = lowerList.Field1;
                if (lowerItems != null) {
                    Mpl.Run.Cons lowerCell = (Mpl.Run.Cons) lowerItems;
                    if (lowerCell.Field2 == null) {
                        return new SolteBex.App(new SolteBex.Literal(DorroNia.T_MC_LT.singleton), new Mpl.Run.Cons(lowerCell.Field1, new Mpl.Run.Cons(by, null)));
                    }
                }
            }
            if (((Mpl.Run.Tag) by).m_tag == 7) {
                SolteBex.SList upperList = (SolteBex.SList) by;
                object upperItems = upperList.Field1;
                if (upperItems != null) {
                    Mpl.Run.Cons upperCell = (Mpl.Run.Cons) upperItems;
                    if (upperCell.Field2 == null) {
                        return new SolteBex.App(new SolteBex.Literal(DorroNia.T_MC_LT.singleton), new Mpl.Run.Cons(@as, new Mpl.Run.Cons(upperCell.Field1, null)));
                    }
                }
            }
            return new SolteBex.App(new SolteBex.Literal(DorroNia.T_MC_LTEQ.singleton), new Mpl.Run.Cons(@as, new Mpl.Run.Cons(by, null)));
        }
        /// <summary>
        /// Returns True for the four tags 168 to 171 and null otherwise, so callers test for null
        /// rather than false.
        /// </summary>
        public static object isBasicSet(object @as) {
            if (((Mpl.Run.Tag) @as).m_tag == 0) {
                SolteBex.Literal literal = (SolteBex.Literal) @as;
                switch (((Mpl.Run.Tag)literal.Field1).m_tag) {
                    case 168:
                    case 169:
                    case 170:
                    case 171:
                        return Mpl.Run.True.singleton;
                }
            }
            return null;
        }
        /// <summary>
        /// Tags 0, 2, 3 and 4 raise a pattern match exception; every other tag emits "end_proc".
        /// </summary>
        public static object eEndProc(object @as) {
            switch (((Mpl.Run.Tag) @as).m_tag) {
                case 0:
                case 2:
                case 3:
                case 4:
                    throw new Mpl.Run.AppException("pattern match exception");
            }
            return emitString("end_proc");
        }
        public static object iExpr(object @as) {
            return new SolteBex.Literal(new DorroNia.ITok(@as));
        }
        /// <summary>
        /// Removes only one level of Parens; a Parens nested inside is returned as it is.
        /// </summary>
        public static object stripParens(object @as) {
            if (((Mpl.Run.Tag) @as).m_tag == 2) {
                SolteBex.Parens parens = (SolteBex.Parens) @as;
                return parens.Field1;
            }
            return @as;
        }
    }
}
