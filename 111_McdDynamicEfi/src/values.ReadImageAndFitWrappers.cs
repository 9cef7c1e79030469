/*
 * Each static wrapper here calls a member of values, cast to Function, with the caller's
 * arguments, then passes the result to McdRun.values.menufunc along with descriptive metadata.
 * That metadata is a Cons list of category singletons, an optional Free marker, an optional
 * IgnoreVectorization marker, and an argument specification: either StdArgs.singleton or an
 * OptArgs built from two integers. C# evaluates arguments left to right, so the category list and
 * markers are built before the Function call runs. menufunc receives only the call's return value,
 * not the callable. No fields are declared here, and each wrapper stands alone.
 */
using Mpl.Run;
namespace McdDynamicEfi
{
    public partial class values
    {
        /// <summary>
        /// The cast to Function is checked at run time, so a member holding another type throws
        /// InvalidCastException. A null member passes the cast but makes Call_1 throw
        /// NullReferenceException. The list Cons(FileFns, Cons(ImageFns, null)) ends in null, like
        /// every Cons list in this class. All ten READ wrappers from here down to READ_BLUE pass
        /// identical metadata and differ only in the Function member they call.
        /// </summary>
        public static object mc_READ_5F_RED(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_RED359).Call_1<object, object>(@as));

        public static object mc_READ_5F_LIGHT(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_HLS_LIGHT120).Call_1<object, object>(@as));

        /// <summary>
        /// As in its neighbours, the object parameter is forwarded unchanged, and Call_1's type
        /// arguments are object for the result and object for the input.
        /// </summary>
        public static object mc_READ_5F_IMAGE(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_IMAGE360).Call_1<object, object>(@as));

        public static object mc_READ_5F_HUE(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_HLS_HUE121).Call_1<object, object>(@as));

        public static object mc_READ_5F_HSV_5F_SAT(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_HSV_SAT361).Call_1<object, object>(@as));

        public static object mc_READ_5F_HSV(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_HSV362).Call_1<object, object>(@as));

        public static object mc_READ_5F_HLS_5F_SAT(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_HLS_SAT363).Call_1<object, object>(@as));

        public static object mc_READ_5F_HLS(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_HLS364).Call_1<object, object>(@as));

        public static object mc_READ_5F_GREEN(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_GREEN365).Call_1<object, object>(@as));

        public static object mc_READ_5F_BLUE(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, new Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Function)READ_BLUE366).Call_1<object, object>(@as));

        /// <summary>
        /// Unlike the READ group, this wrapper leaves menufunc's second slot null and sets
        /// IgnoreVectorization in the third. Its double parameter becomes Call_1's second type
        /// argument.
        /// </summary>
        public static object mc_pwrfit(double @as) => McdRun.values.menufunc(new Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Function)pwrfit403).Call_1<object, double>(@as));

        /// <summary>
        /// Call_1's generic arguments mirror the wrapper signature: object for the result, then the
        /// parameter type, here int.
        /// </summary>
        public static object mc_putregion(int @as) => McdRun.values.menufunc(new Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)putregion406).Call_1<object, int>(@as));

        /// <summary>
        /// This passes new McdRun.OptArgs(3, 4) instead of StdArgs.singleton, so a fresh instance
        /// is built on every call. polyfitc does the same, while polyfit uses StdArgs.
        /// </summary>
        public static object mc_polyfitstat(double @as) => McdRun.values.menufunc(new Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), ((Function)PolyfitStat419).Call_1<object, double>(@as));

        public static object mc_polyfitc(double @as) => McdRun.values.menufunc(new Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), ((Function)Polyfitc420).Call_1<object, double>(@as));

        public static object mc_polyfit(double @as) => McdRun.values.menufunc(new Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)Polyfit421).Call_1<object, double>(@as));

        public static object mc_order(int @as) => McdRun.values.menufunc(new Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)order447).Call_1<object, int>(@as));

        /// <summary>
        /// It has the same metadata shape as polyfit: one DOEFns category, no markers, and StdArgs.
        /// </summary>
        public static object mc_multidfit(double @as) => McdRun.values.menufunc(new Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)Multidfit466).Call_1<object, double>(@as));

        public static object mc_matchNaN(int @as) => McdRun.values.menufunc(new Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)matchNaN483).Call_1<object, int>(@as));

        /// <summary>
        /// Two-parameter wrappers use Call_2 and pass the arguments in declaration order. match
        /// also sets Free in menufunc's second slot and uses OptArgs(2, 3), while lookup and
        /// hlookup use OptArgs(3, 4).
        /// </summary>
        public static object mc_match(int @as, double bh) => McdRun.values.menufunc(new Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(2, 3), ((Function)Match484).Call_2<object, int, double>(@as, bh));

        public static object mc_markNaN(int @as) => McdRun.values.menufunc(new Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)markNaN486).Call_1<object, int>(@as));

        public static object mc_lookup(int @as, double bh) => McdRun.values.menufunc(new Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 4), ((Function)Lookup491).Call_2<object, int, double>(@as, bh));

        /// <summary>
        /// logfit, lgsfit and pwrfit share exactly the same metadata and differ only in the
        /// Function member they call.
        /// </summary>
        public static object mc_logfit(double @as) => McdRun.values.menufunc(new Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Function)logfit493).Call_1<object, double>(@as));

        public static object mc_lgsfit(double @as) => McdRun.values.menufunc(new Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Function)lgsfit506).Call_1<object, double>(@as));

        /// <summary>
        /// last sets both Free and IgnoreVectorization; geninv and csort are the only other
        /// wrappers that set both.
        /// </summary>
        public static object mc_last(int @as) => McdRun.values.menufunc(new Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Function)last512).Call_1<object, int>(@as));

        public static object mc_hlookup(int @as, double bh) => McdRun.values.menufunc(new Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 4), ((Function)Hlookup572).Call_2<object, int, double>(@as, bh));

        /// <summary>
        /// GrubbsClassic and Grubbs differ only in the member they call. Both belong to the
        /// DataAnalysisFns category, with no markers and StdArgs.
        /// </summary>
        public static object mc_GrubbsClassic(int @as) => McdRun.values.menufunc(new Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)GrubbsClassic585).Call_1<object, int>(@as));

        public static object mc_Grubbs(int @as) => McdRun.values.menufunc(new Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)Grubbs586).Call_1<object, int>(@as));

        /// <summary>
        /// The four morphology-named wrappers (gray_erode, gray_dilate, erode, dilate) all pass the
        /// same single-category ImageFns list.
        /// </summary>
        public static object mc_gray_5F_erode(int @as) => McdRun.values.menufunc(new Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)gray_erode590).Call_1<object, int>(@as));

        public static object mc_gray_5F_dilate(int @as) => McdRun.values.menufunc(new Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)gray_dilate591).Call_1<object, int>(@as));

        /// <summary>
        /// This wrapper uses the FileFns category with the Free marker but without
        /// IgnoreVectorization, which sets it apart from the READ wrappers that also list ImageFns.
        /// </summary>
        public static object mc_GETWAVINFO(object @as) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Function)GETWAVINFO594).Call_1<object, object>(@as));

        public static object mc_geninv(double @as) => McdRun.values.menufunc(new Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Function)geninv598).Call_1<object, double>(@as));

        /// <summary>
        /// expfit is the only CurveFittingFns wrapper that passes OptArgs(2, 3) instead of
        /// StdArgs.singleton.
        /// </summary>
        public static object mc_expfit(double @as) => McdRun.values.menufunc(new Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(2, 3), ((Function)expfit627).Call_1<object, double>(@as));

        public static object mc_erode(int @as) => McdRun.values.menufunc(new Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)erode630).Call_1<object, int>(@as));

        public static object mc_dilate(int @as) => McdRun.values.menufunc(new Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Function)dilate650).Call_1<object, int>(@as));

        public static object mc_csort(int @as) => McdRun.values.menufunc(new Cons(McdRun.SortingFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Function)csort676).Call_1<object, int>(@as));

        /// <summary>
        /// The DiffEqFns category appears only here, together with IgnoreVectorization.
        /// </summary>
        public static object mc_Bulstoer(double @as) => McdRun.values.menufunc(new Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Function)Bulstoer726).Call_1<object, double>(@as));

        /// <summary>
        /// With three parameters this wrapper uses Call_3, whose four type arguments are object for
        /// the result followed by object, int and int, in parameter order.
        /// </summary>
        public static object mc_APPENDPRN(object @as, int bh, int bi) => McdRun.values.menufunc(new Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Function)APPENDPRN753).Call_3<object, object, int, int>(@as, bh, bi));
    }
}
