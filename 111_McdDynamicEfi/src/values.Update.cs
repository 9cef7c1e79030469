/*
 * Builds the runtime's table of callable functions by storing, in static fields of values, the
 * objects returned by McdRun.values.menufunc and userfunc around local methods. For menufunc, each
 * call also receives a list of package singletons. Packages turns its arguments into a Cons chain
 * in the order given. Update passes that chain, two optional flag singletons, an argument-style
 * object and the target method to each wrapper call. Some fields take a method group directly,
 * others copy a field set earlier in the same method, and six pairs are joined through
 * op_declare_inverse once both halves exist.
 */
using Mpl.Run;

namespace McdDynamicEfi {
    public partial class values {
        /// <summary>
        /// Packages builds a Cons chain from its arguments and keeps their order, so the first
        /// argument passed ends up in the outermost Cons. It takes any number of objects through
        /// params, so a call with one singleton and a call with three go through the same loop. In
        /// this file every call passes one to three package singletons. The chain it returns
        /// becomes the first argument of a menufunc call in Update.
        /// </summary>
        private static Cons Packages(params object[] packages) {
            // Starting from null lets the empty case fall out of the loop: with no arguments the
            // loop body never runs, and Packages returns null rather than an empty Cons. A null
            // array, as opposed to an empty one, would fail on packages.Length before the loop
            // starts.
            Cons list = null;
            // Walking the array from its last index down to zero lets each step pass the element
            // and the list built so far to the Cons constructor, so no reversal is needed
            // afterwards. For Packages(A, B), i starts at 1 and list becomes Cons(B, null). Then i
            // is 0 and list becomes Cons(A, Cons(B, null)), which leaves A, the first argument,
            // outermost. Walking forward instead would produce the chain in reverse order.
            for (int i = packages.Length - 1; i >= 0; i--)
                list = new Cons(packages[i], list);
            // Each call allocates a new chain. Two entries in Update that name the same singletons
            // still receive distinct Cons objects, because every registration calls Packages again
            // instead of sharing one list.
            return list;
        }

        /// <summary>
        /// Update fills the class's static function fields with one long sequence of assignments
        /// run from top to bottom. Most lines wrap a local method with McdRun.values.menufunc; a
        /// few use userfunc, assign a method group straight to a field, or copy a field that an
        /// earlier line has already set. Copies and op_declare_inverse calls read fields written
        /// above them, so those lines must stay below the lines they read. Calling Update again
        /// replaces each field assigned here with the results of new calls, and references taken
        /// from the earlier values are left as they were.
        /// </summary>
        public static void Update() {
            // The four singleton instances are read once into locals and reused by every call
            // below, so all wrappers built here receive the same flag and argument-style objects.
            // In the menufunc calls, free or null fills the second slot, ignoreVectorization or
            // null fills the third, and stdArgs, varArgs or a new McdRun.OptArgs fills the fourth.
            var free = McdRun.Free.singleton;
            var ignoreVectorization = McdRun.IgnoreVectorization.singleton;
            var stdArgs = McdRun.StdArgs.singleton;
            var varArgs = McdRun.VarArgs.singleton;

            // menufunc takes five arguments in a fixed order: the package chain from Packages,
            // free or null, ignoreVectorization or null, an argument-style object, and the method
            // to run. mc_papply and mc_PartialApply share every argument except the last, the
            // methods a and b. Both use varArgs with Undocumented as their only package.
            mc_papply = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, null, varArgs, a);
            mc_PartialApply = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, null, varArgs, b);
            // d takes whatever c holds when this line runs. Nothing in Update writes c, so the
            // value comes from outside this method. A later assignment to c leaves d unchanged
            // until Update runs again.
            d = c;
            // e and f are built by two separate menufunc calls with identical arguments:
            // SolvingFns, no free flag, ignoreVectorization, varArgs and _macro_only2. Each field
            // receives the result of its own call rather than a copy of the other field.
            e = McdRun.values.menufunc(Packages(McdRun.SolvingFns.singleton), null, ignoreVectorization, varArgs, _macro_only2);
            f = McdRun.values.menufunc(Packages(McdRun.SolvingFns.singleton), null, ignoreVectorization, varArgs, _macro_only2);
            // userfunc takes no package chain, so make_vector and make_vector0 are built without
            // one. Their remaining arguments follow menufunc's order from the second slot onwards:
            // free, null, varArgs, then the method.
            make_vector = McdRun.values.userfunc(free, null, varArgs, MakeVector3);
            // make_vector0 repeats make_vector's arguments exactly except for the method, which is
            // MakeVector04 instead of MakeVector3.
            make_vector0 = McdRun.values.userfunc(free, null, varArgs, MakeVector04);
            // The op_ assignments here store method groups directly, without a menufunc wrapper.
            // Several of these methods are wrapped again further down: sbval7 as mc_sbval,
            // pdeinterp8 as mc_pdeinterp, rkfixed9 as mc_rkfixed, and interp13 as mc_interp.
            // op_Rkadapt, op_radau and op_AdamsBDF do not pair up that way. mc_rkadapt, mc_radau,
            // mc_Radau and mc_AdamsBDF wrap rkadapt113, radau123, radau5379 and dlsoda760, none of
            // which is Rkadapt10, radau5_SB11 or _dlsoda12.
            op_sbval = sbval7;
            op_pdeinterp = pdeinterp8;
            op_rkfixed = rkfixed9;
            op_Rkadapt = Rkadapt10;
            op_radau = radau5_SB11;
            op_AdamsBDF = _dlsoda12;
            op_interp = interp13;
            // mc_polyroots_1 is one of three polyroots entries with distinct target methods,
            // alongside mc_polyroots_2 and mc_polyroots. All three use SolvingFns, no free flag,
            // ignoreVectorization and stdArgs. The first two also put Undocumented ahead of
            // SolvingFns.
            mc_polyroots_1 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.SolvingFns.singleton), null, ignoreVectorization, stdArgs, polyroots_114);
            // op_SIUnitsOf, op_Im, op_Trunc and op_trunc receive the same methods that
            // mc_SIUnitsOf, mc_Im, mc_Trunc and mc_trunc wrap later. The direct method group and
            // the wrapped entry therefore run the same code but are stored in different fields.
            op_SIUnitsOf = get_PhysicalUnit15;
            op_Im = im16;
            op_Trunc = Trunc17;
            op_trunc = trunc18;
            // Unlike the coordinate entries tagged Undocumented further down, mc_CreateSpace and
            // mc_CreateMesh carry GraphingFns alone. Both take varArgs with null in both flag
            // slots.
            mc_CreateSpace = McdRun.values.menufunc(Packages(McdRun.GraphingFns.singleton), null, null, varArgs, h);
            mc_CreateMesh = McdRun.values.menufunc(Packages(McdRun.GraphingFns.singleton), null, null, varArgs, j);
            // The two numbers passed to McdRun.OptArgs vary per entry, here 5 and 8, and in each
            // OptArgs built in Update the first number is smaller than the second. Every such line
            // constructs its own OptArgs object, whereas stdArgs and varArgs are single instances
            // shared by all lines that use them.
            mc_LeastSquaresFit = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, null, new McdRun.OptArgs(5, 8), k);
            // mc_montecarlo takes OptArgs(3, 4) under DOEFns, while mc_LeastSquaresFit above takes
            // OptArgs(5, 8) under CurveFittingFns. Neither passes a flag in the second or third
            // slot.
            mc_montecarlo = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(3, 4), l);
            // The hhmmss, FIF and DMS entries come in threes. First comes the entry wrapping the
            // _inverse method with stdArgs, then the entry wrapping the other method with
            // OptArgs(1, 3), stored in m, n or o. An op_declare_inverse call then joins the two.
            // All six wrappers carry SpecialFns with the free flag.
            mc__2F_hhmmss = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), free, null, stdArgs, HMS_inverse27);
            m = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), free, null, new McdRun.OptArgs(1, 3), HMS28);
            // op_declare_inverse reads m and mc__2F_hhmmss as they stand at this point, so this
            // line must stay below both assignments. Moved above them, it would receive the values
            // those fields held before this call. The wrapper of HMS28 goes first and the wrapper
            // of HMS_inverse27 second, and the result is stored in inv_hhmmss.
            inv_hhmmss = McdRun.values.op_declare_inverse(m, mc__2F_hhmmss);
            mc__2F_FIF = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), free, null, stdArgs, FIF_inverse29);
            n = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), free, null, new McdRun.OptArgs(1, 3), FIF30);
            // The FIF triple follows the hhmmss layout exactly: FIF_inverse29 with stdArgs, FIF30
            // in n with OptArgs(1, 3), then inv_FIF built from n and mc__2F_FIF in that order.
            inv_FIF = McdRun.values.op_declare_inverse(n, mc__2F_FIF);
            mc__2F_DMS = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), free, null, stdArgs, DMS_inverse31);
            o = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), free, null, new McdRun.OptArgs(1, 3), DMS32);
            // inv_DMS is declared from o and mc__2F_DMS after both are set, matching the two
            // triples above.
            inv_DMS = McdRun.values.op_declare_inverse(o, mc__2F_DMS);
            // Each trig entry is paired with the a-prefixed entry on the next line, here tan33 and
            // atan34. Both use TrigFns, the free flag, no ignoreVectorization and stdArgs.
            mc_tan = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, tan33);
            mc_atan = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, atan34);
            // Each trig pair is declared right after its two halves: mc_tan, then mc_atan, then
            // inv_tan. Unlike the hhmmss, FIF and DMS triples, the non-a wrapper is created first
            // here. The argument order to op_declare_inverse is still the same: the non-a wrapper
            // first, its counterpart second.
            inv_tan = McdRun.values.op_declare_inverse(mc_tan, mc_atan);
            mc_cos = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, cos35);
            mc_acos = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, acos36);
            // inv_cos is joined from mc_cos and mc_acos, each created on one of the two lines just
            // above.
            inv_cos = McdRun.values.op_declare_inverse(mc_cos, mc_acos);
            mc_sin = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, sin37);
            mc_asin = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, asin38);
            // inv_sin completes the sixth and last op_declare_inverse call in Update. sin37 and
            // asin38 are wrapped the same way as the tan and cos pairs.
            inv_sin = McdRun.values.op_declare_inverse(mc_sin, mc_asin);
            // op_lspline stores lspline39 directly. The same method is wrapped again as
            // mc_lspline, with InterpolationFns, no free flag, ignoreVectorization and stdArgs.
            op_lspline = lspline39;
            // The coordinate entries mc_xyz2sph, mc_xyz2cyl, mc_sph2xyz and mc_cyl2xyz share one
            // layout: Undocumented then GraphingFns, null in both flag slots, and OptArgs(1, 3).
            // mc_xy2pol and mc_pol2xy further down carry GraphingFns only and use OptArgs(1, 2).
            mc_xyz2sph = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.GraphingFns.singleton), null, null, new McdRun.OptArgs(1, 3), mc_xyz2sph42);
            mc_xyz2cyl = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.GraphingFns.singleton), null, null, new McdRun.OptArgs(1, 3), mc_xyz2cyl43);
            // mc_update2 and mc_update1 are built from different methods, mc_update244 and
            // mc_update145, with the same package chain and the same flags.
            mc_update2 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, ignoreVectorization, stdArgs, mc_update244);
            mc_update1 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, ignoreVectorization, stdArgs, mc_update145);
            // Six Undocumented truncation entries share one shape: truncFuzzy46, TruncFuzzy47,
            // floorFuzzy72, FloorFuzzy73, ceilFuzzy79 and CeilFuzzy80. Each carries Undocumented
            // then TruncationFns, with the free flag and stdArgs. The undecorated mc_trunc,
            // mc_Trunc, mc_floor, mc_Floor, mc_ceil and mc_Ceil wrap other methods and carry
            // TruncationFns alone.
            mc_truncMc11 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.TruncationFns.singleton), free, null, stdArgs, truncFuzzy46);
            mc_TruncMc11 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.TruncationFns.singleton), free, null, stdArgs, TruncFuzzy47);
            // mc_svds and mc_svdold wrap svds48 and svd49. Neither of these is svd104, the method
            // that mc_svd2 and mc_svd share further down.
            mc_svds = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, svds48);
            mc_svdold = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, svd49);
            // strip_units and mc_StripUnits both lead to dstrip50. strip_units holds the method
            // group itself; mc_StripUnits holds the menufunc wrapper around it, built with
            // Undocumented, the free flag, ignoreVectorization and stdArgs.
            strip_units = dstrip50;
            mc_StripUnits = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, ignoreVectorization, stdArgs, dstrip50);
            mc_sph2xyz = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.GraphingFns.singleton), null, null, new McdRun.OptArgs(1, 3), mc_sph2xyz51);
            mc_sleep = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, null, stdArgs, sleep52);
            // mc_setnumthreads here and mc_getmaxthreads below use the same package chain,
            // Undocumented then VectorFns, and the same flags, free and ignoreVectorization with
            // stdArgs. They wrap different methods.
            mc_setnumthreads = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, setNumThreads53);
            mc_Scale = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.DataAnalysisFns.singleton), null, null, stdArgs, Scale54);
            // Packages can take more than two singletons: here Undocumented, FileFns and ImageFns
            // are chained in that order. mc_LoadColormap below uses the same three in the same
            // order, so both colormap entries get equal package chains built as separate lists.
            mc_SaveColormap = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.FileFns.singleton, McdRun.ImageFns.singleton), free, null, stdArgs, SaveColormap55);
            mc_reserve = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, ignoreVectorization, stdArgs, reserve56);
            // mc_regress2 here and the Deprecated mc_regress further down wrap regress257 and
            // regress115. Both carry InterpolationFns after their leading singleton and pass null
            // in both flag slots.
            mc_regress2 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.InterpolationFns.singleton), null, null, stdArgs, regress257);
            mc_push = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, ignoreVectorization, stdArgs, push58);
            mc_polyroots_2 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.SolvingFns.singleton), null, ignoreVectorization, stdArgs, polyroots_259);
            // mc_PolyLookup and mc_Polyhedron share Undocumented then GraphingFns, null flags and
            // stdArgs. They wrap LookupPolyhedron60 and mc_Polyhedron61.
            mc_PolyLookup = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.GraphingFns.singleton), null, null, stdArgs, LookupPolyhedron60);
            mc_Polyhedron = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.GraphingFns.singleton), null, null, stdArgs, mc_Polyhedron61);
            // mc_plotfilter is the only entry in Update built with DevOnly, listed between
            // Undocumented and Plotting. It takes OptArgs(3, 4) with both flag slots null.
            mc_plotfilter = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.DevOnly.singleton, McdRun.Plotting.singleton), null, null, new McdRun.OptArgs(3, 4), ReduceData62);
            // mc_norm wraps norm_f64 and is Undocumented. The VectorFns entries mc_normi,
            // mc_norme, mc_norm2 and mc_norm1 further down each wrap their own method with the
            // same free and ignoreVectorization flags.
            mc_norm = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, norm_f64);
            mc_mapvector = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, ignoreVectorization, stdArgs, mc_mapvector65);
            mc_LoadColormap = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.FileFns.singleton, McdRun.ImageFns.singleton), free, null, stdArgs, LoadColormap66);
            // mc_IsFunction wraps the method r and carries ExpTypeFns after Undocumented. The
            // other Is entries, mc_IsRange, mc_IsString, mc_IsScalar, mc_IsNaN and mc_IsArray,
            // carry ExpTypeFns without Undocumented.
            mc_IsFunction = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.ExpTypeFns.singleton), free, null, stdArgs, r);
            mc_getmaxthreads = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, getMaxThreads68);
            // mc_fullfact2 and mc_fractfact2 mirror mc_fullfact and mc_fractfact further down. All
            // four use DOEFns, both flag slots null, and OptArgs(1, 2). The two here wrap
            // fullfact269 and fractfact270 and put Undocumented in front.
            mc_fullfact2 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(1, 2), fullfact269);
            mc_fractfact2 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(1, 2), fractfact270);
            // mc_fold is bound to mc_foldr71, so the field name and the method name differ.
            // Searching for the method by the field's name will not find it.
            mc_fold = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton), free, ignoreVectorization, stdArgs, mc_foldr71);
            mc_floorMc11 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.TruncationFns.singleton), free, null, stdArgs, floorFuzzy72);
            mc_FloorMc11 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.TruncationFns.singleton), free, null, stdArgs, FloorFuzzy73);
            // mc_filterNaN and mc_Scale are Undocumented DataAnalysisFns entries with null in both
            // flag slots. Untagged DataAnalysisFns entries below, such as mc_scores, mc_loadings
            // and mc_PCAvariance, use the same flags.
            mc_filterNaN = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.DataAnalysisFns.singleton), null, null, stdArgs, filterNaN74);
            mc_effectsgraph = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.DOEFns.singleton), null, null, stdArgs, effectsgraph75);
            mc_det = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, det_f76);
            mc_cyl2xyz = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.GraphingFns.singleton), null, null, new McdRun.OptArgs(1, 3), mc_cyl2xyz77);
            mc_ceilMc11 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.TruncationFns.singleton), free, null, stdArgs, ceilFuzzy79);
            mc_CeilMc11 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.TruncationFns.singleton), free, null, stdArgs, CeilFuzzy80);
            // mc_boxwilson2 and the later mc_boxwilson take the same OptArgs(1, 3) but wrap
            // BoxWilson281 and BoxWilson729. Only mc_boxwilson2 carries Undocumented.
            mc_boxwilson2 = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(1, 3), BoxWilson281);
            // mc_boxplotgraph and mc_effectsgraph are Undocumented DOEFns entries. The plain
            // mc_boxplot and mc_effects below wrap boxplot730 and Effects637, and of those two
            // only mc_effects takes OptArgs(2, 3).
            mc_boxplotgraph = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.DOEFns.singleton), null, null, stdArgs, boxplotgraph82);
            // mc_abs closes the Undocumented run. From the next line through mc_applybs, every
            // entry except mc_numol and its copy mc_numol1 carries Deprecated first.
            mc_abs = McdRun.values.menufunc(Packages(McdRun.Undocumented.singleton, McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, abs_f83);
            // In the Deprecated WaveletsFns entries the flag slots hold null then
            // ignoreVectorization. The Deprecated ImageFns entries leave both slots null, so the
            // second package singleton marks which layout a line follows.
            mc_wpts = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, wpts85);
            mc_wpti = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, wpti86);
            // Among the Deprecated wavelet entries that take OptArgs, mc_wpt, mc_iwpt, mc_idwt and
            // mc_dwt use (3, 5), and mc_waveterp, mc_wavelet and mc_dlwavelet use (5, 7).
            // mc_wavelet2d and mc_dlwavelet2d use (8, 10), and mc_waveterp2d uses (7, 9). The
            // mother, father, dlmother and dlfather entries use (2, 4), while their 2d-named
            // versions use (4, 7) or (3, 6).
            mc_wpt = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(3, 5), wpt87);
            mc_waveterp2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(7, 9), waveterp2d88);
            mc_waveterp = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(5, 7), waveterp89);
            mc_wavescale = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, wavescale90);
            mc_wavelet2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(8, 10), wavelet2d91);
            mc_wavelet = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(5, 7), wavelet92);
            mc_wavebs = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, wavebs93);
            mc_unismooth5 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, unismooth597);
            mc_unismooth = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, unismooth98);
            mc_unicrisp = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, unicrisp99);
            mc_twodconvol = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, twoDconv100);
            mc_symmlet = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, symmlet101);
            mc_swaveterp2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, swaveterp2d102);
            mc_swaveterp = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, swaveterp103);
            // mc_svd2 wraps svd104, the same method as mc_svd further down. The two entries differ
            // only in their package chain: Deprecated then VectorFns here, VectorFns alone there.
            // Their flags and stdArgs are identical.
            mc_svd2 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, svd104);
            // The Deprecated DiffEqFns entries mc_stiffr, mc_stiffb, mc_rkadapt, mc_radau and
            // mc_pdeinterp pass no free flag, ignoreVectorization and stdArgs. mc_dlsodij and
            // mc_dlsodi further down differ by passing null for ignoreVectorization and an
            // OptArgs.
            mc_stiffr = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, stiffr106);
            mc_stiffb = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, stiffb107);
            // mc_skeleton2 is Deprecated with stdArgs, while the later mc_skeleton takes
            // OptArgs(1, 2). Both carry ImageFns with null flags, and they wrap skeleton2108 and
            // skeleton300.
            mc_skeleton2 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, skeleton2108);
            mc_setwindow = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, setwindow109);
            mc_rotate90 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, rotate90110);
            mc_rotate270 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, rotate270111);
            mc_rotate180 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, rotate180112);
            mc_rkadapt = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, rkadapt113);
            mc_relerror = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, relerror114);
            mc_regress = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.InterpolationFns.singleton), null, null, stdArgs, regress115);
            // mc_recenter wraps fftshift116, so its field name and method name differ.
            mc_recenter = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, fftshift116);
            // mc_radau wraps radau123, which is neither radau5379 behind mc_Radau nor radau5_SB11
            // stored in op_radau. The three radau-named fields therefore reach three separate
            // methods.
            mc_radau = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, radau123);
            mc_put_5F_subband2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, put_subband2d124);
            mc_put_5F_subband = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, put_subband125);
            mc_put_5F_smooth2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, put_smooth2d126);
            mc_put_5F_smooth = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, put_smooth127);
            mc_put_5F_detail2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, put_detail2d128);
            mc_put_5F_detail = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, put_detail129);
            // mc_pdeinterp wraps pdeinterp8, the method op_pdeinterp holds directly near the top,
            // so both fields lead to the same code.
            mc_pdeinterp = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, pdeinterp8);
            mc_orthosmooth5 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, orthosmooth5130);
            mc_orthosmooth = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, orthosmooth131);
            mc_orthocrisp5 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, orthocrisp5132);
            mc_orthocrisp = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, orthocrisp133);
            // mc_numol sits among the Deprecated entries but carries only DiffEqFns. It uses
            // OptArgs(9, 10) with null in both flag slots and wraps mc_numol_alt134.
            mc_numol = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, null, new McdRun.OptArgs(9, 10), mc_numol_alt134);
            // mc_numol1 copies the value just stored in mc_numol, so both fields hold the same
            // menufunc result. This line has to stay below the one that sets mc_numol, or it would
            // pick up the value from before this call.
            mc_numol1 = mc_numol;
            mc_mother2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(4, 7), mother2d135);
            mc_mother = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(2, 4), mother136);
            // mc_medfilt1d carries SignalProcessingFns and mc_medfilt carries ImageFns after
            // Deprecated. Both pass null in both flag slots with stdArgs.
            mc_medfilt1d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, medfilt1d137);
            mc_medfilt = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, medfilt138);
            mc_makeri = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, makeri140);
            mc_mag = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, magnitude141);
            mc_lct = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, lct143);
            mc_laplace8 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, laplace8144);
            mc_laplace4 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, laplace4145);
            mc_laplace24 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, laplace24146);
            mc_iwpts = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, iwpts147);
            mc_iwpti = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, iwpti148);
            mc_iwpt = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(3, 5), iwpt149);
            mc_iwave2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, iwave2d150);
            mc_invert2 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, invert2151);
            mc_invert = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, invert152);
            mc_imsnr = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, imsnr153);
            mc_imquant2 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, imquant2154);
            mc_imquant = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, imquant155);
            mc_immse = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, immse156);
            mc_ilct = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, ilct157);
            mc_idwts = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, idwts158);
            mc_idwti = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, idwti159);
            mc_idwt = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(3, 5), idwt160);
            // mc_idwavelet and mc_dwavelet are Deprecated under SignalProcessingFns rather than
            // WaveletsFns. They therefore take null in the third slot, where the Deprecated
            // WaveletsFns entries pass ignoreVectorization.
            mc_idwavelet = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, idwavelet161);
            mc_idct2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, idct2d162);
            mc_icpt = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, icpt163);
            mc_icostr = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, icostr164);
            mc_get_5F_subband2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, get_subband2d166);
            mc_get_5F_subband = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, get_subband167);
            mc_get_5F_smooth2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, get_smooth2d168);
            mc_get_5F_smooth = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, get_smooth169);
            mc_get_5F_detail2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, get_detail2d170);
            mc_get_5F_detail = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, get_detail171);
            mc_gaussdeconv = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, gaussdeconv172);
            mc_gaussconv = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, gaussconv173);
            mc_father2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(3, 6), father2d174);
            mc_father = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(2, 4), father175);
            mc_extract_5F_basis = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, extract_basis176);
            mc_evaltbl = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, evaltbl177);
            mc_evalbs = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, evalbs178);
            mc_erode8 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, erode8179);
            mc_erode4 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, erode4180);
            mc_dwts = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, dwts181);
            mc_dwti = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, dwti182);
            mc_dwt = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(3, 5), dwt183);
            mc_dwavelet = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, dwavelet184);
            mc_dlwavelet2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(8, 10), dlwavelet2d185);
            mc_dlwavelet = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(5, 7), dlwavelet186);
            // mc_dlsodij and mc_dlsodi take OptArgs(8, 9) and OptArgs(7, 8) and pass null for both
            // flags, unlike the other Deprecated DiffEqFns entries.
            mc_dlsodij = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.DiffEqFns.singleton), null, null, new McdRun.OptArgs(8, 9), odepackMJ187);
            mc_dlsodi = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.DiffEqFns.singleton), null, null, new McdRun.OptArgs(7, 8), odepackM188);
            mc_dlmother2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(4, 7), dlmother2d189);
            mc_dlmother = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(2, 4), dlmother190);
            mc_dlfather2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(3, 6), dlfather2d191);
            mc_dlfather = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(2, 4), dlfather192);
            mc_dilate8 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, dilate8193);
            mc_dilate4 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, dilate4194);
            mc_difedge = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, difedge195);
            mc_diacrisp = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, diacrisp196);
            mc_dct2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, dct2d197);
            mc_daublet = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, daublet198);
            mc_create_5F_level = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, create_level199);
            mc_costr = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, costr200);
            mc_correl2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.StatisticsFns.singleton), null, null, stdArgs, correl2d201);
            mc_correl = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.StatisticsFns.singleton), null, null, stdArgs, correl202);
            // mc_convolve5, mc_convolve3 and mc_convol are Deprecated VectorFns entries with both
            // flag slots null. The later mc_convolve carries VectorFns alone, with the free flag
            // and OptArgs(2, 4), and wraps convolve689.
            mc_convolve5 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.VectorFns.singleton), null, null, stdArgs, convolve5203);
            mc_convolve3 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.VectorFns.singleton), null, null, stdArgs, convolve3204);
            mc_convol2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, convol2d205);
            mc_convol = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.VectorFns.singleton), null, null, stdArgs, convol206);
            mc_coiflet = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, coiflet207);
            mc_bulstoer = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, bulstoer208);
            mc_bl = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, bl209);
            mc_binarize_5F_auto = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, binarize_auto210);
            mc_binarize2 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, binarize2211);
            mc_best_5F_basis = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, best_basis212);
            mc_basis_5F_display2d = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, basis_display2d213);
            mc_augment3 = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.ImageFns.singleton), null, null, stdArgs, augment3214);
            mc_applytbl = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, applytbl215);
            // mc_applybs ends the Deprecated run. After it, only mc_interpolate and mc_deconvol
            // carry Deprecated, and no later entry carries Undocumented.
            mc_applybs = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, applybs216);
            // mc_Φ and mc_δ are PiecewiseFns entries with the free flag. mc_Γ uses SpecialFns with
            // no flags and OptArgs(1, 2).
            mc_Φ = McdRun.values.menufunc(Packages(McdRun.PiecewiseFns.singleton), free, null, stdArgs, heaviside217);
            mc_Γ = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, new McdRun.OptArgs(1, 2), Gamma218);
            mc_δ = McdRun.values.menufunc(Packages(McdRun.PiecewiseFns.singleton), free, null, stdArgs, delta219);
            // _sym_error220 backs many names: mc_Δ, mc_Zeta, all ten FnAnalysis entries, the
            // elliptic and Fresnel entries, mc_Si, mc_Ci, mc_Ei, mc_polylog, mc_numer, mc_denom
            // and others. Each is built with the free flag, ignoreVectorization and varArgs, so
            // they differ only in field and package. A change to _sym_error220 reaches all of them
            // at once.
            mc_Δ = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_zoom = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, zoom221);
            mc_Zeta = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_yulew = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, yulew222);
            // mc_ys, like mc_js further down, has no _2E_sc companion. It wraps Zys223 with
            // BesselFns and null in both flag slots, the layout every BesselFns entry in Update
            // uses.
            mc_ys = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, Zys223);
            // Each _2E_sc Bessel entry is followed at once by a copy of its field into a
            // short-named field, here s. The _2E_sc entry wraps the EZ-prefixed method, and the
            // matching undecorated entry wraps the Z-prefixed one. The copy must come after the
            // _2E_sc assignment; swapped, s would keep the value from before this call.
            mc_Yn_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZYn224);
            s = mc_Yn_2E_sc;
            mc_Yn = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZYn225);
            // The colour conversion entries use ImageFns, null flags and OptArgs(1, 3). They are
            // this one, mc_ycbcr_5F_to_5F_rgb, the five mc_rgb_5F_to_5F entries,
            // mc_hsv_5F_to_5F_rgb and mc_hls_5F_to_5F_rgb. mc_gray_5F_to_5F_rgb differs and uses
            // stdArgs.
            mc_yiq_5F_to_5F_rgb = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), yiq_to_rgb3226);
            mc_ycbcr_5F_to_5F_rgb = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), ycbcr_to_rgb3227);
            mc_Y1_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZY1228);
            t = mc_Y1_2E_sc;
            mc_Y1 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZY1229);
            mc_Y0_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZY0230);
            u = mc_Y0_2E_sc;
            mc_Y0 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZY0231);
            // mc_xy2pol and mc_pol2xy use OptArgs(1, 2), one lower in the second number than the
            // three-coordinate entries near the top, which use OptArgs(1, 3).
            mc_xy2pol = McdRun.values.menufunc(Packages(McdRun.GraphingFns.singleton), null, null, new McdRun.OptArgs(1, 2), mc_xy2pol232);
            mc_wiener2d = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, wiener2d244);
            mc_whiten = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, whitenoise245);
            mc_Weibull = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, Weibull246);
            mc_wave2d = McdRun.values.menufunc(Packages(McdRun.WaveletsFns.singleton), null, null, stdArgs, wave2d247);
            mc_wave = McdRun.values.menufunc(Packages(McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, wave248);
            mc_walsh = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, walsh249);
            mc_vertflip = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, vertflip253);
            // The StringFns entries mc_vec2str, mc_strlen, mc_str2vec, mc_str2num, mc_num2str and
            // mc_error pass the free flag with stdArgs. mc_format and mc_concat take varArgs
            // instead.
            mc_vec2str = McdRun.values.menufunc(Packages(McdRun.StringFns.singleton), free, null, stdArgs, vec2str254);
            // mc_vec_3, mc_vec_2 and mc_vec wrap mc_vec_3255, mc_vec_2256 and vec0257 with the
            // same VectorFns package and flags.
            mc_vec_3 = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), null, ignoreVectorization, stdArgs, mc_vec_3255);
            mc_vec_2 = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), null, ignoreVectorization, stdArgs, mc_vec_2256);
            mc_vec = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), null, ignoreVectorization, stdArgs, vec0257);
            // The statistics entries mc_var, mc_Var, mc_stdev, mc_Stdev, mc_skew, mc_mode,
            // mc_median, mc_mean, mc_kurt, mc_hmean and mc_gmean take varArgs with no free flag
            // and ignoreVectorization. mc_cvar and mc_corr use stdArgs.
            mc_var = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, var258);
            mc_Var = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, Var259);
            // interpolate260 is registered twice. mc_interpolate places it under Deprecated then
            // SignalProcessingFns, and mc_upsample under SignalProcessingFns alone. All other
            // arguments match, so both names run the same method.
            mc_interpolate = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.SignalProcessingFns.singleton), null, null, stdArgs, interpolate260);
            mc_upsample = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, interpolate260);
            mc_Uniform = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, Uniform261);
            mc_Ucheb = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Ucheb262);
            // mc_trunc and mc_Trunc wrap trunc18 and Trunc17, the same methods held directly by
            // op_trunc and op_Trunc.
            mc_trunc = McdRun.values.menufunc(Packages(McdRun.TruncationFns.singleton), free, null, stdArgs, trunc18);
            mc_Trunc = McdRun.values.menufunc(Packages(McdRun.TruncationFns.singleton), free, null, stdArgs, Trunc17);
            mc_triangular = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, triangular264);
            mc_translate = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, translate265);
            mc_tr = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, tr266);
            // mc_timefreq, mc_timecorr, mc_snr, mc_cspectrum and mc_coherence take OptArgs(4, 5)
            // under SignalProcessingFns with null flags.
            mc_timefreq = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(4, 5), timefreq267);
            mc_timecorr = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(4, 5), timecorr268);
            mc_time = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), free, null, stdArgs, time269);
            mc_threshold = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, threshold270);
            mc_thin = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, thin272);
            mc_Thielecoeff = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, Thielecoeff273);
            mc_Thiele = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, Thiele274);
            mc_Tcheb = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Tcheb275);
            mc_taprect = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, taprect276);
            mc_tanh = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, tanh277);
            mc_taguchi = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, Taguchi278);
            // mc_svd wraps svd104, the method shared with the Deprecated mc_svd2 above.
            mc_svd = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, svd104);
            mc_supsmooth = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, supsmooth279);
            mc_strlen = McdRun.values.menufunc(Packages(McdRun.StringFns.singleton), free, null, stdArgs, mc_strlen282);
            mc_str2vec = McdRun.values.menufunc(Packages(McdRun.StringFns.singleton), free, null, stdArgs, str2vec283);
            mc_str2num = McdRun.values.menufunc(Packages(McdRun.StringFns.singleton), free, null, stdArgs, str2num284);
            // mc_stft takes OptArgs(1, 4), the widest gap between the two OptArgs numbers among
            // the SignalProcessingFns entries.
            mc_stft = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(1, 4), stft287);
            mc_stdev = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, stdev288);
            mc_Stdev = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, Stdev289);
            mc_stderr = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton, McdRun.StatisticsFns.singleton), null, ignoreVectorization, stdArgs, std_err290);
            // mc_stack, like mc_augment below, takes varArgs with the free flag and
            // ignoreVectorization. mc_Spline2 takes varArgs with both flag slots null.
            mc_stack = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, varArgs, stack292);
            mc_Spline2 = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, varArgs, Spline2293);
            mc_Spear = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, null, stdArgs, Spear294);
            mc_sort = McdRun.values.menufunc(Packages(McdRun.SortingFns.singleton), free, ignoreVectorization, stdArgs, sort295);
            mc_sobel = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, sobel296);
            mc_snr = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(4, 5), snr297);
            mc_slope = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, slope298);
            mc_skew = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, skew299);
            mc_skeleton = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 2), skeleton300);
            // mc_SIUnitsOf wraps get_PhysicalUnit15, the method op_SIUnitsOf holds directly, and
            // carries ExpTypeFns.
            mc_SIUnitsOf = McdRun.values.menufunc(Packages(McdRun.ExpTypeFns.singleton), free, null, stdArgs, get_PhysicalUnit15);
            mc_sintr = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, sintr301);
            mc_sinh = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, sinh302);
            mc_sinc = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, sinc304);
            // mc_signum takes OptArgs(1, 2) under ComplexNumbersFns. mc_sign wraps sign306 under
            // PiecewiseFns with the free flag and stdArgs.
            mc_signum = McdRun.values.menufunc(Packages(McdRun.ComplexNumbersFns.singleton), null, null, new McdRun.OptArgs(1, 2), mc_signum305);
            mc_sign = McdRun.values.menufunc(Packages(McdRun.PiecewiseFns.singleton), free, null, stdArgs, sign306);
            // The ten FnAnalysis entries from here through mc_getVariables all wrap _sym_error220
            // with identical flags, so they differ only in the field they fill.
            mc_globalMaxima = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_globalMinima = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_globalExtrema = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_localMaxima = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_localMinima = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_localExtrema = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_discontPoints = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_isContinuous = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_hasVariables = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_getVariables = McdRun.values.menufunc(Packages(McdRun.FnAnalysis.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_ellipticPi = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_ellipticE = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_ellipticK = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_ellipticF = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_li = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_Li = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_Si = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_Shi = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_shape_5F_features = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, shape_features307);
            // Every RandomNumbersFns entry, from mc_Seed through mc_rbeta, uses the free flag, no
            // ignoreVectorization and stdArgs. The ProbDistribFns and ProbDensityFns entries leave
            // both flag slots null instead.
            mc_Seed = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, Seed308);
            mc_sech = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, sech309);
            mc_sec = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, sec310);
            mc_scores = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton), null, null, stdArgs, scores312);
            // mc_scale takes OptArgs(1, 3) under ImageFns. mc_Scale above is an Undocumented
            // DataAnalysisFns entry with stdArgs and wraps Scale54 rather than scale313.
            mc_scale = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), scale313);
            // mc_sbval wraps sbval7, the method op_sbval holds directly.
            mc_sbval = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, sbval7);
            mc_rweibull = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rweibull314);
            mc_runif = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, runif315);
            mc_rt = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rt316);
            mc_rref = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, rref318);
            mc_rpois = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rpois319);
            mc_rows = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, null, stdArgs, rows320);
            mc_rowgrad = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, rowgrad321);
            mc_Round = McdRun.values.menufunc(Packages(McdRun.TruncationFns.singleton), free, null, stdArgs, Round322);
            // mc_round takes OptArgs(1, 2), while mc_Round beside it takes stdArgs. Both carry
            // TruncationFns and the free flag.
            mc_round = McdRun.values.menufunc(Packages(McdRun.TruncationFns.singleton), free, null, new McdRun.OptArgs(1, 2), mc_round323);
            mc_rotate = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, rotate324);
            mc_robinson5 = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, robinson5325);
            mc_robinson3 = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, robinson3326);
            mc_roberts = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, roberts327);
            mc_rnorm = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rnorm328);
            mc_rnd = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rand329);
            mc_rnbinom = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rnbinom330);
            mc_rlogis = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rlogis331);
            mc_rlnorm = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rlnorm332);
            // mc_rkfixed wraps rkfixed9, shared with op_rkfixed, and passes no free flag,
            // ignoreVectorization and stdArgs.
            mc_rkfixed = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, rkfixed9);
            mc_rhypergeom = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rhypergeom333);
            mc_rgeom = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rgeom334);
            mc_rgb_5F_to_5F_yiq = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), rgb_to_yiq3335);
            mc_rgb_5F_to_5F_ycbcr = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), rgb_to_ycbcr3336);
            mc_rgb_5F_to_5F_hsv = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), rgb_to_hsv3337);
            mc_rgb_5F_to_5F_hls = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), rgb_to_hls3338);
            mc_rgb_5F_to_5F_gray = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), rgb_to_gray3339);
            mc_rgamma = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rgamma340);
            mc_rF = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rF341);
            mc_rexp = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rexp342);
            mc_reverse = McdRun.values.menufunc(Packages(McdRun.SortingFns.singleton), free, null, stdArgs, reverse343);
            mc_response = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, response344);
            mc_resample = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, resample345);
            mc_replace = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, replace346);
            mc_remez = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, remez347);
            mc_relax = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, null, stdArgs, relax348);
            mc_reg_5F_grow = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, reg_grow349);
            mc_Re = McdRun.values.menufunc(Packages(McdRun.ComplexNumbersFns.singleton), null, null, stdArgs, re367);
            mc_rchisq = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rchisq368);
            mc_rcauchy = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rcauchy369);
            mc_rbinom = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rbinom370);
            mc_rbeta = McdRun.values.menufunc(Packages(McdRun.RandomNumbersFns.singleton), free, null, stdArgs, rbeta371);
            mc_rationalint = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, rationalint372);
            mc_rationalfitnp = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, null, varArgs, rationalfitnp373);
            mc_rationalfit = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, null, varArgs, rationalfit374);
            // The FinanceFns entries pass the free flag and no ignoreVectorization. mc_rate,
            // mc_pv, mc_ppmt, mc_pmt, mc_nper, mc_irr, mc_ipmt, mc_fv, mc_cumprn and mc_cumint
            // take OptArgs; the rest take stdArgs.
            mc_rate = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(3, 6), rate375);
            // mc_rank passes ignoreVectorization in the third slot and mc_Rank passes null. They
            // wrap rank376 and Rank377.
            mc_rank = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, rank376);
            mc_Rank = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, null, stdArgs, Rank377);
            mc_randomize = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, randomize378);
            // mc_Radau wraps radau5379 with OptArgs(5, 8), a method distinct from mc_radau's
            // radau123 and op_radau's radau5_SB11.
            mc_Radau = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, ignoreVectorization, new McdRun.OptArgs(5, 8), radau5379);
            // The ProbDistribFns entries here and below pass null in both flag slots with stdArgs;
            // mc_cnorm near the end uses the same layout.
            mc_qweibull = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qweibull380);
            mc_qunif = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qunif381);
            mc_quickscreen = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(2, 3), QuickScreen382);
            mc_quantize = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, quantize383);
            mc_quantfilt = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, quantfilt384);
            mc_qt = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qt385);
            // mc_QR and mc_qr wrap QR386 and qr387. Only mc_QR takes OptArgs(1, 2).
            mc_QR = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, new McdRun.OptArgs(1, 2), QR386);
            mc_qr = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, qr387);
            mc_qqplot = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, null, new McdRun.OptArgs(1, 2), qqplot388);
            mc_qpois = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qpois389);
            mc_qnorm = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qnorm390);
            mc_qnbinom = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qnbinom391);
            mc_qlogis = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qlogis392);
            mc_qlnorm = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qlnorm393);
            mc_qhypergeom = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qhypergeom394);
            mc_qgeom = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qgeom395);
            mc_qgamma = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qgamma396);
            mc_qF = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, QF397);
            mc_qexp = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qexp398);
            mc_qchisq = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qchisq399);
            mc_qcauchy = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qcauchy400);
            mc_qbinom = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qbinom401);
            mc_qbeta = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Qbeta402);
            mc_pweibull = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pweibull404);
            mc_pv = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(3, 5), pv405);
            mc_punif = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Punif407);
            mc_pt = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pt408);
            mc_pspline = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, ignoreVectorization, stdArgs, pspline409);
            // mc_pspectrum, mc_multirate, mc_bandstop and mc_bandpass take OptArgs(3, 4), while
            // mc_lowpass and mc_highpass take OptArgs(2, 3).
            mc_pspectrum = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(3, 4), pspectrum410);
            mc_Psi = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, new McdRun.OptArgs(1, 2), Psi411);
            mc_prewitt = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, prewitt412);
            mc_predict = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, ignoreVectorization, stdArgs, predict413);
            mc_ppois = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Ppois414);
            mc_ppmt = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(4, 6), ppmt415);
            // mc_polyroots wraps polyroots_0416. mc_polyroots_1 and mc_polyroots_2 near the top
            // wrap other methods.
            mc_polyroots = McdRun.values.menufunc(Packages(McdRun.SolvingFns.singleton), null, ignoreVectorization, stdArgs, polyroots_0416);
            // mc_polyroots0 copies the field set on the line above, so it holds the same value as
            // mc_polyroots. This line must stay after that one.
            mc_polyroots0 = mc_polyroots;
            mc_polylog = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_polyiter = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, polyiter417);
            mc_polyint = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, polyint418);
            mc_polycoeff = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, polycoeff422);
            mc_pol2xy = McdRun.values.menufunc(Packages(McdRun.GraphingFns.singleton), null, null, new McdRun.OptArgs(1, 2), mc_pol2xy423);
            mc_pnorm = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pnorm424);
            mc_pnbinom = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pnbinom425);
            mc_pmt = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(3, 5), pmt426);
            mc_plogis = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Plogis427);
            mc_plnorm = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Plnorm428);
            mc_plcorr = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, plcorr429);
            mc_plackettburman = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, PlackettBurman430);
            mc_phypergeom = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Phypergeom431);
            mc_phasecor = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, phasecor432);
            mc_phase = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, phase433);
            mc_pgeom = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pgeom434);
            mc_pgamma = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pgamma435);
            mc_pF = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, PF436);
            mc_pexp = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pexp437);
            mc_permut = McdRun.values.menufunc(Packages(McdRun.NumberTheoryFns.singleton), free, null, stdArgs, permut438);
            mc_percentile = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton, McdRun.StatisticsFns.singleton), null, null, stdArgs, percentile439);
            mc_pchisq = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pchisq440);
            mc_PCAvariance = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton), null, null, stdArgs, PCAvariance441);
            mc_pcauchy = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pcauchy442);
            mc_PCAeigenvals = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton), null, null, stdArgs, PCAeigenvals443);
            mc_pbinom = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pbinom444);
            mc_pbeta = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, Pbeta445);
            mc_pareto = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, Pareto446);
            mc_or = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, or448);
            mc_open = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, open449);
            mc_onefn = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, onefnoise450);
            mc_nuttall = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, nuttall451);
            mc_numer = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_num2str = McdRun.values.menufunc(Packages(McdRun.StringFns.singleton), free, null, stdArgs, mc_num2str452);
            mc_npv = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, stdArgs, npv453);
            mc_nper = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(3, 5), nper454);
            mc_normi = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, normi455);
            mc_norme = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, norme456);
            mc_Normal = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, Normal457);
            mc_norm2 = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, norm2458);
            mc_norm1 = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, norm1459);
            mc_nom = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, stdArgs, nom460);
            mc_Nipals2 = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton), null, null, stdArgs, Nipals2461);
            mc_Nipals = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton), null, null, stdArgs, Nipals462);
            mc_music = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, music463);
            mc_multirate = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(3, 4), multirate464);
            mc_multigrid = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, multigrid465);
            mc_mtaguchi = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, MixedTaguchi467);
            mc_movavg = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, null, stdArgs, movavg468);
            mc_moment_5F_invariant = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, moment_invariant469);
            mc_mode = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, mode470);
            mc_mod = McdRun.values.menufunc(Packages(McdRun.NumberTheoryFns.singleton), free, null, stdArgs, mod471);
            mc_mirr = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, stdArgs, mirr472);
            mc_min = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, varArgs, min473);
            mc_mhyper = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Mhyper474);
            mc_medsmooth = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, null, stdArgs, medsmooth475);
            mc_median = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, median476);
            mc_medfit = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, medfit477);
            mc_mean = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, mean478);
            mc_max = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, varArgs, max479);
            mc_matrix = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, null, stdArgs, matrix480);
            // mc_matdeconv and mc_funcdeconv take OptArgs(2, 3), while mc_matconv and mc_funconv
            // use stdArgs.
            mc_matdeconv = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(2, 3), matdeconv481);
            mc_matconv = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, matconv482);
            mc_mask = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, mask485);
            mc_LU = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, LU487);
            mc_lu = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, lu488);
            // mc_lspline wraps lspline39, which is already stored directly in op_lspline.
            mc_lspline = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, ignoreVectorization, stdArgs, lspline39);
            mc_lsolve = McdRun.values.menufunc(Packages(McdRun.SolvingFns.singleton, McdRun.VectorFns.singleton), null, ignoreVectorization, stdArgs, lsolve489);
            mc_lowpass = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(2, 3), lowpass490);
            mc_LogNormal = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, LogNormal492);
            // mc_log takes OptArgs(1, 2), while mc_ln and mc_ln0 below use stdArgs. All three
            // carry LogFns and the free flag.
            mc_log = McdRun.values.menufunc(Packages(McdRun.LogFns.singleton), free, null, new McdRun.OptArgs(1, 2), mc_log494);
            mc_loess = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, loess495);
            mc_localmin = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton), null, null, varArgs, localmin496);
            mc_localmax = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton), null, null, varArgs, localmax497);
            mc_loadings = McdRun.values.menufunc(Packages(McdRun.DataAnalysisFns.singleton), null, null, stdArgs, loadings498);
            mc_lnΓ = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, LnGamma499);
            mc_lnfit = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, lnfit500);
            mc_ln0 = McdRun.values.menufunc(Packages(McdRun.LogFns.singleton), free, null, stdArgs, log0501);
            mc_ln = McdRun.values.menufunc(Packages(McdRun.LogFns.singleton), free, null, stdArgs, log502);
            mc_linterp = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, ignoreVectorization, stdArgs, linterp503);
            mc_linfit = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, linfit504);
            mc_line = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, line505);
            mc_levelmap = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, levelmap507);
            mc_length = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, length508);
            mc_Leg = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Leg509);
            mc_lcorr = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, lcorr510);
            mc_lcm = McdRun.values.menufunc(Packages(McdRun.NumberTheoryFns.singleton), free, ignoreVectorization, varArgs, lcm511);
            mc_LambertW = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_Lag = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Lag513);
            mc_kurt = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, kurt514);
            mc_ksmooth = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, ksmooth515);
            mc_kronecker = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, kronecker516);
            mc_Kn_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZKn517);
            v = mc_Kn_2E_sc;
            mc_Kn = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZKn518);
            mc_kirsch = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, kirsch519);
            mc_kendltau2 = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, null, stdArgs, kendltau2520);
            mc_kendltau = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, null, stdArgs, kendltau521);
            mc_kaiser = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, kaiser522);
            mc_K1_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZK1523);
            w = mc_K1_2E_sc;
            mc_K1 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZK1524);
            mc_K0_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZK0525);
            x = mc_K0_2E_sc;
            mc_K0 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZK0526);
            mc_js = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, Zjs527);
            mc_Jn_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZJn528);
            y = mc_Jn_2E_sc;
            mc_Jn = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZJn529);
            mc_Jac = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Jac530);
            mc_J1_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZJ1531);
            z = mc_J1_2E_sc;
            mc_J1 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZJ1532);
            mc_J0_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZJ0533);
            aa = mc_J0_2E_sc;
            mc_J0 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZJ0534);
            mc_iwave = McdRun.values.menufunc(Packages(McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, iwave535);
            mc_IsRange = McdRun.values.menufunc(Packages(McdRun.ExpTypeFns.singleton, McdRun.VectorFns.singleton), null, null, stdArgs, mc_IsRange536);
            mc_IsString = McdRun.values.menufunc(Packages(McdRun.ExpTypeFns.singleton, McdRun.StringFns.singleton), free, null, stdArgs, mc_IsString537);
            mc_IsScalar = McdRun.values.menufunc(Packages(McdRun.ExpTypeFns.singleton, McdRun.VectorFns.singleton), free, null, stdArgs, mc_IsScalar538);
            mc_IsPrime = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_IsNaN = McdRun.values.menufunc(Packages(McdRun.ExpTypeFns.singleton), free, null, stdArgs, mc_IsNaN539);
            mc_isintr = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, isintr540);
            mc_IsArray = McdRun.values.menufunc(Packages(McdRun.ExpTypeFns.singleton, McdRun.VectorFns.singleton), free, null, stdArgs, mc_IsArray541);
            mc_irr = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(1, 2), irr542);
            mc_ipmt = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(4, 6), ipmt543);
            // mc_In_2E_sc is copied into ab at once, but the undecorated mc_In is set a few lines
            // later, after mc_invertimage, mc_interp and mc_intercept. The copy only has to follow
            // its own _2E_sc line.
            mc_In_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZIn544);
            ab = mc_In_2E_sc;
            mc_invertimage = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, invertimage545);
            // mc_interp wraps interp13, the method op_interp holds directly.
            mc_interp = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, ignoreVectorization, stdArgs, interp13);
            mc_intercept = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, ignoreVectorization, stdArgs, intercept546);
            mc_In = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZIn547);
            mc_imhist2 = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, imhist2548);
            mc_imhist = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, imhist549);
            // mc_Im wraps im16, shared with op_Im, and sits under ComplexNumbersFns with null
            // flags.
            mc_Im = McdRun.values.menufunc(Packages(McdRun.ComplexNumbersFns.singleton), null, null, stdArgs, im16);
            mc_iirstop = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, iirstop550);
            mc_iirpass = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, iirpass551);
            mc_iirlow = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, iirlow552);
            mc_iirhigh = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, iirhigh553);
            // The FourierTransformFns entries pass no free flag, ignoreVectorization and stdArgs.
            // mc_fftfilt is the exception: it passes null in both flag slots and OptArgs(2, 3).
            mc_ifft = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, ifft554);
            mc_IFFT = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, IFFT555);
            mc_idht = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, invhartley556);
            mc_idftr = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, gifftr557);
            mc_idft = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, gifft558);
            mc_identity = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, null, stdArgs, identity559);
            mc_idct = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, idct560);
            mc_icfft = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, icfft561);
            mc_ICFFT = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, ICFFT562);
            mc_ibeta = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Ibeta563);
            mc_I1_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZI1564);
            ac = mc_I1_2E_sc;
            mc_I1 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZI1565);
            mc_I0_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZI0566);
            ad = mc_I0_2E_sc;
            mc_I0 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZI0567);
            mc_hypergeom = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_hsv_5F_to_5F_rgb = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), hsv_to_rgb3568);
            mc_horzflip = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, horzflip569);
            mc_hmean = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, hmean570);
            mc_hls_5F_to_5F_rgb = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), hls_to_rgb3571);
            mc_histogram = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, stdArgs, histogram573);
            mc_hist2d = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, hist2d574);
            mc_hist = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, stdArgs, hist575);
            mc_hilbert = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, hilbert576);
            mc_highpass = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(2, 3), highpass577);
            mc_Her = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Her578);
            mc_hanning = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, hanning579);
            mc_hamming = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, hamming580);
            mc_H2_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZH2581);
            ae = mc_H2_2E_sc;
            mc_H2 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZH2582);
            mc_H1_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZH1583);
            af = mc_H1_2E_sc;
            mc_H1 = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZH1584);
            mc_grpdelay = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, grpdelay587);
            mc_gray_5F_to_5F_rgb = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, gray_to_rgb588);
            mc_gray_5F_open = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, gray_open589);
            mc_gray_5F_close = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, gray_close592);
            mc_gmean = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, varArgs, gmean593);
            mc_getnoise = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, getnoise595);
            // mc_genvecs takes OptArgs(2, 3) and mc_genvals stdArgs. Likewise mc_eigenvecs takes
            // OptArgs(1, 2), while mc_eigenvec and mc_eigenvals use stdArgs.
            mc_genvecs = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, new McdRun.OptArgs(2, 3), genvecs596);
            mc_genvals = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, genvals597);
            mc_gcd = McdRun.values.menufunc(Packages(McdRun.NumberTheoryFns.singleton), free, ignoreVectorization, varArgs, gcd599);
            mc_gaussn = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, gaussnoise600);
            mc_gaussian = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, gaussian601);
            mc_gain = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, gain602);
            mc_fvc = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, stdArgs, fvc603);
            mc_fvadj = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, stdArgs, fvadj604);
            mc_fv = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(3, 5), fv605);
            mc_funmap = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, funmap606);
            mc_funconv = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, funconv607);
            mc_funcdeconv = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(2, 3), funcdeconv608);
            mc_fullfact = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(1, 2), fullfact609);
            mc_Ftest = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, null, stdArgs, Ftest610);
            mc_FresnelS = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_FresnelC = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_freichen = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, freichen611);
            mc_fractruns = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, fractruns612);
            mc_fractresol = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, fractresoln613);
            mc_fractfact = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(1, 2), fractfact614);
            mc_fractalias = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(2, 3), fractalias615);
            mc_format = McdRun.values.menufunc(Packages(McdRun.StringFns.singleton), free, null, varArgs, formatV616);
            mc_foldover = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(1, 2), foldover617);
            mc_floor = McdRun.values.menufunc(Packages(McdRun.TruncationFns.singleton), free, null, stdArgs, floor618);
            mc_Floor = McdRun.values.menufunc(Packages(McdRun.TruncationFns.singleton), free, null, stdArgs, Floor619);
            mc_filtfilt = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, filtfilt620);
            mc_fhyper = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, Fhyper621);
            mc_fftfilt = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, null, new McdRun.OptArgs(2, 3), fftfilt622);
            mc_fft = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, fft623);
            mc_FFT = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, FFT624);
            mc_fact2 = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_extract = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 2), extract2625);
            mc_expsmooth = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, null, stdArgs, expsmooth626);
            mc_exp = McdRun.values.menufunc(Packages(McdRun.LogFns.singleton), free, null, stdArgs, exp628);
            mc_error = McdRun.values.menufunc(Packages(McdRun.StringFns.singleton), free, null, stdArgs, mc_error629);
            mc_erfc = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, erfc631);
            mc_erf = McdRun.values.menufunc(Packages(McdRun.SpecialFns.singleton), null, null, stdArgs, erf632);
            mc_equalize = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, equalize633);
            mc_eigenvecs = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, new McdRun.OptArgs(1, 2), eigenvecs634);
            mc_eigenvec = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, eigenvec635);
            mc_eigenvals = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, eigenvals636);
            mc_Ei = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_effects = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(2, 3), Effects637);
            mc_eff = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, stdArgs, eff638);
            mc_DWS = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, DWS639);
            // The ProbDensityFns entries, from mc_dweibull through mc_dbeta, pass null in both
            // flag slots with stdArgs, matching the ProbDistribFns layout.
            mc_dweibull = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dweibull640);
            mc_dunif = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dunif641);
            mc_dt = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dt642);
            mc_dpois = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dpois643);
            mc_doelabel = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, DoeLabel644);
            mc_dnorm = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dnorm645);
            mc_dnbinom = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dnbinom646);
            mc_dlogis = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dlogis647);
            mc_dlnorm = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dlnorm648);
            mc_distform = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, distform649);
            mc_dilog = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_diag = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, diag651);
            mc_dhypergeom = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dhypergeom652);
            mc_dht = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, hartley653);
            mc_dgeom = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dgeom654);
            mc_dgamma = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dgamma655);
            mc_dftr = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, gfftr656);
            mc_dft = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, gfft657);
            mc_dF = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, DF658);
            mc_dexp = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dexp659);
            mc_detrend = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, detrend660);
            mc_denom = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            // deconvol661 is registered twice with different package chains and flags. mc_deconvol
            // is Deprecated then VectorFns with null in the free slot, and mc_deconvolve is
            // VectorFns alone with the free flag. Both use stdArgs and no ignoreVectorization.
            mc_deconvol = McdRun.values.menufunc(Packages(McdRun.Deprecated.singleton, McdRun.VectorFns.singleton), null, null, stdArgs, deconvol661);
            mc_deconvolve = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, null, stdArgs, deconvol661);
            mc_dct = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, dct662);
            mc_dchisq = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dchisq663);
            mc_dcauchy = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dcauchy664);
            // mc_DBi_2E_sc is copied into ag right away. mc_dbinom sits between that copy and
            // mc_DBi, which changes neither value because none of the three lines reads another's
            // field.
            mc_DBi_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZdBi665);
            ag = mc_DBi_2E_sc;
            mc_dbinom = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dbinom666);
            mc_DBi = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZdBi667);
            mc_dbeta = McdRun.values.menufunc(Packages(McdRun.ProbDensityFns.singleton), null, null, stdArgs, Dbeta668);
            mc_DAi_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZdAi669);
            ah = mc_DAi_2E_sc;
            mc_DAi = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZdAi670);
            mc_cvar = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, stdArgs, cvar671);
            mc_cumprn = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(5, 6), cumprn672);
            mc_cumint = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, new McdRun.OptArgs(5, 6), cumint673);
            mc_cspline = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, ignoreVectorization, stdArgs, cspline674);
            mc_cspectrum = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(4, 5), cspectrum675);
            mc_csgn = McdRun.values.menufunc(Packages(McdRun.ComplexNumbersFns.singleton), null, null, stdArgs, csign677);
            mc_csch = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, csch678);
            mc_csc = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, csc679);
            // mc_crosscorr wraps correlate680 with VectorFns, the free flag and OptArgs(2, 4), the
            // same layout as mc_convolve a few lines below.
            mc_crosscorr = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, null, new McdRun.OptArgs(2, 4), correlate680);
            mc_crate = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, stdArgs, crate681);
            mc_cpt = McdRun.values.menufunc(Packages(McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, cpt682);
            mc_covar = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, covar683);
            mc_coth = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, coth684);
            mc_cot = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, cot685);
            mc_costaper = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, costaper686);
            mc_cosh = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, cosh687);
            mc_corr = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, ignoreVectorization, stdArgs, corr688);
            mc_convolve = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, null, new McdRun.OptArgs(2, 4), convolve689);
            mc_contingtbl = McdRun.values.menufunc(Packages(McdRun.StatisticsFns.singleton), null, null, stdArgs, contingtbl690);
            mc_confidence = McdRun.values.menufunc(Packages(McdRun.CurveFittingFns.singleton), null, null, stdArgs, confidence691);
            mc_condi = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, condi692);
            mc_conde = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, conde693);
            mc_cond2 = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, cond2694);
            mc_cond1 = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, cond1695);
            mc_concomp = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, concomp696);
            mc_concat = McdRun.values.menufunc(Packages(McdRun.StringFns.singleton), free, null, varArgs, mc_concat697);
            mc_compgrad = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, compgrad698);
            mc_combin = McdRun.values.menufunc(Packages(McdRun.NumberTheoryFns.singleton), free, null, stdArgs, combin699);
            mc_cols = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, null, stdArgs, cols700);
            mc_colgrad = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, colgrad701);
            mc_coherence = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(4, 5), coherence702);
            mc_cnvxhull = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, cnvxhull703);
            mc_cnper = McdRun.values.menufunc(Packages(McdRun.FinanceFns.singleton), free, null, stdArgs, cnper704);
            mc_cnorm = McdRun.values.menufunc(Packages(McdRun.ProbDistribFns.singleton), null, null, stdArgs, cnorm705);
            mc_close = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, close706);
            mc_clip = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 3), clip707);
            mc_Ci = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            // mc_Cholesky takes OptArgs(1, 3) and mc_cholesky stdArgs. Both use VectorFns with
            // free and ignoreVectorization, and they wrap Cholesky708 and cholesky709.
            mc_Cholesky = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, new McdRun.OptArgs(1, 3), Cholesky708);
            mc_cholesky = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, stdArgs, cholesky709);
            mc_chirpz = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, chirp710);
            mc_Chi = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_cheby2 = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, cheby2711);
            mc_cheby1 = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, cheby1712);
            mc_cheby = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, cheby713);
            mc_cfft = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, cfft714);
            mc_CFFT = McdRun.values.menufunc(Packages(McdRun.FourierTransformFns.singleton), null, ignoreVectorization, stdArgs, CFFT715);
            mc_cepstrum = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, cepstrum716);
            mc_centsmooth = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, centsmooth717);
            mc_center = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, center718);
            mc_ceil = McdRun.values.menufunc(Packages(McdRun.TruncationFns.singleton), free, null, stdArgs, ceil719);
            mc_Ceil = McdRun.values.menufunc(Packages(McdRun.TruncationFns.singleton), free, null, stdArgs, Ceil720);
            mc_ccepstrum = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, ccepstrum721);
            mc_canny = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, canny722);
            mc_bvalfit = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, ignoreVectorization, stdArgs, bvalfit723);
            mc_butter = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, butter724);
            mc_burg = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, burg725);
            mc_Bspline = McdRun.values.menufunc(Packages(McdRun.WaveletsFns.singleton), null, ignoreVectorization, stdArgs, Bspline727);
            mc_bspline = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, ignoreVectorization, stdArgs, bspline728);
            mc_boxwilson = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(1, 3), BoxWilson729);
            mc_boxplot = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, boxplot730);
            mc_boxbehnken = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, BoxBehnken731);
            mc_block = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, stdArgs, Block732);
            mc_blend = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, blend733);
            mc_blackman = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, blackman734);
            mc_Bi_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZBi735);
            ai = mc_Bi_2E_sc;
            mc_Binterp = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, Binterp736);
            // mc_binarize takes OptArgs(1, 5), the widest gap between the two numbers of any
            // OptArgs built in Update.
            mc_binarize = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, new McdRun.OptArgs(1, 5), binarize737);
            mc_Bicubic2D = McdRun.values.menufunc(Packages(McdRun.InterpolationFns.singleton), null, null, stdArgs, Bicubic2D738);
            mc_Bi = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZBi739);
            mc_beta = McdRun.values.menufunc(Packages(McdRun.SymbolicsFns.singleton), free, ignoreVectorization, varArgs, _sym_error220);
            mc_bessel = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, stdArgs, bessel740);
            mc_ber = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, Ber741);
            mc_bei = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, Bei742);
            // mc_BDF, mc_AdamsBDF and mc_Adams are DiffEqFns entries with both flag slots null.
            // They take OptArgs(5, 7), (5, 7) and (5, 6) respectively.
            mc_BDF = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, null, new McdRun.OptArgs(5, 7), dlsode743);
            mc_bandstop = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(3, 4), bandstop744);
            mc_bandpass = McdRun.values.menufunc(Packages(McdRun.SignalProcessingFns.singleton), null, null, new McdRun.OptArgs(3, 4), bandpass745);
            mc_augment = McdRun.values.menufunc(Packages(McdRun.VectorFns.singleton), free, ignoreVectorization, varArgs, augment746);
            mc_atanh = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, atanh747);
            mc_atan2 = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, atan2748);
            mc_asinh = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, asinh749);
            mc_asech = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, asech750);
            mc_asec = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, asec751);
            mc_arg = McdRun.values.menufunc(Packages(McdRun.ComplexNumbersFns.singleton), null, null, stdArgs, arg752);
            mc_anova = McdRun.values.menufunc(Packages(McdRun.DOEFns.singleton), null, null, new McdRun.OptArgs(2, 3), Anova754);
            mc_angle = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, angle755);
            mc_and = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, and756);
            mc_Ai_2E_sc = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, EZAi757);
            aj = mc_Ai_2E_sc;
            mc_Ai = McdRun.values.menufunc(Packages(McdRun.BesselFns.singleton), null, null, stdArgs, ZAi758);
            mc_addnoise = McdRun.values.menufunc(Packages(McdRun.ImageFns.singleton), null, null, stdArgs, addnoise759);
            // mc_AdamsBDF wraps dlsoda760, not the _dlsoda12 that op_AdamsBDF holds directly near
            // the top, so the two AdamsBDF-named fields reach different methods.
            mc_AdamsBDF = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, null, new McdRun.OptArgs(5, 7), dlsoda760);
            mc_Adams = McdRun.values.menufunc(Packages(McdRun.DiffEqFns.singleton), null, null, new McdRun.OptArgs(5, 6), adams761);
            mc_acsch = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, acsch762);
            mc_acsc = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, acsc763);
            mc_acoth = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, acoth764);
            mc_acot = McdRun.values.menufunc(Packages(McdRun.TrigFns.singleton), free, null, stdArgs, acot765);
            // mc_acosh is the last menufunc registration. The lines after it only copy values and
            // call no wrapper.
            mc_acosh = McdRun.values.menufunc(Packages(McdRun.HyperbolicFns.singleton), free, null, stdArgs, acosh766);
            // These lines copy constants from TalneLin.values as they stand at this moment. TalneLin
            // must have set them before Update runs, or these slots keep whatever TalneLin held
            // then.
            ak = TalneLin.values.mc_ℤ;
            // Each of these lines is a plain static field read. If TalneLin.values has a static
            // constructor or field initialisers, C# runs them before the first such read.
            al = TalneLin.values.mc_ℝ;
            am = TalneLin.values.mc_ℚ;
            an = TalneLin.values.mc_ℂ;
            ao = TalneLin.values.mc_undefined;
            ap = TalneLin.values.mc_NaN;
            aq = TalneLin.values.mc_γ;
            ar = TalneLin.values.mc_IEEE754Infinity;
            at = TalneLin.values.mc_π;
            au = TalneLin.values.mc_e;
        }
    }
}
