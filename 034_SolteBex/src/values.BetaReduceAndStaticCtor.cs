/*
 * Rewrites and inspects a symbolic expression tree whose node kinds (Seq, Parens, SMat, App, SLam,
 * SList, SPiecewise, Progn, NLam, SNPair, SVec, SRaw, Literal) hold child expressions in
 * Field1/Field2. betaReduce substitutes a replacement for a variable throughout a tree, and freeOf
 * reports whether a variable occurs anywhere in one; mapExpr applies a function to a node's
 * immediate children. Truth follows the runtime convention: Mpl.Run.True.singleton means true and
 * null means false. Per-element work is done by closures built from delegate fields (az, ba, bb,
 * bc, freeOf78) that the static constructor assigns before any method here can run. Small helpers
 * (dg, dh, di, dj) are the bodies of those closures and unpack captured environments or
 * two-element pairs.
 */
namespace SolteBex
{
    public partial class values
    {
        /// <summary>
        /// Returns true for the nine node kinds mapExpr can rebuild, and null for Literal, SLam,
        /// NLam, SRaw and non-node values, which mapExpr throws on; callers can test this first.
        /// </summary>
        public static object maps(object @as)
        {
            switch (@as)
            {
                case Seq _:
                case Parens _:
                case SMat _:
                case App _:
                case SList _:
                case SPiecewise _:
                case Progn _:
                case SNPair _:
                case SVec _:
                    return Mpl.Run.True.singleton;
                default:
                    return null;
            }
        }

        public static object smap_1(object @as, object by)
        {
            return Lorrevex.MatVal.vectorize((Mpl.Run.Function)@as, new object[] { by });
        }

        public static object mapExpr(object @as, object by)
        {
            switch (by)
            {
                case Seq seq:
                    return new Seq(MplPrelude.values.map(@as, seq.Field1));
                case Parens parens:
                    return new Parens(((Mpl.Run.Function)@as).Call_1<object, object>(parens.Field1));
                case SMat mat:
                    return new SMat(smap_1(@as, mat.Field1));
                case App app:
                    return new App(((Mpl.Run.Function)@as).Call_1<object, object>(app.Field1), MplPrelude.values.map(@as, app.Field2));
                case SList list:
                    return new SList(MplPrelude.values.map(@as, list.Field1));
                case SPiecewise piecewise:
                    // Each piecewise entry is a two-element array; the az closure captures @as so
                    // dg maps both halves of every entry.
                    return new SPiecewise(MplPrelude.values.map(Mpl.Run.Function.closure<object>(az, @as, 2), piecewise.Field1));
                case Progn progn:
                    return new Progn(MplPrelude.values.map(@as, progn.Field1));
                case SNPair pair:
                    // Only Field1 is transformed; Field2 is carried into the new pair unchanged.
                    return new SNPair(((Mpl.Run.Function)@as).Call_1<object, object>(pair.Field1), pair.Field2);
                case SVec vec:
                    return new SVec(((Mpl.Run.Function)@as).Call_1<object, object>(vec.Field1), MplPrelude.values.map(@as, vec.Field2));
            }
            // Reached for the same inputs on which maps returns null.
            throw new Mpl.Run.AppException("pattern match exception");
        }

        public static object dg(object @as, object by)
        {
            object[] pair = (object[])by;
            object[] result = new object[2];
            result[0] = ((Mpl.Run.Function)@as).Call_1<object, object>(pair[0]);
            result[1] = ((Mpl.Run.Function)@as).Call_1<object, object>(pair[1]);
            return result;
        }

        public static object betaReduce(object @as, object by, object body)
        {
            // Packs variable and replacement so one closure over ba carries both into each map
            // call; dh reads them back as env[0] and env[1].
            object[] env = new object[] { @as, by };
            // The whole-body match is tested before the switch, so a body equal to the variable is
            // replaced whatever node kind it is.
            if (expr_eq(body, @as) != null)
                return by;
            switch (body)
            {
                case Literal literal:
                    // Literals that are not the variable come back as the same object, not as
                    // copies.
                    switch (literal.Field1)
                    {
                        case DorroNia.Id _:
                        case DorroNia.LabeledId _:
                            if (expr_eq(body, @as) != null)
                                return by;
                            return body;
                        default:
                            return body;
                    }
                case Seq seq:
                    return new Seq(MplPrelude.values.map(Mpl.Run.Function.closure<object[]>(ba, env, 2), seq.Field1));
                case Parens parens:
                    return new Parens(dh(env, parens.Field1));
                case SMat mat:
                    return new SMat(smap_1(Mpl.Run.Function.closure<object[]>(ba, env, 2), mat.Field1));
                case App app:
                    return new App(dh(env, app.Field1), MplPrelude.values.map(Mpl.Run.Function.closure<object[]>(ba, env, 2), app.Field2));
                case SLam lambda:
                    // The lambda rebinds @as, so its body is left untouched; a new SLam with the
                    // same fields is still returned.
                    if (expr_in(@as, lambda.Field1) != null)
                        return new SLam(lambda.Field1, lambda.Field2);
                    return new SLam(lambda.Field1, dh(env, lambda.Field2));
                case SList list:
                    return new SList(MplPrelude.values.map(Mpl.Run.Function.closure<object[]>(ba, env, 2), list.Field1));
                case SPiecewise piecewise:
                    // reducer is the substitution closure; wrapping it in bb makes di apply it to
                    // both halves of each piecewise pair.
                    object reducer = Mpl.Run.Function.closure<object[]>(ba, env, 2);
                    return new SPiecewise(MplPrelude.values.map(Mpl.Run.Function.closure<object>(bb, reducer, 2), piecewise.Field1));
                case Progn progn:
                    return new Progn(MplPrelude.values.map(Mpl.Run.Function.closure<object[]>(ba, env, 2), progn.Field1));
                case NLam nlam:
                    // Field1 is kept and substitution is mapped over the Field2 list without the
                    // parameter check the SLam case makes.
                    return new NLam(nlam.Field1, MplPrelude.values.map(Mpl.Run.Function.closure<object[]>(ba, env, 2), nlam.Field2));
                case SNPair pair:
                    // Field2 of the pair is not reduced.
                    return new SNPair(dh(env, pair.Field1), pair.Field2);
                case SVec vec:
                    return new SVec(dh(env, vec.Field1), MplPrelude.values.map(Mpl.Run.Function.closure<object[]>(ba, env, 2), vec.Field2));
                case SRaw raw:
                    // Raw nodes are copied with both fields as they are; their text is not parsed
                    // or searched here.
                    return new SRaw(raw.Field1, raw.Field2);
            }
            throw new Mpl.Run.AppException("pattern match exception");
        }

        /// <summary>
        /// Body of the ba closure: unpacks the environment built in betaReduce as variable then
        /// replacement.
        /// </summary>
        public static object dh(object[] @as, object by)
        {
            return betaReduce(@as[0], @as[1], by);
        }

        /// <summary>
        /// Body of the bb closure: applies the captured function to both halves of a two-element
        /// array and returns a new array.
        /// </summary>
        public static object di(object @as, object by)
        {
            object[] pair = (object[])by;
            return new object[] { ((Mpl.Run.Function)@as).Call_1<object, object>(pair[0]), ((Mpl.Run.Function)@as).Call_1<object, object>(pair[1]) };
        }

        /// <summary>
        /// Returns the node kind as a string; any value that is not one of these nodes gives
        /// "Other" rather than throwing.
        /// </summary>
        public static object typeOf(object @as)
        {
            switch (@as)
            {
                case Literal _:
                    return "Literal";
                case Seq _:
                    return "Seq";
                case Parens _:
                    return "Parens";
                case SMat _:
                    return "SMat";
                case App _:
                    return "App";
                case SLam _:
                    return "SLam";
                case SList _:
                    return "SList";
                case SPiecewise _:
                    return "SPiecewise";
                case Progn _:
                    return "Progn";
                case NLam _:
                    return "NLam";
                case SNPair _:
                    return "SNPair";
                case SVec _:
                    return "SVec";
                case SRaw _:
                    return "SRaw";
                default:
                    return "Other";
            }
        }

        public static object allMatrixElemsTrue(object @as, object by)
        {
            object matrix = McdRun.values.as_matrix(by);
            int cols = (int)McdRun.values.cols(matrix);
            int rows = (int)McdRun.values.rows(matrix);
            for (int row = 0; row != rows; row++)
            {
                for (int col = 0; col != cols; col++)
                {
                    if (((Mpl.Run.Function)@as).Call_1<object, object>(((Lorrevex.MatVal)matrix).mcd_get_2((uint)row, (uint)col)) == null)
                        return null;
                }
            }
            return Mpl.Run.True.singleton;
        }

        /// <summary>
        /// Walks a Cons list recursively, where null is the empty list; the empty list is true.
        /// Example: for [a, b] with the predicate null on b, a passes, the call recurses, b fails
        /// and null is returned. Recursion depth equals the list length.
        /// </summary>
        public static object allTrue(object @as, object by)
        {
            if (by != null)
            {
                Mpl.Run.Cons cell = (Mpl.Run.Cons)by;
                if (((Mpl.Run.Function)@as).Call_1<object, object>(cell.Field1) != null)
                    return allTrue(@as, cell.Field2);
                return null;
            }
            return Mpl.Run.True.singleton;
        }

        public static object freeOf(object @as, object by)
        {
            if (expr_eq(@as, by) != null)
                return null;
            switch (by)
            {
                case Literal _:
                    return Mpl.Run.True.singleton;
                case Seq seq:
                    // freeOf78 is called with @as alone, and allTrue uses its result as a
                    // one-argument predicate for each element.
                    return allTrue(((Mpl.Run.Function)freeOf78).Call_1<object, object>(@as), seq.Field1);
                case Parens parens:
                    return freeOf(@as, parens.Field1);
                case SMat mat:
                    return allMatrixElemsTrue(((Mpl.Run.Function)freeOf78).Call_1<object, object>(@as), mat.Field1);
                case App app:
                    if (freeOf(@as, app.Field1) != null)
                        return allTrue(((Mpl.Run.Function)freeOf78).Call_1<object, object>(@as), app.Field2);
                    return null;
                case SLam lambda:
                    // Parameters of the lambda bind @as, so an occurrence inside its body does not
                    // count.
                    if (expr_in(@as, lambda.Field1) != null)
                        return Mpl.Run.True.singleton;
                    return freeOf(@as, lambda.Field2);
                case SList list:
                    return allTrue(((Mpl.Run.Function)freeOf78).Call_1<object, object>(@as), list.Field1);
                case SPiecewise piecewise:
                    // The bc closure captures @as so dj checks both halves of each piecewise pair.
                    return allTrue(Mpl.Run.Function.closure<object>(bc, @as, 2), piecewise.Field1);
                case Progn progn:
                    return allTrue(((Mpl.Run.Function)freeOf78).Call_1<object, object>(@as), progn.Field1);
                case NLam nlam:
                    // If @as is among Field2, the variable is bound and counts as absent;
                    // otherwise Field1 is called as a function on Field2 and that result is
                    // searched.
                    if (expr_in(@as, nlam.Field2) != null)
                        return Mpl.Run.True.singleton;
                    return freeOf(@as, ((Mpl.Run.Function)nlam.Field1).Call_1<object, object>(nlam.Field2));
                case SNPair pair:
                    return freeOf(@as, pair.Field1);
                case SVec vec:
                    if (freeOf(@as, vec.Field1) != null)
                        return allTrue(((Mpl.Run.Function)freeOf78).Call_1<object, object>(@as), vec.Field2);
                    return null;
                case SRaw raw:
                    // The raw text is parsed with both its fields and the parsed tree is searched;
                    // anything parseString throws propagates.
                    return freeOf(@as, parseString(raw.Field1, raw.Field2));
                default:
                    // Any value that is not a known node kind counts as free of the variable.
                    return Mpl.Run.True.singleton;
            }
        }

        public static object dj(object @as, object by)
        {
            object[] pair = (object[])by;
            if (freeOf(@as, pair[0]) != null)
                return freeOf(@as, pair[1]);
            return null;
        }

        /// <summary>
        /// Assigns every delegate field used as a closure body or callable value. Fields created
        /// with new F hold raw delegates that Function.closure later binds to an environment, and
        /// DelegateFunction.make wraps a named method with its arity. az, ba, bb, bc and freeOf78
        /// are the ones this file's methods use.
        /// </summary>
        static values()
        {
            a = new Mpl.Run.F<object, object, object>(bd);
            b = new Mpl.Run.F<object, object[], object>(be);
            c = new Mpl.Run.F<object, object, object>(bg);
            d = new Mpl.Run.F<object, object[], object>(bf);
            e = new Mpl.Run.F<object, object, object>(bi);
            f = new Mpl.Run.F<object, object, object>(bh);
            g = new Mpl.Run.F<object, object[], object>(bl);
            h = new Mpl.Run.F<object, object[], object>(bk);
            i = new Mpl.Run.F<object, object[], object>(bm);
            j = new Mpl.Run.F<object, object, object>(bn);
            tok_eq10 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object, object>(tok_eq), 2);
            k = new Mpl.Run.F<object, object, object>(bo);
            l = new Mpl.Run.F<object, object[], object>(bp);
            anonymous1314 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(anonymous13), 1);
            m = new Mpl.Run.F<object, object, object>(br);
            n = new Mpl.Run.F<object, object, object>(bq);
            build_subscript17 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object, object>(build_subscript), 2);
            o = new Mpl.Run.F<object, object, object>(bs);
            anonymous1920 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object, object>(anonymous19), 2);
            p = new Mpl.Run.F<object, object[], object>(bt);
            anonymous2223 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(anonymous22), 1);
            q = new Mpl.Run.F<object, object[], object>(bu);
            r = new Mpl.Run.F<object, object, object>(bx);
            s = new Mpl.Run.F<object, object[], object>(bw);
            t = new Mpl.Run.F<object, object, object>(bv);
            anonymous2829 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(anonymous28), 1);
            build_matrix30 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(build_matrix), 1);
            build_hold31 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(build_hold), 1);
            build_mcfloat32 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(build_mcfloat), 1);
            u = new Mpl.Run.F<object, object, object>(cb);
            v = new Mpl.Run.F<object, object[], object>(ca);
            w = new Mpl.Run.F<object, object, object>(bz);
            build_xproc136 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(build_xproc1), 1);
            x = new Mpl.Run.F<object, object, object>(cc);
            y = new Mpl.Run.F<object, object[], object>(ce);
            z = new Mpl.Run.F<object, object[], object>(cd);
            aa = new Mpl.Run.F<object, object[], object>(cf);
            ab = new Mpl.Run.F<object, object[], object>(ch);
            ac = new Mpl.Run.F<object, object, object>(cg);
            ad = new Mpl.Run.F<object, object, object>(co);
            ae = new Mpl.Run.F<object, object, object>(cn);
            af = new Mpl.Run.F<object, object[], object>(cl);
            ag = new Mpl.Run.F<object, object, object>(cm);
            ah = new Mpl.Run.F<object, object[], object>(ck);
            ai = new Mpl.Run.F<object, object, object>(cj);
            aj = new Mpl.Run.F<object, object, object>(ci);
            ak = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(cr), 1);
            al = new Mpl.Run.F<object, object, object>(cs);
            anonymous5253 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(anonymous52), 1);
            pfunc54 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(pfunc), 1);
            anonymous5556 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(anonymous55), 1);
            set_constructor57 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(set_constructor), 1);
            am = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(cu), 1);
            an = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(cw), 1);
            ao = new Mpl.Run.F<object, object, object>(cz);
            ap = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(ct), 1);
            aq = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(cy), 1);
            ar = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(cv), 1);
            at = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(cx), 1);
            is_op66 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object, object>(is_op), 2);
            parseAxiomTop67 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(parseAxiomTop), 1);
            parseString68 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object, object>(parseString), 2);
            au = new Mpl.Run.F<object, object, object>(db);
            av = new Mpl.Run.F<object, object, object>(da);
            aw = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(dc), 1);
            ax = new Mpl.Run.F<object, object, object>(dd);
            parseLiteralToken73 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object, object>(parseLiteralToken), 2);
            ay = new Mpl.Run.F<object, object, object, object>(df);
            az = new Mpl.Run.F<object, object, object>(dg);
            ba = new Mpl.Run.F<object, object[], object>(dh);
            bb = new Mpl.Run.F<object, object, object>(di);
            freeOf78 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object, object>(freeOf), 2);
            bc = new Mpl.Run.F<object, object, object>(dj);
            // Called only after every field above has been assigned.
            Update();
        }
    }

    /// <summary>
    /// Tagged value carrying one payload in Field1; the constructor passes 0 to the Tag base.
    /// </summary>
    public class OP_PARSE : Mpl.Run.Tag
    {
        public object Field1;

        public OP_PARSE(object value) : base(0)
        {
            Field1 = value;
        }

        public override string ToString()
        {
            // Renders as "(OP_PARSE " followed by the payload and a closing parenthesis.
            return Mpl.Run.DynamicType.MplConcat3("(OP_PARSE ", Field1, ")");
        }
    }
}
