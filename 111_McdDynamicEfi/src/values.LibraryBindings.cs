/*
 * Binds library functions to named public static fields of the partial class values, so other code
 * can reach each function through one untyped object. Nearly every field wraps a static method in
 * DelegateFunction.make along with an arity, which is one less than the number of type arguments
 * given to F; for example mc_numol5 has twelve type arguments and passes 11. Four fields (g, i, p
 * and q) store a bare F delegate without make, get_PhysicalUnit15 wraps a property read in a
 * lambda, and c holds a NumVal instead of a function. All of these initializers run before the
 * static constructor body, which then calls Update.
 */
using Lorrevex;
using Mpl.Run;

namespace McdDynamicEfi
{
    // Name-only modules: the functions these names stand for live in the libraries named here.
    using ValneBex = Elveno.Bessel;
    using CyleZa = Efi.Special;
    using ZalveTo = Elveno.Sixsigma;
    using IxnoRen = Efi.Finance;
	public partial class values
	{
		/// <summary>
		/// c is the one field here that holds a value rather than a callable. NumVal.NumDv builds
		/// it from a double literal and 0d, and it is stored as object like its neighbours, so any
		/// reader must cast it before use. Its initializer reads no other field, so the order in
		/// which the static initializers run does not change the value it gets.
		/// </summary>
		public static object c = NumVal.NumDv(0.915965594177219, 0d);
		/// <summary>
		/// a wraps av, a method reached without qualification, so it resolves to a static method of
		/// values or of a type it derives from. The arity of 1 matches the two type arguments of F
		/// less one. The F type arguments also pick which overload of av is bound, so a change to
		/// av's signature shows up as a compile error on this line rather than as a failure at call
		/// time.
		/// </summary>
		public static object a = DelegateFunction.make(new F<object, object>(av), 1);
		/// <summary>
		/// b wraps aw with the same one-argument shape as a. No field initializer in this class
		/// reads another field of values, so a and b can be reordered, or moved to another part of
		/// the partial class, without changing what either one holds.
		/// </summary>
		public static object b = DelegateFunction.make(new F<object, object>(aw), 1);
		/// <summary>
		/// _macro_only2 binds the unqualified method _macro_only, so it resolves within values in
		/// the same way as a and b. The field name differs from the method name only by a trailing
		/// digit, which lets the field and the method coexist as separate members of the same
		/// class.
		/// </summary>
		public static object _macro_only2 = DelegateFunction.make(new F<object, object>(_macro_only), 1);
		/// <summary>
		/// MakeVector3 wraps MatVal.MakeVector, and the object[] type argument shapes its delegate;
		/// the arity of 1 counts that array as a single argument. Callers therefore pass the
		/// elements bundled in one array, not as separate arguments.
		/// </summary>
		public static object MakeVector3 = DelegateFunction.make(new F<MatVal, object[]>(MatVal.MakeVector), 1);
		/// <summary>
		/// MakeVector04 binds MatVal.MakeVector0, which is a separate method from the MakeVector
		/// wrapped on the previous line. Both fields use the same F shape and arity, so their
		/// delegates have the same signature, but each calls its own target.
		/// </summary>
		public static object MakeVector04 = DelegateFunction.make(new F<MatVal, object[]>(MatVal.MakeVector0), 1);
		/// <summary>
		/// mc_numol5 has the widest arity in this class, 11 arguments with an int in third place.
		/// It binds into EfiDiffEQ.values, a different class that also happens to be named values.
		/// Qualifying the class by its namespace keeps that call from resolving back to this class.
		/// </summary>
		public static object mc_numol5 = DelegateFunction.make(new F<object, object, int, object, object, object, object, object, object, object, object, object>(EfiDiffEQ.values.mc_numol), 11);
		/// <summary>
		/// arr_ref6 binds Primitive.arr_ref, and its object[] type argument counts as one argument
		/// under the arity of 1. Any change to arr_ref's parameter list must be matched in these
		/// type arguments, because the method-group conversion inside new F requires an exact
		/// compatible signature.
		/// </summary>
		public static object arr_ref6 = DelegateFunction.make(new F<object[], int>(Primitive.arr_ref), 1);
		/// <summary>
		/// sbval7 is the first binding whose F type arguments include the Function type, three
		/// times. That types those positions of the delegate as Function rather than object. Six
		/// arguments are declared, which matches the seven type arguments less one.
		/// </summary>
		public static object sbval7 = DelegateFunction.make(new F<object, object, object, object, Function, Function, Function>(Efi.DiffEq.sbval), 6);
		/// <summary>
		/// pdeinterp8 binds Efi.DiffEq.pdeinterp with seven untyped arguments. All eight type
		/// arguments are object, so its delegate does no static type checking on its inputs, and
		/// any typing has to happen inside the target method.
		/// </summary>
		public static object pdeinterp8 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object>(Efi.DiffEq.pdeinterp), 7);
		/// <summary>
		/// rkfixed9 declares five arguments, and the one Function type argument sits last among its
		/// six. Because the signature is typed, the compiler rejects this line if
		/// Efi.DiffEq.rkfixed stops accepting exactly this shape.
		/// </summary>
		public static object rkfixed9 = DelegateFunction.make(new F<object, object, object, object, object, Function>(Efi.DiffEq.rkfixed), 5);
		/// <summary>
		/// Rkadapt10 binds Efi.DiffEq.Rkadapt, which has a double in the second type position. It
		/// is a different method from rkadapt, bound as rkadapt113 with seven arguments. The two
		/// names differ only in case, so the binding depends on the exact spelling.
		/// </summary>
		public static object Rkadapt10 = DelegateFunction.make(new F<object, double, object, object, object, object, Function>(Efi.DiffEq.Rkadapt), 6);
		/// <summary>
		/// radau5_SB11 binds one of several related Efi.DiffEq solvers wrapped in this class;
		/// others are radau5 (radau5379), radau (radau123) and Radau (Radau122). Each of these has
		/// its own type-argument list, so they cannot be swapped for one another without changing
		/// the F shape as well.
		/// </summary>
		public static object radau5_SB11 = DelegateFunction.make(new F<object, object, object, object, object, object, Function, object, object>(Efi.DiffEq.radau5_SB), 8);
		/// <summary>
		/// _dlsoda12 binds Efi.DiffEq._dlsoda with six arguments and a double type argument.
		/// dlsoda760 binds a separate method, dlsoda, with seven arguments. Code that picks between
		/// the two must use the field that matches the number of arguments it passes.
		/// </summary>
		public static object _dlsoda12 = DelegateFunction.make(new F<object, double, object, object, object, object, Function>(Efi.DiffEq._dlsoda), 6);
		/// <summary>
		/// interp13 binds Efi.Fitting.interp as a four-argument function. Later, linterp503,
		/// cspline674, pspline409 and lspline39 bind other Efi.Fitting members, each as a separate
		/// field with its own arity.
		/// </summary>
		public static object interp13 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Fitting.interp), 4);
		/// <summary>
		/// polyroots_114 binds Efi.Fitting.polyroots_1. polyroots_259 and polyroots_0416 bind
		/// polyroots_2 and polyroots_0 with the same one-argument shape. The three share a
		/// signature but call three distinct methods.
		/// </summary>
		public static object polyroots_114 = DelegateFunction.make(new F<object, object>(Efi.Fitting.polyroots_1), 1);
		/// <summary>
		/// get_PhysicalUnit15 is the only binding that wraps a lambda instead of a method group. It
		/// reads the PhysicalUnit property of its single argument, with the types NumVal and DimVal
		/// fixed by F. The lambda captures nothing, so one delegate instance serves every call.
		/// </summary>
		public static object get_PhysicalUnit15 = DelegateFunction.make(new F<NumVal, DimVal>(v => v.PhysicalUnit), 1);
		/// <summary>
		/// im16 binds Efi.Core.im with one argument. Its neighbours trunc18 and Trunc17 also bind
		/// Efi.Core, and every Efi.Core binding here is written with its full class path rather
		/// than through one of the aliases.
		/// </summary>
		public static object im16 = DelegateFunction.make(new F<object, object>(Efi.Core.im), 1);
		/// <summary>
		/// Trunc17 binds the two-argument Efi.Core.Trunc. The next field, trunc18, binds the
		/// one-argument trunc. The same case-distinguished pairing recurs for Floor/floor,
		/// Ceil/ceil, Round and the Fuzzy variants, each pair listing a different arity.
		/// </summary>
		public static object Trunc17 = DelegateFunction.make(new F<object, object, object>(Efi.Core.Trunc), 2);
		public static object trunc18 = DelegateFunction.make(new F<object, object>(Efi.Core.trunc), 1);
		/// <summary>
		/// g stores a bare F over az with no DelegateFunction.make call and no arity. Reading g
		/// therefore yields the F instance itself, while most fields yield whatever make returns,
		/// so code treating the fields alike must handle this difference.
		/// </summary>
		public static object g = new F<object, object[], object>(az);
		/// <summary>
		/// h wraps ax as a one-argument function through make, unlike g just above. Since h and g
		/// differ in how they are wrapped, the two cannot be exchanged without changing how their
		/// readers treat the stored object.
		/// </summary>
		public static object h = DelegateFunction.make(new F<object, object>(ax), 1);
		/// <summary>
		/// i, like g, stores a bare F, here over bb with four type arguments. No arity is recorded
		/// for it, so only the delegate type carries its argument count.
		/// </summary>
		public static object i = new F<object, object[], object, object>(bb);
		/// <summary>
		/// j wraps ba with arity 1 through make, so it follows the usual pattern in spite of
		/// sitting between the two unwrapped fields g and i.
		/// </summary>
		public static object j = DelegateFunction.make(new F<object, object>(ba), 1);
		/// <summary>
		/// genfit23 binds Efi.Fitting.genfit, and genfit224 on the next line binds genfit2. Both
		/// use the identical shape of five arguments with a double second, so the two fields are
		/// interchangeable by type and differ only in which method runs.
		/// </summary>
		public static object genfit23 = DelegateFunction.make(new F<object, double, object, object, object, object>(Efi.Fitting.genfit), 5);
		public static object genfit224 = DelegateFunction.make(new F<object, double, object, object, object, object>(Efi.Fitting.genfit2), 5);
		/// <summary>
		/// k wraps bc as an eight-argument function. That is nine type arguments, all object, less
		/// one, so every argument and the result stay untyped at this layer.
		/// </summary>
		public static object k = DelegateFunction.make(new F<object, object, object, object, object, object, object, object, object>(bc), 8);
		/// <summary>
		/// l wraps bd with arity 5 and six object type arguments. Like the other single-letter
		/// fields, its target is resolved inside values without qualification.
		/// </summary>
		public static object l = DelegateFunction.make(new F<object, object, object, object, object, object>(bd), 5);
		/// <summary>
		/// HMS_inverse27 and HMS28 bind a one-argument method and a three-argument method of
		/// Efi.Affine. FIF_inverse29/FIF30 and DMS_inverse31/DMS32 repeat the same pairing of one
		/// argument and three arguments.
		/// </summary>
		public static object HMS_inverse27 = DelegateFunction.make(new F<object, object>(Efi.Affine.HMS_inverse), 1);
		public static object HMS28 = DelegateFunction.make(new F<object, object, object, object>(Efi.Affine.HMS), 3);
		public static object FIF_inverse29 = DelegateFunction.make(new F<object, object>(Efi.Affine.FIF_inverse), 1);
		public static object FIF30 = DelegateFunction.make(new F<object, object, object, object>(Efi.Affine.FIF), 3);
		public static object DMS_inverse31 = DelegateFunction.make(new F<object, object>(Efi.Affine.DMS_inverse), 1);
		public static object DMS32 = DelegateFunction.make(new F<object, object, object, object>(Efi.Affine.DMS), 3);
		/// <summary>
		/// The trigonometric block from tan33 to asin38 binds Efi.Core methods that all take one
		/// argument, with arity 1 and F&lt;object, object&gt;. Later fields such as atan2748 break
		/// this pattern and take two arguments.
		/// </summary>
		public static object tan33 = DelegateFunction.make(new F<object, object>(Efi.Core.tan), 1);
		public static object atan34 = DelegateFunction.make(new F<object, object>(Efi.Core.atan), 1);
		public static object cos35 = DelegateFunction.make(new F<object, object>(Efi.Core.cos), 1);
		public static object acos36 = DelegateFunction.make(new F<object, object>(Efi.Core.acos), 1);
		public static object sin37 = DelegateFunction.make(new F<object, object>(Efi.Core.sin), 1);
		public static object asin38 = DelegateFunction.make(new F<object, object>(Efi.Core.asin), 1);
		/// <summary>
		/// lspline39 binds the two-argument Efi.Fitting.lspline. cspline674 and pspline409 further
		/// down share this shape, so the three can be told apart only by the method each one names.
		/// </summary>
		public static object lspline39 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.lspline), 2);
		/// <summary>
		/// p stores a bare F over be with the same three type arguments as g, including object[],
		/// and with no make wrapper. It therefore carries no separate arity value.
		/// </summary>
		public static object p = new F<object, object[], object>(be);
		/// <summary>
		/// q stores a bare F over bf with three object type arguments and no make wrapper. It is
		/// the last of the four unwrapped fields, after g, i and p.
		/// </summary>
		public static object q = new F<object, object, object>(bf);
		/// <summary>
		/// mc_xyz2sph42 and mc_xyz2cyl43 bind into EvsaTo.values, another class named values.
		/// mc_sph2xyz51, mc_cyl2xyz77, mc_xy2pol232 and mc_pol2xy423 bind the same class with
		/// matching arities of three or two.
		/// </summary>
		public static object mc_xyz2sph42 = DelegateFunction.make(new F<object, object, object, object>(EvsaTo.values.mc_xyz2sph), 3);
		public static object mc_xyz2cyl43 = DelegateFunction.make(new F<object, object, object, object>(EvsaTo.values.mc_xyz2cyl), 3);
		/// <summary>
		/// mc_update244 takes four arguments and mc_update145 takes three. Both bind
		/// EfiDebug.values, and so do mc_mapvector65 and mc_foldr71.
		/// </summary>
		public static object mc_update244 = DelegateFunction.make(new F<object, object, object, object, object>(EfiDebug.values.mc_update2), 4);
		public static object mc_update145 = DelegateFunction.make(new F<object, object, object, object>(EfiDebug.values.mc_update1), 3);
		/// <summary>
		/// truncFuzzy46 has one argument and TruncFuzzy47 has two. floorFuzzy72/FloorFuzzy73 and
		/// ceilFuzzy79/CeilFuzzy80 follow the same split of one argument for the lowercase name and
		/// two for the capitalised one.
		/// </summary>
		public static object truncFuzzy46 = DelegateFunction.make(new F<object, object>(Efi.Core.truncFuzzy), 1);
		public static object TruncFuzzy47 = DelegateFunction.make(new F<object, object, object>(Efi.Core.TruncFuzzy), 2);
		/// <summary>
		/// svds48 binds a one-argument svds. svd49 binds Efi.Matrix.svd, while svd104 binds an svd
		/// method of a different class. The two svd fields share a shape but reach different
		/// methods.
		/// </summary>
		public static object svds48 = DelegateFunction.make(new F<object, object>(Efi.IntelMKL.svds), 1);
		public static object svd49 = DelegateFunction.make(new F<object, object>(Efi.Matrix.svd), 1);
		/// <summary>
		/// dstrip50 binds McdRun.values.dstrip. reserve56 and push58 bind the same class, with one
		/// and two arguments.
		/// </summary>
		public static object dstrip50 = DelegateFunction.make(new F<object, object>(McdRun.values.dstrip), 1);
		public static object mc_sph2xyz51 = DelegateFunction.make(new F<object, object, object, object>(EvsaTo.values.mc_sph2xyz), 3);
		/// <summary>
		/// sleep52 binds Efi.Core.sleep with one argument. The initializer only creates the
		/// delegate and does not call sleep, so loading values does not wait on it.
		/// </summary>
		public static object sleep52 = DelegateFunction.make(new F<object, object>(Efi.Core.sleep), 1);
		/// <summary>
		/// setNumThreads53 and getMaxThreads68 are both bound as one-argument functions. Building
		/// the delegates calls neither method; they run only when a caller invokes the stored
		/// delegate.
		/// </summary>
		public static object setNumThreads53 = DelegateFunction.make(new F<object, object>(Efi.IntelMKL.setNumThreads), 1);
		/// <summary>
		/// Scale54 binds Efi.Data.Scale with three arguments. scale313, further down, binds
		/// Efi.Image.scale, which has the same arity in a different class. The two names differ in
		/// case as well as in class.
		/// </summary>
		public static object Scale54 = DelegateFunction.make(new F<object, object, object, object>(Efi.Data.Scale), 3);
		public static object SaveColormap55 = DelegateFunction.make(new F<object, object, object>(Efi.IO.SaveColormap), 2);
		public static object reserve56 = DelegateFunction.make(new F<object, object>(McdRun.values.reserve), 1);
		/// <summary>
		/// regress257 binds Efi.Fitting.regress2, and regress115 binds regress. Both are
		/// three-argument functions of the same shape.
		/// </summary>
		public static object regress257 = DelegateFunction.make(new F<object, object, object, object>(Efi.Fitting.regress2), 3);
		public static object push58 = DelegateFunction.make(new F<object, object, object>(McdRun.values.push), 2);
		public static object polyroots_259 = DelegateFunction.make(new F<object, object>(Efi.Fitting.polyroots_2), 1);
		public static object LookupPolyhedron60 = DelegateFunction.make(new F<object, object>(Efi.Graphics.LookupPolyhedron), 1);
		public static object mc_Polyhedron61 = DelegateFunction.make(new F<object, object>(EvsaTo.values.mc_Polyhedron), 1);
		public static object ReduceData62 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Plot.ReduceData), 4);
		/// <summary>
		/// plot3d63 has an int in its second type position, so that argument of its delegate is
		/// typed as int. Its arity of 6 matches the seven type arguments less one.
		/// </summary>
		public static object plot3d63 = DelegateFunction.make(new F<object, int, object, object, object, object, object>(Efi.Plot.plot3d), 6);
		public static object norm_f64 = DelegateFunction.make(new F<object, object>(Efi.Matrix.norm_f), 1);
		public static object mc_mapvector65 = DelegateFunction.make(new F<object, object, object>(EfiDebug.values.mc_mapvector), 2);
		public static object LoadColormap66 = DelegateFunction.make(new F<object, object>(Efi.IO.LoadColormap), 1);
		/// <summary>
		/// r wraps bg with arity 1 through make. It is the last of the single-letter fields in this
		/// class.
		/// </summary>
		public static object r = DelegateFunction.make(new F<object, object>(bg), 1);
		public static object getMaxThreads68 = DelegateFunction.make(new F<object, object>(Efi.IntelMKL.getMaxThreads), 1);
		/// <summary>
		/// fullfact269 reaches ZalveTo.fullfact2 through the alias declared above, and F types its
		/// first argument as MatVal. Every ZalveTo binding in this class has MatVal or NumVal among
		/// its type arguments instead of only object.
		/// </summary>
		public static object fullfact269 = DelegateFunction.make(new F<MatVal, object, object>(ZalveTo.fullfact2), 2);
		public static object fractfact270 = DelegateFunction.make(new F<MatVal, object, object>(ZalveTo.fractfact2), 2);
		public static object mc_foldr71 = DelegateFunction.make(new F<object, object, object, object>(EfiDebug.values.mc_foldr), 3);
		public static object floorFuzzy72 = DelegateFunction.make(new F<object, object>(Efi.Core.floorFuzzy), 1);
		public static object FloorFuzzy73 = DelegateFunction.make(new F<object, object, object>(Efi.Core.FloorFuzzy), 2);
		public static object filterNaN74 = DelegateFunction.make(new F<object, object>(Efi.Data.filterNaN), 1);
		public static object effectsgraph75 = DelegateFunction.make(new F<MatVal, object>(ZalveTo.effectsgraph), 1);
		public static object det_f76 = DelegateFunction.make(new F<object, object>(Efi.Matrix.det_f), 1);
		public static object mc_cyl2xyz77 = DelegateFunction.make(new F<object, object, object, object>(EvsaTo.values.mc_cyl2xyz), 3);
		/// <summary>
		/// contour78 ends its type list with object[]. Its arity of 7 counts that array as one
		/// argument, in the same way as the arity of 1 for the array-typed fields such as mean478
		/// and max479.
		/// </summary>
		public static object contour78 = DelegateFunction.make(new F<object, int, object, object, object, object, object, object[]>(Efi.Plot.contour), 7);
		public static object ceilFuzzy79 = DelegateFunction.make(new F<object, object>(Efi.Core.ceilFuzzy), 1);
		public static object CeilFuzzy80 = DelegateFunction.make(new F<object, object, object>(Efi.Core.CeilFuzzy), 2);
		/// <summary>
		/// BoxWilson281 includes a bool among its type arguments. BoxWilson729 binds
		/// ZalveTo.BoxWilson with the identical shape, so the two fields differ only in their
		/// targets.
		/// </summary>
		public static object BoxWilson281 = DelegateFunction.make(new F<MatVal, object, object, object, bool>(ZalveTo.BoxWilson2), 4);
		public static object boxplotgraph82 = DelegateFunction.make(new F<MatVal, object>(ZalveTo.boxplotgraph), 1);
		public static object abs_f83 = DelegateFunction.make(new F<object, object>(Efi.Matrix.abs_f), 1);
		/// <summary>
		/// imgwrite_raw84 types its second argument as string. The other file bindings of Efi.IO,
		/// such as the READ and WRITE fields further down, have a string in the same second
		/// position.
		/// </summary>
		public static object imgwrite_raw84 = DelegateFunction.make(new F<object, string, object, object, object, object>(Efi.Image.imgwrite_raw), 5);
		public static object wpts85 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.wpts), 3);
		public static object wpti86 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.wpti), 3);
		public static object wpt87 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Wavelets.wpt), 5);
		public static object waveterp2d88 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object, object, object>(Efi.Wavelets.waveterp2d), 9);
		public static object waveterp89 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object>(Efi.Wavelets.waveterp), 7);
		public static object wavescale90 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Image.wavescale), 4);
		/// <summary>
		/// wavelet2d91 has eleven type arguments and arity 10, and dlwavelet2d185 repeats that
		/// shape. They are the widest wavelet bindings here; the one-dimensional wavelet92 and
		/// dlwavelet186 take seven arguments.
		/// </summary>
		public static object wavelet2d91 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object, object, object, object>(Efi.Wavelets.wavelet2d), 10);
		public static object wavelet92 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object>(Efi.Wavelets.wavelet), 7);
		public static object wavebs93 = DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.wavebs), 2);
		public static object warp94 = DelegateFunction.make(new F<object, int, object, object>(Efi.Image.warp), 3);
		/// <summary>
		/// Vlookup95 binds Efi.EfiLookup.Vlookup, and Vlookup251 binds Efi.Matrix.Vlookup with the
		/// identical int/double shape. VHlookup, Hlookup, Lookup and Match are also each bound
		/// twice, once from each of these two classes.
		/// </summary>
		public static object Vlookup95 = DelegateFunction.make(new F<object, int, double, object, object, object, object>(Efi.EfiLookup.Vlookup), 6);
		public static object VHlookup96 = DelegateFunction.make(new F<object, int, double, object, object, object, object>(Efi.EfiLookup.VHlookup), 6);
		public static object unismooth597 = DelegateFunction.make(new F<object, object>(Efi.Image.unismooth5), 1);
		public static object unismooth98 = DelegateFunction.make(new F<object, object>(Efi.Image.unismooth), 1);
		public static object unicrisp99 = DelegateFunction.make(new F<object, object>(Efi.Image.unicrisp), 1);
		public static object twoDconv100 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.twoDconv), 2);
		public static object symmlet101 = DelegateFunction.make(new F<object, object>(Efi.Wavelets.symmlet), 1);
		public static object swaveterp2d102 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object>(Efi.Wavelets.swaveterp2d), 7);
		public static object swaveterp103 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Wavelets.swaveterp), 5);
		public static object svd104 = DelegateFunction.make(new F<object, object>(Efi.IntelMKL.svd), 1);
		public static object subcolor105 = DelegateFunction.make(new F<object, int, object, object, object, object, object>(Efi.Image.subcolor), 6);
		/// <summary>
		/// stiffr106 and stiffb107 each bind eight arguments with two Function type arguments.
		/// Stiffr285 and Stiffb286 bind different methods of seven arguments, with a double second,
		/// so the lowercase and capitalised forms are not interchangeable.
		/// </summary>
		public static object stiffr106 = DelegateFunction.make(new F<object, object, object, object, object, Function, Function, object, object>(Efi.DiffEq.stiffr), 8);
		public static object stiffb107 = DelegateFunction.make(new F<object, object, object, object, object, Function, Function, object, object>(Efi.DiffEq.stiffb), 8);
		public static object skeleton2108 = DelegateFunction.make(new F<object, object, object>(Efi.Image.skeleton2), 2);
		public static object setwindow109 = DelegateFunction.make(new F<object, object>(Efi.Signal.setwindow), 1);
		public static object rotate90110 = DelegateFunction.make(new F<object, object>(Efi.Image.rotate90), 1);
		public static object rotate270111 = DelegateFunction.make(new F<object, object>(Efi.Image.rotate270), 1);
		public static object rotate180112 = DelegateFunction.make(new F<object, object>(Efi.Image.rotate180), 1);
		public static object rkadapt113 = DelegateFunction.make(new F<object, object, object, object, object, Function, object, object>(Efi.DiffEq.rkadapt), 7);
		public static object relerror114 = DelegateFunction.make(new F<object, object, object>(Efi.Image.relerror), 2);
		public static object regress115 = DelegateFunction.make(new F<object, object, object, object>(Efi.Fitting.regress), 3);
		public static object fftshift116 = DelegateFunction.make(new F<object, object>(Efi.Signal.fftshift), 1);
		public static object imgread_raw117 = DelegateFunction.make(new F<object, string, object, object, object, object, object, object>(Efi.Image.imgread_raw), 7);
		/// <summary>
		/// The READ_ fields for HSV and HLS channels each bind a two-argument Efi.IO method with
		/// string second. READ_HSV362 and READ_HLS364 bind separate methods from the single-channel
		/// ones.
		/// </summary>
		public static object READ_HSV_VALUE118 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_HSV_VALUE), 2);
		public static object READ_HSV_HUE119 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_HSV_HUE), 2);
		public static object READ_HLS_LIGHT120 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_HLS_LIGHT), 2);
		public static object READ_HLS_HUE121 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_HLS_HUE), 2);
		public static object Radau122 = DelegateFunction.make(new F<object, double, object, object, object, object, Function>(Efi.DiffEq.Radau), 6);
		public static object radau123 = DelegateFunction.make(new F<object, object, object, object, object, Function, object, object>(Efi.DiffEq.radau), 7);
		public static object put_subband2d124 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Wavelets.put_subband2d), 5);
		public static object put_subband125 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Wavelets.put_subband), 4);
		public static object put_smooth2d126 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.put_smooth2d), 3);
		public static object put_smooth127 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.put_smooth), 3);
		public static object put_detail2d128 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Wavelets.put_detail2d), 4);
		public static object put_detail129 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.put_detail), 3);
		public static object orthosmooth5130 = DelegateFunction.make(new F<object, object>(Efi.Image.orthosmooth5), 1);
		public static object orthosmooth131 = DelegateFunction.make(new F<object, object>(Efi.Image.orthosmooth), 1);
		public static object orthocrisp5132 = DelegateFunction.make(new F<object, object>(Efi.Image.orthocrisp5), 1);
		public static object orthocrisp133 = DelegateFunction.make(new F<object, object>(Efi.Image.orthocrisp), 1);
		/// <summary>
		/// mc_numol_alt134 binds EfiDiffEQ.values.mc_numol_alt with ten untyped arguments. Unlike
		/// mc_numol5, it has no int position, so all of its inputs pass as object.
		/// </summary>
		public static object mc_numol_alt134 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object, object, object, object>(EfiDiffEQ.values.mc_numol_alt), 10);
		public static object mother2d135 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object>(Efi.Wavelets.mother2d), 7);
		public static object mother136 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Wavelets.mother), 4);
		public static object medfilt1d137 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.medfilt1d), 2);
		public static object medfilt138 = DelegateFunction.make(new F<object, object>(Efi.Image.medfilt), 1);
		/// <summary>
		/// Match139 binds Efi.EfiLookup.Match with five arguments, an int and a double among them.
		/// Match484 binds Efi.Matrix.Match with the same shape.
		/// </summary>
		public static object Match139 = DelegateFunction.make(new F<object, int, double, object, object, object>(Efi.EfiLookup.Match), 5);
		public static object makeri140 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.makeri), 2);
		public static object magnitude141 = DelegateFunction.make(new F<object, object>(Efi.Signal.magnitude), 1);
		public static object Lookup142 = DelegateFunction.make(new F<object, int, double, object, object, object, object>(Efi.EfiLookup.Lookup), 6);
		/// <summary>
		/// lct143 puts Function among its type arguments, and ilct157 adds one more object position
		/// for four arguments in total.
		/// </summary>
		public static object lct143 = DelegateFunction.make(new F<object, object, object, Function>(Efi.Wavelets.lct), 3);
		public static object laplace8144 = DelegateFunction.make(new F<object, object>(Efi.Image.laplace8), 1);
		public static object laplace4145 = DelegateFunction.make(new F<object, object>(Efi.Image.laplace4), 1);
		public static object laplace24146 = DelegateFunction.make(new F<object, object>(Efi.Image.laplace24), 1);
		public static object iwpts147 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.iwpts), 3);
		public static object iwpti148 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.iwpti), 3);
		public static object iwpt149 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Wavelets.iwpt), 5);
		public static object iwave2d150 = DelegateFunction.make(new F<object, object, object>(Efi.Image.iwave2d), 2);
		public static object invert2151 = DelegateFunction.make(new F<object, object>(Efi.Image.invert2), 1);
		public static object invert152 = DelegateFunction.make(new F<object, object>(Efi.Image.invert), 1);
		public static object imsnr153 = DelegateFunction.make(new F<object, object, object>(Efi.Image.imsnr), 2);
		public static object imquant2154 = DelegateFunction.make(new F<object, object, object>(Efi.Image.imquant2), 2);
		public static object imquant155 = DelegateFunction.make(new F<object, object, object>(Efi.Image.imquant), 2);
		public static object immse156 = DelegateFunction.make(new F<object, object, object>(Efi.Image.immse), 2);
		/// <summary>
		/// ilct157 has four arguments against lct143's three. A caller switching between the two
		/// fields must change the number of arguments it passes, since the arities differ.
		/// </summary>
		public static object ilct157 = DelegateFunction.make(new F<object, object, object, object, Function>(Efi.Wavelets.ilct), 4);
		public static object idwts158 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.idwts), 3);
		public static object idwti159 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.idwti), 3);
		public static object idwt160 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Wavelets.idwt), 5);
		public static object idwavelet161 = DelegateFunction.make(new F<object, object>(Efi.Signal.idwavelet), 1);
		public static object idct2d162 = DelegateFunction.make(new F<object, object>(Efi.Image.idct2d), 1);
		public static object icpt163 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.icpt), 3);
		public static object icostr164 = DelegateFunction.make(new F<object, object>(Efi.Signal.icostr), 1);
		public static object Hlookup165 = DelegateFunction.make(new F<object, int, double, object, object, object, object>(Efi.EfiLookup.Hlookup), 6);
		public static object get_subband2d166 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Wavelets.get_subband2d), 4);
		public static object get_subband167 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.get_subband), 3);
		public static object get_smooth2d168 = DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.get_smooth2d), 2);
		public static object get_smooth169 = DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.get_smooth), 2);
		public static object get_detail2d170 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.get_detail2d), 3);
		public static object get_detail171 = DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.get_detail), 2);
		public static object gaussdeconv172 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.gaussdeconv), 3);
		public static object gaussconv173 = DelegateFunction.make(new F<object, object, object>(Efi.Image.gaussconv), 2);
		public static object father2d174 = DelegateFunction.make(new F<object, object, object, object, object, object, object>(Efi.Wavelets.father2d), 6);
		public static object father175 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Wavelets.father), 4);
		public static object extract_basis176 = DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.extract_basis), 2);
		/// <summary>
		/// evaltbl177, evalbs178, best_basis212, applytbl215 and applybs216 each include Function
		/// in their F type lists. Like the other wavelet bindings, each targets Efi.Wavelets.
		/// </summary>
		public static object evaltbl177 = DelegateFunction.make(new F<object, object, Function>(Efi.Wavelets.evaltbl), 2);
		public static object evalbs178 = DelegateFunction.make(new F<object, object, object, Function>(Efi.Wavelets.evalbs), 3);
		public static object erode8179 = DelegateFunction.make(new F<object, object, object>(Efi.Image.erode8), 2);
		public static object erode4180 = DelegateFunction.make(new F<object, object, object>(Efi.Image.erode4), 2);
		public static object dwts181 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.dwts), 3);
		public static object dwti182 = DelegateFunction.make(new F<object, object, object, object>(Efi.Wavelets.dwti), 3);
		public static object dwt183 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Wavelets.dwt), 5);
		public static object dwavelet184 = DelegateFunction.make(new F<object, object>(Efi.Signal.dwavelet), 1);
		public static object dlwavelet2d185 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object, object, object, object>(Efi.Wavelets.dlwavelet2d), 10);
		public static object dlwavelet186 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object>(Efi.Wavelets.dlwavelet), 7);
		/// <summary>
		/// odepackMJ187 has three Function type arguments and odepackM188 has two. Their arities of
		/// 9 and 8 reflect that one-position difference.
		/// </summary>
		public static object odepackMJ187 = DelegateFunction.make(new F<object, object, object, object, object, object, Function, Function, Function, object>(Efi.DiffEq.odepackMJ), 9);
		public static object odepackM188 = DelegateFunction.make(new F<object, object, object, object, object, object, Function, Function, object>(Efi.DiffEq.odepackM), 8);
		public static object dlmother2d189 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object>(Efi.Wavelets.dlmother2d), 7);
		public static object dlmother190 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Wavelets.dlmother), 4);
		public static object dlfather2d191 = DelegateFunction.make(new F<object, object, object, object, object, object, object>(Efi.Wavelets.dlfather2d), 6);
		public static object dlfather192 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Wavelets.dlfather), 4);
		public static object dilate8193 = DelegateFunction.make(new F<object, object, object>(Efi.Image.dilate8), 2);
		public static object dilate4194 = DelegateFunction.make(new F<object, object, object>(Efi.Image.dilate4), 2);
		public static object difedge195 = DelegateFunction.make(new F<object, object>(Efi.Image.difedge), 1);
		public static object diacrisp196 = DelegateFunction.make(new F<object, object>(Efi.Image.diacrisp), 1);
		public static object dct2d197 = DelegateFunction.make(new F<object, object>(Efi.Image.dct2d), 1);
		public static object daublet198 = DelegateFunction.make(new F<object, object>(Efi.Wavelets.daublet), 1);
		public static object create_level199 = DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.create_level), 2);
		public static object costr200 = DelegateFunction.make(new F<object, object>(Efi.Signal.costr), 1);
		public static object correl2d201 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.correl2d), 2);
		public static object correl202 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.correl), 2);
		public static object convolve5203 = DelegateFunction.make(new F<object, object, object>(Efi.Image.convolve5), 2);
		public static object convolve3204 = DelegateFunction.make(new F<object, object, object>(Efi.Image.convolve3), 2);
		public static object convol2d205 = DelegateFunction.make(new F<object, object, object>(Efi.Image.convol2d), 2);
		public static object convol206 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.convol), 2);
		public static object coiflet207 = DelegateFunction.make(new F<object, object>(Efi.Wavelets.coiflet), 1);
		public static object bulstoer208 = DelegateFunction.make(new F<object, object, object, object, object, Function, object, object>(Efi.DiffEq.bulstoer), 7);
		public static object bl209 = DelegateFunction.make(new F<object, object>(Efi.Wavelets.bl), 1);
		public static object binarize_auto210 = DelegateFunction.make(new F<object, object>(Efi.Image.binarize_auto), 1);
		public static object binarize2211 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Image.binarize2), 5);
		public static object best_basis212 = DelegateFunction.make(new F<object, object, Function>(Efi.Wavelets.best_basis), 2);
		public static object basis_display2d213 = DelegateFunction.make(new F<object, object>(Efi.Wavelets.basis_display2d), 1);
		public static object augment3214 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.augment3), 3);
		public static object applytbl215 = DelegateFunction.make(new F<object, object, Function>(Efi.Wavelets.applytbl), 2);
		public static object applybs216 = DelegateFunction.make(new F<object, object, object, Function>(Efi.Wavelets.applybs), 3);
		/// <summary>
		/// heaviside217 takes one argument and delta219 takes two, and both bind Efi.Core.
		/// Gamma218, between them, reaches CyleZa.Gamma through the alias declared above.
		/// </summary>
		public static object heaviside217 = DelegateFunction.make(new F<object, object>(Efi.Core.heaviside), 1);
		public static object Gamma218 = DelegateFunction.make(new F<object, object, object>(CyleZa.Gamma), 2);
		public static object delta219 = DelegateFunction.make(new F<object, object, object>(Efi.Core.delta), 2);
		/// <summary>
		/// _sym_error220 binds the unqualified _sym_error, which resolves within values in the same
		/// way as _macro_only. mc_error629 binds TalneLin.values.mc_error with the same
		/// one-argument shape.
		/// </summary>
		public static object _sym_error220 = DelegateFunction.make(new F<object, object>(_sym_error), 1);
		public static object zoom221 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.zoom), 3);
		public static object yulew222 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.yulew), 2);
		/// <summary>
		/// Zys223, EZYn224 and ZYn225 are the first bindings through the ValneBex alias. Each alias
		/// binding compiles against the class the alias names, so retargeting the alias changes all
		/// of them at once.
		/// </summary>
		public static object Zys223 = DelegateFunction.make(new F<object, object, object>(ValneBex.Zys), 2);
		public static object EZYn224 = DelegateFunction.make(new F<object, object, object>(ValneBex.EZYn), 2);
		public static object ZYn225 = DelegateFunction.make(new F<object, object, object>(ValneBex.ZYn), 2);
		public static object yiq_to_rgb3226 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.yiq_to_rgb3), 3);
		public static object ycbcr_to_rgb3227 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.ycbcr_to_rgb3), 3);
		public static object EZY1228 = DelegateFunction.make(new F<object, object>(ValneBex.EZY1), 1);
		public static object ZY1229 = DelegateFunction.make(new F<object, object>(ValneBex.ZY1), 1);
		public static object EZY0230 = DelegateFunction.make(new F<object, object>(ValneBex.EZY0), 1);
		public static object ZY0231 = DelegateFunction.make(new F<object, object>(ValneBex.ZY0), 1);
		public static object mc_xy2pol232 = DelegateFunction.make(new F<object, object, object>(EvsaTo.values.mc_xy2pol), 2);
		/// <summary>
		/// WRITEWAV233 opens the block of Efi.IO write bindings, each with string second. Their
		/// arities range from 3 for WRITERGB235 to 8 for WRITEPRN236.
		/// </summary>
		public static object WRITEWAV233 = DelegateFunction.make(new F<object, string, object, object, object, object>(Efi.IO.WRITEWAV), 5);
		public static object WRITETEXT234 = DelegateFunction.make(new F<object, string, object, object, object, object, object>(Efi.IO.WRITETEXT), 6);
		public static object WRITERGB235 = DelegateFunction.make(new F<object, string, object, object>(Efi.IO.WRITERGB), 3);
		/// <summary>
		/// WRITEPRN236 types its third and fourth arguments as int. APPENDPRN753 uses the same
		/// prefix of object, string, int, int but takes five arguments instead of eight.
		/// </summary>
		public static object WRITEPRN236 = DelegateFunction.make(new F<object, string, int, int, object, object, object, object, object>(Efi.IO.WRITEPRN), 8);
		public static object WRITEFILE237 = DelegateFunction.make(new F<object, string, object, object>(Efi.IO.WRITEFILE), 3);
		public static object WRITEEXCEL238 = DelegateFunction.make(new F<object, string, object, object, object, object, object>(Efi.IO.WRITEEXCEL), 6);
		public static object WRITECSV239 = DelegateFunction.make(new F<object, string, object, object, object, object, object>(Efi.IO.WRITECSV), 6);
		public static object WRITEBMP240 = DelegateFunction.make(new F<object, string, object, object>(Efi.IO.WRITEBMP), 3);
		public static object WRITEBIN241 = DelegateFunction.make(new F<object, string, object, object, object, object>(Efi.IO.WRITEBIN), 5);
		public static object WRITE_HSV242 = DelegateFunction.make(new F<object, string, object, object>(Efi.IO.WRITE_HSV), 3);
		public static object WRITE_HLS243 = DelegateFunction.make(new F<object, string, object, object>(Efi.IO.WRITE_HLS), 3);
		public static object wiener2d244 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.wiener2d), 3);
		public static object whitenoise245 = DelegateFunction.make(new F<object, object>(Efi.Signal.whitenoise), 1);
		public static object Weibull246 = DelegateFunction.make(new F<object, object>(Efi.StatisticsExports.Weibull), 1);
		public static object wave2d247 = DelegateFunction.make(new F<object, object, object>(Efi.Image.wave2d), 2);
		public static object wave248 = DelegateFunction.make(new F<object, object>(Efi.Fourier.wave), 1);
		public static object walsh249 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.walsh), 2);
		/// <summary>
		/// VSmooth250 types its second argument as double. The Efi.Data fields trim263 and
		/// ThreeSigma271 type their second argument as int instead.
		/// </summary>
		public static object VSmooth250 = DelegateFunction.make(new F<object, double, object, object>(Efi.Data.VSmooth), 3);
		public static object Vlookup251 = DelegateFunction.make(new F<object, int, double, object, object, object, object>(Efi.Matrix.Vlookup), 6);
		public static object VHlookup252 = DelegateFunction.make(new F<object, int, double, object, object, object, object>(Efi.Matrix.VHlookup), 6);
		public static object vertflip253 = DelegateFunction.make(new F<object, object>(Efi.Image.vertflip), 1);
		public static object vec2str254 = DelegateFunction.make(new F<object, object>(Efi.Core.vec2str), 1);
		public static object mc_vec_3255 = DelegateFunction.make(new F<object, object, object, object>(EfiMatrix.values.mc_vec_3), 3);
		public static object mc_vec_2256 = DelegateFunction.make(new F<object, object, object>(EfiMatrix.values.mc_vec_2), 2);
		public static object vec0257 = DelegateFunction.make(new F<object, object>(Efi.Matrix.vec0), 1);
		/// <summary>
		/// var258 and Var259 bind two different Efi.Statistics methods with the same array-typed
		/// shape. stdev288/Stdev289 follow the same lowercase/capitalised pattern.
		/// </summary>
		public static object var258 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.var), 1);
		public static object Var259 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.Var), 1);
		public static object interpolate260 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.interpolate), 2);
		public static object Uniform261 = DelegateFunction.make(new F<object, object>(Efi.StatisticsExports.Uniform), 1);
		public static object Ucheb262 = DelegateFunction.make(new F<object, object, object>(CyleZa.Ucheb), 2);
		public static object trim263 = DelegateFunction.make(new F<object, int, object, object>(Efi.Data.trim), 3);
		public static object triangular264 = DelegateFunction.make(new F<object, object>(Efi.Signal.triangular), 1);
		public static object translate265 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Image.translate), 4);
		public static object tr266 = DelegateFunction.make(new F<object, object>(Efi.Matrix.tr), 1);
		public static object timefreq267 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Signal.timefreq), 5);
		public static object timecorr268 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Signal.timecorr), 5);
		/// <summary>
		/// time269 is the first binding here through the IxnoRen alias. rate, pv, pmt, npv, nper,
		/// fv and other IxnoRen fields follow it with arities from 1 to 6.
		/// </summary>
		public static object time269 = DelegateFunction.make(new F<object, object>(IxnoRen.time), 1);
		public static object threshold270 = DelegateFunction.make(new F<object, object, object>(Efi.Image.threshold), 2);
		public static object ThreeSigma271 = DelegateFunction.make(new F<object, int, object>(Efi.Data.ThreeSigma), 2);
		public static object thin272 = DelegateFunction.make(new F<object, object, object>(Efi.Image.thin), 2);
		public static object Thielecoeff273 = DelegateFunction.make(new F<object, object, object>(Efi.Data.Thielecoeff), 2);
		public static object Thiele274 = DelegateFunction.make(new F<object, object, object, object>(Efi.Data.Thiele), 3);
		public static object Tcheb275 = DelegateFunction.make(new F<object, object, object>(CyleZa.Tcheb), 2);
		public static object taprect276 = DelegateFunction.make(new F<object, object>(Efi.Signal.taprect), 1);
		public static object tanh277 = DelegateFunction.make(new F<object, object>(Efi.Core.tanh), 1);
		/// <summary>
		/// Taguchi278 binds ZalveTo.Taguchi with a MatVal type argument and two arguments in all.
		/// MixedTaguchi467 takes four arguments instead.
		/// </summary>
		public static object Taguchi278 = DelegateFunction.make(new F<MatVal, object, object>(ZalveTo.Taguchi), 2);
		public static object supsmooth279 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.supsmooth), 2);
		/// <summary>
		/// mc_substr280 binds TalneLin.values.mc_substr with an int second. mc_search311 has the
		/// same shape, while mc_strlen282 takes one argument.
		/// </summary>
		public static object mc_substr280 = DelegateFunction.make(new F<object, int, object, object, object>(TalneLin.values.mc_substr), 4);
		public static object submatrix281 = DelegateFunction.make(new F<object, int, object, object, object, object, object>(Efi.Matrix.submatrix), 6);
		public static object mc_strlen282 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_strlen), 1);
		public static object str2vec283 = DelegateFunction.make(new F<object, object>(Efi.Core.str2vec), 1);
		public static object str2num284 = DelegateFunction.make(new F<object, object>(Efi.Core.str2num), 1);
		public static object Stiffr285 = DelegateFunction.make(new F<object, double, object, object, object, object, Function, Function>(Efi.DiffEq.Stiffr), 7);
		public static object Stiffb286 = DelegateFunction.make(new F<object, double, object, object, object, object, Function, Function>(Efi.DiffEq.Stiffb), 7);
		public static object stft287 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Signal.stft), 4);
		public static object stdev288 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.stdev), 1);
		public static object Stdev289 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.Stdev), 1);
		public static object std_err290 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.std_err), 2);
		/// <summary>
		/// stateSpace291 takes eight arguments, a double second and six more untyped positions
		/// after it.
		/// </summary>
		public static object stateSpace291 = DelegateFunction.make(new F<object, double, object, object, object, object, object, object, object>(Efi.DiffEq.stateSpace), 8);
		public static object stack292 = DelegateFunction.make(new F<object, object[]>(Efi.Matrix.stack), 1);
		public static object Spline2293 = DelegateFunction.make(new F<object, object[]>(Efi.Data.Spline2), 1);
		public static object Spear294 = DelegateFunction.make(new F<object, object, object>(Efi.Data.Spear), 2);
		public static object sort295 = DelegateFunction.make(new F<object, object>(Efi.Matrix.sort), 1);
		public static object sobel296 = DelegateFunction.make(new F<object, object>(Efi.Image.sobel), 1);
		public static object snr297 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Signal.snr), 5);
		public static object slope298 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.slope), 2);
		public static object skew299 = DelegateFunction.make(new F<object, object[]>(Efi.Matrix.skew), 1);
		public static object skeleton300 = DelegateFunction.make(new F<object, object, object>(Efi.Image.skeleton), 2);
		public static object sintr301 = DelegateFunction.make(new F<object, object>(Efi.Signal.sintr), 1);
		public static object sinh302 = DelegateFunction.make(new F<object, object>(Efi.Core.sinh), 1);
		public static object sinfit303 = DelegateFunction.make(new F<object, double, object, object, object>(Efi.Fitting.sinfit), 4);
		public static object sinc304 = DelegateFunction.make(new F<object, object>(Efi.Core.sinc), 1);
		public static object mc_signum305 = DelegateFunction.make(new F<object, object, object>(TalneLin.values.mc_signum), 2);
		public static object sign306 = DelegateFunction.make(new F<object, object>(Efi.Core.sign), 1);
		public static object shape_features307 = DelegateFunction.make(new F<object, object>(Efi.Image.shape_features), 1);
		public static object Seed308 = DelegateFunction.make(new F<object, object>(Efi.Statistics.Seed), 1);
		public static object sech309 = DelegateFunction.make(new F<object, object>(Efi.Core.sech), 1);
		public static object sec310 = DelegateFunction.make(new F<object, object>(Efi.Core.sec), 1);
		public static object mc_search311 = DelegateFunction.make(new F<object, int, object, object, object>(TalneLin.values.mc_search), 4);
		public static object scores312 = DelegateFunction.make(new F<object, object>(Efi.Data.scores), 1);
		public static object scale313 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.scale), 3);
		public static object rweibull314 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.rweibull), 2);
		public static object runif315 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.runif), 3);
		public static object rt316 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.rt), 2);
		public static object rsort317 = DelegateFunction.make(new F<object, int, object, object>(Efi.Matrix.rsort), 3);
		public static object rref318 = DelegateFunction.make(new F<object, object>(Efi.Matrix.rref), 1);
		public static object rpois319 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.rpois), 2);
		public static object rows320 = DelegateFunction.make(new F<object, object>(Efi.Matrix.rows), 1);
		public static object rowgrad321 = DelegateFunction.make(new F<object, object>(Efi.Image.rowgrad), 1);
		/// <summary>
		/// Round322 binds Efi.Core.Round and mc_round323 binds TalneLin.values.mc_round. Both have
		/// two arguments, so they are distinguished only by the class behind each field.
		/// </summary>
		public static object Round322 = DelegateFunction.make(new F<object, object, object>(Efi.Core.Round), 2);
		public static object mc_round323 = DelegateFunction.make(new F<object, object, object>(TalneLin.values.mc_round), 2);
		public static object rotate324 = DelegateFunction.make(new F<object, object, object>(Efi.Image.rotate), 2);
		public static object robinson5325 = DelegateFunction.make(new F<object, object>(Efi.Image.robinson5), 1);
		public static object robinson3326 = DelegateFunction.make(new F<object, object>(Efi.Image.robinson3), 1);
		public static object roberts327 = DelegateFunction.make(new F<object, object>(Efi.Image.roberts), 1);
		public static object rnorm328 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.rnorm), 3);
		public static object rand329 = DelegateFunction.make(new F<object, object>(Efi.Statistics.rand), 1);
		public static object rnbinom330 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.rnbinom), 3);
		public static object rlogis331 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.rlogis), 3);
		public static object rlnorm332 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.rlnorm), 3);
		public static object rhypergeom333 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Statistics.rhypergeom), 4);
		public static object rgeom334 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.rgeom), 2);
		public static object rgb_to_yiq3335 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.rgb_to_yiq3), 3);
		public static object rgb_to_ycbcr3336 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.rgb_to_ycbcr3), 3);
		public static object rgb_to_hsv3337 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.rgb_to_hsv3), 3);
		public static object rgb_to_hls3338 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.rgb_to_hls3), 3);
		public static object rgb_to_gray3339 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.rgb_to_gray3), 3);
		public static object rgamma340 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.rgamma), 2);
		public static object rF341 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.rF), 3);
		public static object rexp342 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.rexp), 2);
		public static object reverse343 = DelegateFunction.make(new F<object, object>(Efi.Matrix.reverse), 1);
		public static object response344 = DelegateFunction.make(new F<object, object, object, object>(Efi.Signal.response), 3);
		public static object resample345 = DelegateFunction.make(new F<object, object, object, object>(Efi.Signal.resample), 3);
		public static object replace346 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.replace), 3);
		public static object remez347 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Signal.remez), 4);
		/// <summary>
		/// relax348 binds Efi.DiffEq.relax with eight untyped arguments, the same width as k.
		/// </summary>
		public static object relax348 = DelegateFunction.make(new F<object, object, object, object, object, object, object, object, object>(Efi.DiffEq.relax), 8);
		public static object reg_grow349 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Image.reg_grow), 4);
		public static object READWAV350 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READWAV), 2);
		/// <summary>
		/// READTEXT351 ends with object[], and so do READFILE354 and READBIN358. Under arity 2,
		/// that array counts as one argument.
		/// </summary>
		public static object READTEXT351 = DelegateFunction.make(new F<object, string, object[]>(Efi.IO.READTEXT), 2);
		public static object READRGB352 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READRGB), 2);
		public static object READPRN353 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READPRN), 2);
		public static object READFILE354 = DelegateFunction.make(new F<object, string, object[]>(Efi.IO.READFILE), 2);
		public static object READEXCEL355 = DelegateFunction.make(new F<object, string, object, object, object, object>(Efi.IO.READEXCEL), 5);
		public static object READCSV356 = DelegateFunction.make(new F<object, string, object, object, object, object, object>(Efi.IO.READCSV), 6);
		public static object READBMP357 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READBMP), 2);
		public static object READBIN358 = DelegateFunction.make(new F<object, string, object[]>(Efi.IO.READBIN), 2);
		public static object READ_RED359 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_RED), 2);
		public static object READ_IMAGE360 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_IMAGE), 2);
		public static object READ_HSV_SAT361 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_HSV_SAT), 2);
		public static object READ_HSV362 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_HSV), 2);
		public static object READ_HLS_SAT363 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_HLS_SAT), 2);
		public static object READ_HLS364 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_HLS), 2);
		public static object READ_GREEN365 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_GREEN), 2);
		public static object READ_BLUE366 = DelegateFunction.make(new F<object, string, object>(Efi.IO.READ_BLUE), 2);
		public static object re367 = DelegateFunction.make(new F<object, object>(Efi.Core.re), 1);
		public static object rchisq368 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.rchisq), 2);
		public static object rcauchy369 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.rcauchy), 3);
		public static object rbinom370 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.rbinom), 3);
		public static object rbeta371 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.rbeta), 3);
		public static object rationalint372 = DelegateFunction.make(new F<object, object, object, object>(Efi.Data.rationalint), 3);
		public static object rationalfitnp373 = DelegateFunction.make(new F<object, object[]>(Efi.Data.rationalfitnp), 1);
		public static object rationalfit374 = DelegateFunction.make(new F<object, object[]>(Efi.Data.rationalfit), 1);
		public static object rate375 = DelegateFunction.make(new F<object, object, object, object, object, object, object>(IxnoRen.rate), 6);
		/// <summary>
		/// rank376 binds Efi.Matrix.rank and Rank377 binds Efi.Data.Rank. They share a one-argument
		/// shape, but the methods live in different classes.
		/// </summary>
		public static object rank376 = DelegateFunction.make(new F<object, object>(Efi.Matrix.rank), 1);
		public static object Rank377 = DelegateFunction.make(new F<object, object>(Efi.Data.Rank), 1);
		public static object randomize378 = DelegateFunction.make(new F<MatVal, object>(ZalveTo.randomize), 1);
		/// <summary>
		/// radau5379 has eight arguments and one Function type argument, the same width as
		/// radau5_SB11 but with its Function in a different position.
		/// </summary>
		public static object radau5379 = DelegateFunction.make(new F<object, object, object, object, object, Function, object, object, object>(Efi.DiffEq.radau5), 8);
		public static object Qweibull380 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Qweibull), 2);
		public static object Qunif381 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Qunif), 3);
		public static object QuickScreen382 = DelegateFunction.make(new F<MatVal, object, object, object>(ZalveTo.QuickScreen), 3);
		public static object quantize383 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.quantize), 2);
		public static object quantfilt384 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.quantfilt), 3);
		public static object Qt385 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Qt), 2);
		/// <summary>
		/// QR386 takes two arguments, while qr387, bound from Efi.Matrix, takes one. The two are
		/// separate methods in separate classes.
		/// </summary>
		public static object QR386 = DelegateFunction.make(new F<object, object, object>(Efi.IntelMKL.QR), 2);
		public static object qr387 = DelegateFunction.make(new F<object, object>(Efi.Matrix.qr), 1);
		public static object qqplot388 = DelegateFunction.make(new F<object, object, object>(Efi.Data.qqplot), 2);
		public static object Qpois389 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Qpois), 2);
		public static object Qnorm390 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Qnorm), 3);
		public static object Qnbinom391 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Qnbinom), 3);
		public static object Qlogis392 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Qlogis), 3);
		public static object Qlnorm393 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Qlnorm), 3);
		public static object Qhypergeom394 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Statistics.Qhypergeom), 4);
		public static object Qgeom395 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Qgeom), 2);
		public static object Qgamma396 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Qgamma), 2);
		public static object QF397 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.QF), 3);
		public static object Qexp398 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Qexp), 2);
		public static object Qchisq399 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Qchisq), 2);
		public static object Qcauchy400 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Qcauchy), 3);
		public static object Qbinom401 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Qbinom), 3);
		public static object Qbeta402 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Qbeta), 3);
		public static object pwrfit403 = DelegateFunction.make(new F<object, double, object, object, object>(Efi.Fitting.pwrfit), 4);
		public static object Pweibull404 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Pweibull), 2);
		public static object pv405 = DelegateFunction.make(new F<object, object, object, object, object, object>(IxnoRen.pv), 5);
		public static object putregion406 = DelegateFunction.make(new F<object, int, object, object, object, object>(Efi.Image.putregion), 5);
		public static object Punif407 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Punif), 3);
		public static object Pt408 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Pt), 2);
		public static object pspline409 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.pspline), 2);
		public static object pspectrum410 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Signal.pspectrum), 4);
		public static object Psi411 = DelegateFunction.make(new F<object, object, object>(CyleZa.Psi), 2);
		public static object prewitt412 = DelegateFunction.make(new F<object, object>(Efi.Image.prewitt), 1);
		public static object predict413 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.predict), 3);
		public static object Ppois414 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Ppois), 2);
		public static object ppmt415 = DelegateFunction.make(new F<object, object, object, object, object, object, object>(IxnoRen.ppmt), 6);
		public static object polyroots_0416 = DelegateFunction.make(new F<object, object>(Efi.Fitting.polyroots_0), 1);
		public static object polyiter417 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Data.polyiter), 5);
		public static object polyint418 = DelegateFunction.make(new F<object, object, object, object>(Efi.Data.polyint), 3);
		public static object PolyfitStat419 = DelegateFunction.make(new F<MatVal, double, object, object, object, object>(ZalveTo.PolyfitStat), 5);
		public static object Polyfitc420 = DelegateFunction.make(new F<MatVal, double, object, object, object, object>(ZalveTo.Polyfitc), 5);
		/// <summary>
		/// Polyfit421 is the only ZalveTo binding whose F list starts with Function rather than
		/// MatVal or NumVal. PolyfitStat419 and Polyfitc420 start with MatVal.
		/// </summary>
		public static object Polyfit421 = DelegateFunction.make(new F<Function, double, object, object, object>(ZalveTo.Polyfit), 4);
		public static object polycoeff422 = DelegateFunction.make(new F<object, object, object>(Efi.Data.polycoeff), 2);
		public static object mc_pol2xy423 = DelegateFunction.make(new F<object, object, object>(EvsaTo.values.mc_pol2xy), 2);
		public static object Pnorm424 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Pnorm), 3);
		public static object Pnbinom425 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Pnbinom), 3);
		public static object pmt426 = DelegateFunction.make(new F<object, object, object, object, object, object>(IxnoRen.pmt), 5);
		public static object Plogis427 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Plogis), 3);
		public static object Plnorm428 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Plnorm), 3);
		public static object plcorr429 = DelegateFunction.make(new F<object, object>(Efi.Signal.plcorr), 1);
		public static object PlackettBurman430 = DelegateFunction.make(new F<MatVal, object>(ZalveTo.PlackettBurman), 1);
		public static object Phypergeom431 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Statistics.Phypergeom), 4);
		public static object phasecor432 = DelegateFunction.make(new F<object, object>(Efi.Signal.phasecor), 1);
		public static object phase433 = DelegateFunction.make(new F<object, object>(Efi.Signal.phase), 1);
		public static object Pgeom434 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Pgeom), 2);
		public static object Pgamma435 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Pgamma), 2);
		public static object PF436 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.PF), 3);
		public static object Pexp437 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Pexp), 2);
		public static object permut438 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.permut), 2);
		public static object percentile439 = DelegateFunction.make(new F<object, object, object>(Efi.Data.percentile), 2);
		public static object Pchisq440 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Pchisq), 2);
		public static object PCAvariance441 = DelegateFunction.make(new F<object, object>(Efi.Data.PCAvariance), 1);
		public static object Pcauchy442 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Pcauchy), 3);
		public static object PCAeigenvals443 = DelegateFunction.make(new F<object, object>(Efi.Data.PCAeigenvals), 1);
		public static object Pbinom444 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Pbinom), 3);
		public static object Pbeta445 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Pbeta), 3);
		public static object Pareto446 = DelegateFunction.make(new F<MatVal, object>(ZalveTo.Pareto), 1);
		/// <summary>
		/// order447 has an int second and arity 2. last512 follows the same shape against
		/// Efi.Matrix.
		/// </summary>
		public static object order447 = DelegateFunction.make(new F<object, int, object>(Efi.Data.order), 2);
		public static object or448 = DelegateFunction.make(new F<object, object, object>(Efi.Image.or), 2);
		public static object open449 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.open), 3);
		public static object onefnoise450 = DelegateFunction.make(new F<object, object>(Efi.Signal.onefnoise), 1);
		public static object nuttall451 = DelegateFunction.make(new F<object, object>(Efi.Signal.nuttall), 1);
		public static object mc_num2str452 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_num2str), 1);
		public static object npv453 = DelegateFunction.make(new F<object, object, object>(IxnoRen.npv), 2);
		public static object nper454 = DelegateFunction.make(new F<object, object, object, object, object, object>(IxnoRen.nper), 5);
		public static object normi455 = DelegateFunction.make(new F<object, object>(Efi.Matrix.normi), 1);
		public static object norme456 = DelegateFunction.make(new F<object, object>(Efi.Matrix.norme), 1);
		public static object Normal457 = DelegateFunction.make(new F<object, object>(Efi.StatisticsExports.Normal), 1);
		public static object norm2458 = DelegateFunction.make(new F<object, object>(Efi.Matrix.norm2), 1);
		public static object norm1459 = DelegateFunction.make(new F<object, object>(Efi.Matrix.norm1), 1);
		public static object nom460 = DelegateFunction.make(new F<object, object, object>(IxnoRen.nom), 2);
		public static object Nipals2461 = DelegateFunction.make(new F<object, object, object>(Efi.Data.Nipals2), 2);
		public static object Nipals462 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Data.Nipals), 5);
		public static object music463 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.music), 2);
		public static object multirate464 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Signal.multirate), 4);
		public static object multigrid465 = DelegateFunction.make(new F<object, object, object>(Efi.DiffEq.multigrid), 2);
		public static object Multidfit466 = DelegateFunction.make(new F<MatVal, double, object, object, object, object>(ZalveTo.Multidfit), 5);
		public static object MixedTaguchi467 = DelegateFunction.make(new F<MatVal, object, object, object, object>(ZalveTo.MixedTaguchi), 4);
		public static object movavg468 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.movavg), 2);
		public static object moment_invariant469 = DelegateFunction.make(new F<object, object>(Efi.Image.moment_invariant), 1);
		public static object mode470 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.mode), 1);
		public static object mod471 = DelegateFunction.make(new F<object, object, object>(Efi.Core.mod), 2);
		public static object mirr472 = DelegateFunction.make(new F<object, object, object, object>(IxnoRen.mirr), 3);
		/// <summary>
		/// min473 and max479 bind Efi.Matrix with the array-typed shape. mean478 and median476 bind
		/// Efi.Statistics with the same shape.
		/// </summary>
		public static object min473 = DelegateFunction.make(new F<object, object[]>(Efi.Matrix.min), 1);
		public static object Mhyper474 = DelegateFunction.make(new F<object, object, object, object>(CyleZa.Mhyper), 3);
		public static object medsmooth475 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.medsmooth), 2);
		public static object median476 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.median), 1);
		public static object medfit477 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.medfit), 2);
		public static object mean478 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.mean), 1);
		public static object max479 = DelegateFunction.make(new F<object, object[]>(Efi.Matrix.max), 1);
		public static object matrix480 = DelegateFunction.make(new F<object, object, object, object>(Efi.Matrix.matrix), 3);
		public static object matdeconv481 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.matdeconv), 3);
		public static object matconv482 = DelegateFunction.make(new F<object, object, object>(Efi.Image.matconv), 2);
		public static object matchNaN483 = DelegateFunction.make(new F<object, int, object>(Efi.Data.matchNaN), 2);
		public static object Match484 = DelegateFunction.make(new F<object, int, double, object, object, object>(Efi.Matrix.Match), 5);
		public static object mask485 = DelegateFunction.make(new F<object, object, object>(Efi.Image.mask), 2);
		public static object markNaN486 = DelegateFunction.make(new F<object, int, object, object>(Efi.Data.markNaN), 3);
		/// <summary>
		/// LU487 and lu488 are bound from different classes as one-argument functions that differ
		/// only in case.
		/// </summary>
		public static object LU487 = DelegateFunction.make(new F<object, object>(Efi.IntelMKL.LU), 1);
		public static object lu488 = DelegateFunction.make(new F<object, object>(Efi.Matrix.lu), 1);
		public static object lsolve489 = DelegateFunction.make(new F<object, object, object>(Efi.IntelMKL.lsolve), 2);
		public static object lowpass490 = DelegateFunction.make(new F<object, object, object, object>(Efi.Signal.lowpass), 3);
		public static object Lookup491 = DelegateFunction.make(new F<object, int, double, object, object, object, object>(Efi.Matrix.Lookup), 6);
		public static object LogNormal492 = DelegateFunction.make(new F<object, object>(Efi.StatisticsExports.LogNormal), 1);
		public static object logfit493 = DelegateFunction.make(new F<object, double, object, object, object>(Efi.Fitting.logfit), 4);
		public static object mc_log494 = DelegateFunction.make(new F<object, object, object>(TalneLin.values.mc_log), 2);
		public static object loess495 = DelegateFunction.make(new F<object, object, object, object>(Efi.Fitting.loess), 3);
		public static object localmin496 = DelegateFunction.make(new F<object, object[]>(Efi.Data.localmin), 1);
		public static object localmax497 = DelegateFunction.make(new F<object, object[]>(Efi.Data.localmax), 1);
		public static object loadings498 = DelegateFunction.make(new F<object, object>(Efi.Data.loadings), 1);
		public static object LnGamma499 = DelegateFunction.make(new F<object, object>(CyleZa.LnGamma), 1);
		public static object lnfit500 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.lnfit), 2);
		public static object log0501 = DelegateFunction.make(new F<object, object>(Efi.Core.log0), 1);
		public static object log502 = DelegateFunction.make(new F<object, object>(Efi.Core.log), 1);
		public static object linterp503 = DelegateFunction.make(new F<object, object, object, object>(Efi.Fitting.linterp), 3);
		public static object linfit504 = DelegateFunction.make(new F<object, object, object, Function>(Efi.Fitting.linfit), 3);
		public static object line505 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.line), 2);
		public static object lgsfit506 = DelegateFunction.make(new F<object, double, object, object, object>(Efi.Fitting.lgsfit), 4);
		public static object levelmap507 = DelegateFunction.make(new F<object, object, object>(Efi.Image.levelmap), 2);
		public static object length508 = DelegateFunction.make(new F<object, object>(Efi.Matrix.length), 1);
		public static object Leg509 = DelegateFunction.make(new F<object, object, object>(CyleZa.Leg), 2);
		public static object lcorr510 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.lcorr), 2);
		public static object lcm511 = DelegateFunction.make(new F<object, object[]>(Efi.Matrix.lcm), 1);
		public static object last512 = DelegateFunction.make(new F<object, int, object>(Efi.Matrix.last), 2);
		public static object Lag513 = DelegateFunction.make(new F<object, object, object>(CyleZa.Lag), 2);
		public static object kurt514 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.kurt), 1);
		public static object ksmooth515 = DelegateFunction.make(new F<object, object, object, object>(Efi.Fitting.ksmooth), 3);
		public static object kronecker516 = DelegateFunction.make(new F<object, object, object>(Efi.Matrix.kronecker), 2);
		public static object EZKn517 = DelegateFunction.make(new F<object, object, object>(ValneBex.EZKn), 2);
		public static object ZKn518 = DelegateFunction.make(new F<object, object, object>(ValneBex.ZKn), 2);
		public static object kirsch519 = DelegateFunction.make(new F<object, object>(Efi.Image.kirsch), 1);
		public static object kendltau2520 = DelegateFunction.make(new F<object, object>(Efi.Data.kendltau2), 1);
		public static object kendltau521 = DelegateFunction.make(new F<object, object, object>(Efi.Data.kendltau), 2);
		public static object kaiser522 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.kaiser), 2);
		public static object EZK1523 = DelegateFunction.make(new F<object, object>(ValneBex.EZK1), 1);
		public static object ZK1524 = DelegateFunction.make(new F<object, object>(ValneBex.ZK1), 1);
		public static object EZK0525 = DelegateFunction.make(new F<object, object>(ValneBex.EZK0), 1);
		public static object ZK0526 = DelegateFunction.make(new F<object, object>(ValneBex.ZK0), 1);
		public static object Zjs527 = DelegateFunction.make(new F<object, object, object>(ValneBex.Zjs), 2);
		public static object EZJn528 = DelegateFunction.make(new F<object, object, object>(ValneBex.EZJn), 2);
		public static object ZJn529 = DelegateFunction.make(new F<object, object, object>(ValneBex.ZJn), 2);
		/// <summary>
		/// Jac530 reaches CyleZa through the alias with four arguments, the widest CyleZa binding
		/// here.
		/// </summary>
		public static object Jac530 = DelegateFunction.make(new F<object, object, object, object, object>(CyleZa.Jac), 4);
		public static object EZJ1531 = DelegateFunction.make(new F<object, object>(ValneBex.EZJ1), 1);
		public static object ZJ1532 = DelegateFunction.make(new F<object, object>(ValneBex.ZJ1), 1);
		public static object EZJ0533 = DelegateFunction.make(new F<object, object>(ValneBex.EZJ0), 1);
		public static object ZJ0534 = DelegateFunction.make(new F<object, object>(ValneBex.ZJ0), 1);
		public static object iwave535 = DelegateFunction.make(new F<object, object>(Efi.Fourier.iwave), 1);
		/// <summary>
		/// The mc_Is fields, such as mc_IsRange536, mc_IsString537 and mc_IsArray541, each bind a
		/// one-argument TalneLin.values method. isintr540, in the middle of the group, binds
		/// Efi.Signal instead.
		/// </summary>
		public static object mc_IsRange536 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_IsRange), 1);
		public static object mc_IsString537 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_IsString), 1);
		public static object mc_IsScalar538 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_IsScalar), 1);
		public static object mc_IsNaN539 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_IsNaN), 1);
		public static object isintr540 = DelegateFunction.make(new F<object, object>(Efi.Signal.isintr), 1);
		public static object mc_IsArray541 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_IsArray), 1);
		public static object irr542 = DelegateFunction.make(new F<object, object, object>(IxnoRen.irr), 2);
		public static object ipmt543 = DelegateFunction.make(new F<object, object, object, object, object, object, object>(IxnoRen.ipmt), 6);
		public static object EZIn544 = DelegateFunction.make(new F<object, object, object>(ValneBex.EZIn), 2);
		public static object invertimage545 = DelegateFunction.make(new F<object, object>(Efi.Image.invertimage), 1);
		public static object intercept546 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.intercept), 2);
		public static object ZIn547 = DelegateFunction.make(new F<object, object, object>(ValneBex.ZIn), 2);
		public static object imhist2548 = DelegateFunction.make(new F<object, object, object>(Efi.Image.imhist2), 2);
		public static object imhist549 = DelegateFunction.make(new F<object, object, object>(Efi.Image.imhist), 2);
		public static object iirstop550 = DelegateFunction.make(new F<object, object, object, object>(Efi.Signal.iirstop), 3);
		public static object iirpass551 = DelegateFunction.make(new F<object, object, object, object>(Efi.Signal.iirpass), 3);
		public static object iirlow552 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.iirlow), 2);
		public static object iirhigh553 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.iirhigh), 2);
		/// <summary>
		/// ifft554 and IFFT555 bind two distinct Efi.Fourier methods of one argument each. fft/FFT,
		/// cfft/CFFT and icfft/ICFFT repeat this lowercase/capitalised pairing.
		/// </summary>
		public static object ifft554 = DelegateFunction.make(new F<object, object>(Efi.Fourier.ifft), 1);
		public static object IFFT555 = DelegateFunction.make(new F<object, object>(Efi.Fourier.IFFT), 1);
		public static object invhartley556 = DelegateFunction.make(new F<object, object>(Efi.Signal.invhartley), 1);
		public static object gifftr557 = DelegateFunction.make(new F<object, object>(Efi.Fourier.gifftr), 1);
		public static object gifft558 = DelegateFunction.make(new F<object, object>(Efi.Fourier.gifft), 1);
		public static object identity559 = DelegateFunction.make(new F<object, object>(Efi.Matrix.identity), 1);
		public static object idct560 = DelegateFunction.make(new F<object, object>(Efi.Image.idct), 1);
		public static object icfft561 = DelegateFunction.make(new F<object, object>(Efi.Fourier.icfft), 1);
		public static object ICFFT562 = DelegateFunction.make(new F<object, object>(Efi.Fourier.ICFFT), 1);
		public static object Ibeta563 = DelegateFunction.make(new F<object, object, object, object>(CyleZa.Ibeta), 3);
		public static object EZI1564 = DelegateFunction.make(new F<object, object>(ValneBex.EZI1), 1);
		public static object ZI1565 = DelegateFunction.make(new F<object, object>(ValneBex.ZI1), 1);
		public static object EZI0566 = DelegateFunction.make(new F<object, object>(ValneBex.EZI0), 1);
		public static object ZI0567 = DelegateFunction.make(new F<object, object>(ValneBex.ZI0), 1);
		public static object hsv_to_rgb3568 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.hsv_to_rgb3), 3);
		public static object horzflip569 = DelegateFunction.make(new F<object, object>(Efi.Image.horzflip), 1);
		public static object hmean570 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.hmean), 1);
		public static object hls_to_rgb3571 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.hls_to_rgb3), 3);
		/// <summary>
		/// Hlookup572 binds Efi.Matrix.Hlookup, and Hlookup165 binds the Efi.EfiLookup version with
		/// the identical shape.
		/// </summary>
		public static object Hlookup572 = DelegateFunction.make(new F<object, int, double, object, object, object, object>(Efi.Matrix.Hlookup), 6);
		public static object histogram573 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.histogram), 2);
		public static object hist2d574 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.hist2d), 3);
		public static object hist575 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.hist), 2);
		public static object hilbert576 = DelegateFunction.make(new F<object, object>(Efi.Signal.hilbert), 1);
		public static object highpass577 = DelegateFunction.make(new F<object, object, object, object>(Efi.Signal.highpass), 3);
		public static object Her578 = DelegateFunction.make(new F<object, object, object>(CyleZa.Her), 2);
		public static object hanning579 = DelegateFunction.make(new F<object, object>(Efi.Signal.hanning), 1);
		public static object hamming580 = DelegateFunction.make(new F<object, object>(Efi.Signal.hamming), 1);
		public static object EZH2581 = DelegateFunction.make(new F<object, object, object>(ValneBex.EZH2), 2);
		public static object ZH2582 = DelegateFunction.make(new F<object, object, object>(ValneBex.ZH2), 2);
		public static object EZH1583 = DelegateFunction.make(new F<object, object, object>(ValneBex.EZH1), 2);
		public static object ZH1584 = DelegateFunction.make(new F<object, object, object>(ValneBex.ZH1), 2);
		public static object GrubbsClassic585 = DelegateFunction.make(new F<object, int, object, object>(Efi.Data.GrubbsClassic), 3);
		public static object Grubbs586 = DelegateFunction.make(new F<object, int, object, object>(Efi.Data.Grubbs), 3);
		public static object grpdelay587 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.grpdelay), 2);
		public static object gray_to_rgb588 = DelegateFunction.make(new F<object, object, object>(Efi.Image.gray_to_rgb), 2);
		public static object gray_open589 = DelegateFunction.make(new F<object, object, object>(Efi.Image.gray_open), 2);
		public static object gray_erode590 = DelegateFunction.make(new F<object, int, object, object, object, object>(Efi.Image.gray_erode), 5);
		public static object gray_dilate591 = DelegateFunction.make(new F<object, int, object, object, object, object>(Efi.Image.gray_dilate), 5);
		public static object gray_close592 = DelegateFunction.make(new F<object, object, object>(Efi.Image.gray_close), 2);
		public static object gmean593 = DelegateFunction.make(new F<object, object[]>(Efi.Statistics.gmean), 1);
		public static object GETWAVINFO594 = DelegateFunction.make(new F<object, string, object>(Efi.IO.GETWAVINFO), 2);
		public static object getnoise595 = DelegateFunction.make(new F<object, object>(Efi.Image.getnoise), 1);
		public static object genvecs596 = DelegateFunction.make(new F<object, object, object, object>(Efi.IntelMKL.genvecs), 3);
		public static object genvals597 = DelegateFunction.make(new F<object, object, object>(Efi.IntelMKL.genvals), 2);
		/// <summary>
		/// geninv598 types its second argument as double with arity 2.
		/// </summary>
		public static object geninv598 = DelegateFunction.make(new F<object, double, object>(Efi.Matrix.geninv), 2);
		public static object gcd599 = DelegateFunction.make(new F<object, object[]>(Efi.Matrix.gcd), 1);
		public static object gaussnoise600 = DelegateFunction.make(new F<object, object>(Efi.Signal.gaussnoise), 1);
		public static object gaussian601 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.gaussian), 2);
		public static object gain602 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.gain), 2);
		/// <summary>
		/// floor618 takes one argument and Floor619 takes two, and the two bind separate Efi.Core
		/// methods.
		/// </summary>
		public static object fvc603 = DelegateFunction.make(new F<object, object, object>(IxnoRen.fvc), 2);
		public static object fvadj604 = DelegateFunction.make(new F<object, object, object>(IxnoRen.fvadj), 2);
		public static object fv605 = DelegateFunction.make(new F<object, object, object, object, object, object>(IxnoRen.fv), 5);
		public static object funmap606 = DelegateFunction.make(new F<object, object, Function>(Efi.Image.funmap), 2);
		public static object funconv607 = DelegateFunction.make(new F<object, object, Function>(Efi.Image.funconv), 2);
		public static object funcdeconv608 = DelegateFunction.make(new F<object, object, Function, object>(Efi.Image.funcdeconv), 3);
		public static object fullfact609 = DelegateFunction.make(new F<MatVal, object, object>(ZalveTo.fullfact), 2);
		public static object Ftest610 = DelegateFunction.make(new F<object, object, object>(Efi.Data.Ftest), 2);
		public static object freichen611 = DelegateFunction.make(new F<object, object>(Efi.Image.freichen), 1);
		/// <summary>
		/// fractruns612 and fractresoln613 type their argument as NumVal, not MatVal, unlike most
		/// ZalveTo bindings here.
		/// </summary>
		public static object fractruns612 = DelegateFunction.make(new F<NumVal, object>(ZalveTo.fractruns), 1);
		public static object fractresoln613 = DelegateFunction.make(new F<NumVal, object>(ZalveTo.fractresoln), 1);
		public static object fractfact614 = DelegateFunction.make(new F<MatVal, object, object>(ZalveTo.fractfact), 2);
		public static object fractalias615 = DelegateFunction.make(new F<MatVal, object, object, object>(ZalveTo.fractalias), 3);
		public static object formatV616 = DelegateFunction.make(new F<object, object[]>(Efi.Debug.formatV), 1);
		public static object foldover617 = DelegateFunction.make(new F<MatVal, object, object>(ZalveTo.foldover), 2);
		public static object floor618 = DelegateFunction.make(new F<object, object>(Efi.Core.floor), 1);
		public static object Floor619 = DelegateFunction.make(new F<object, object, object>(Efi.Core.Floor), 2);
		public static object filtfilt620 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.filtfilt), 2);
		public static object Fhyper621 = DelegateFunction.make(new F<object, object, object, object, object>(CyleZa.Fhyper), 4);
		public static object fftfilt622 = DelegateFunction.make(new F<object, object, object, object>(Efi.Signal.fftfilt), 3);
		public static object fft623 = DelegateFunction.make(new F<object, object>(Efi.Fourier.fft), 1);
		public static object FFT624 = DelegateFunction.make(new F<object, object>(Efi.Fourier.FFT), 1);
		public static object extract2625 = DelegateFunction.make(new F<object, object, object>(Efi.Image.extract2), 2);
		public static object expsmooth626 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.expsmooth), 2);
		public static object expfit627 = DelegateFunction.make(new F<object, double, object, object, object>(Efi.Fitting.expfit), 4);
		public static object exp628 = DelegateFunction.make(new F<object, object>(Efi.Core.exp), 1);
		/// <summary>
		/// mc_error629 binds TalneLin.values.mc_error. Creating the delegate does not call it, so
		/// defining this field raises no error during type initialization.
		/// </summary>
		public static object mc_error629 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_error), 1);
		public static object erode630 = DelegateFunction.make(new F<object, int, object, object, object, object, object>(Efi.Image.erode), 6);
		public static object erfc631 = DelegateFunction.make(new F<object, object>(Efi.Core.erfc), 1);
		public static object erf632 = DelegateFunction.make(new F<object, object>(Efi.Core.erf), 1);
		public static object equalize633 = DelegateFunction.make(new F<object, object>(Efi.Image.equalize), 1);
		public static object eigenvecs634 = DelegateFunction.make(new F<object, object, object>(Efi.IntelMKL.eigenvecs), 2);
		public static object eigenvec635 = DelegateFunction.make(new F<object, object, object>(Efi.Matrix.eigenvec), 2);
		public static object eigenvals636 = DelegateFunction.make(new F<object, object>(Efi.IntelMKL.eigenvals), 1);
		/// <summary>
		/// Effects637 binds ZalveTo.Effects with a MatVal type argument and three arguments. The
		/// Anova754 binding near the end has the same shape.
		/// </summary>
		public static object Effects637 = DelegateFunction.make(new F<MatVal, object, object, object>(ZalveTo.Effects), 3);
		public static object eff638 = DelegateFunction.make(new F<object, object, object>(IxnoRen.eff), 2);
		public static object DWS639 = DelegateFunction.make(new F<object, object>(Efi.Data.DWS), 1);
		public static object Dweibull640 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Dweibull), 2);
		public static object Dunif641 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Dunif), 3);
		public static object Dt642 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Dt), 2);
		public static object Dpois643 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Dpois), 2);
		public static object DoeLabel644 = DelegateFunction.make(new F<MatVal, object, object>(ZalveTo.DoeLabel), 2);
		public static object Dnorm645 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Dnorm), 3);
		public static object Dnbinom646 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Dnbinom), 3);
		public static object Dlogis647 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Dlogis), 3);
		public static object Dlnorm648 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Dlnorm), 3);
		public static object distform649 = DelegateFunction.make(new F<object, object, object>(Efi.Image.distform), 2);
		public static object dilate650 = DelegateFunction.make(new F<object, int, object, object, object, object, object>(Efi.Image.dilate), 6);
		public static object diag651 = DelegateFunction.make(new F<object, object>(Efi.Matrix.diag), 1);
		public static object Dhypergeom652 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Statistics.Dhypergeom), 4);
		public static object hartley653 = DelegateFunction.make(new F<object, object>(Efi.Signal.hartley), 1);
		public static object Dgeom654 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Dgeom), 2);
		public static object Dgamma655 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Dgamma), 2);
		public static object gfftr656 = DelegateFunction.make(new F<object, object>(Efi.Fourier.gfftr), 1);
		public static object gfft657 = DelegateFunction.make(new F<object, object>(Efi.Fourier.gfft), 1);
		public static object DF658 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.DF), 3);
		public static object Dexp659 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Dexp), 2);
		public static object detrend660 = DelegateFunction.make(new F<object, object>(Efi.Signal.detrend), 1);
		public static object deconvol661 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.deconvol), 2);
		public static object dct662 = DelegateFunction.make(new F<object, object>(Efi.Image.dct), 1);
		public static object Dchisq663 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.Dchisq), 2);
		public static object Dcauchy664 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Dcauchy), 3);
		public static object EZdBi665 = DelegateFunction.make(new F<object, object>(ValneBex.EZdBi), 1);
		public static object Dbinom666 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Dbinom), 3);
		public static object ZdBi667 = DelegateFunction.make(new F<object, object>(ValneBex.ZdBi), 1);
		public static object Dbeta668 = DelegateFunction.make(new F<object, object, object, object>(Efi.Statistics.Dbeta), 3);
		public static object EZdAi669 = DelegateFunction.make(new F<object, object>(ValneBex.EZdAi), 1);
		public static object ZdAi670 = DelegateFunction.make(new F<object, object>(ValneBex.ZdAi), 1);
		public static object cvar671 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.cvar), 2);
		public static object cumprn672 = DelegateFunction.make(new F<object, object, object, object, object, object, object>(IxnoRen.cumprn), 6);
		public static object cumint673 = DelegateFunction.make(new F<object, object, object, object, object, object, object>(IxnoRen.cumint), 6);
		public static object cspline674 = DelegateFunction.make(new F<object, object, object>(Efi.Fitting.cspline), 2);
		public static object cspectrum675 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Signal.cspectrum), 5);
		/// <summary>
		/// confidence691 places Function in its fourth type position among six, with arity 5.
		/// </summary>
		public static object csort676 = DelegateFunction.make(new F<object, int, object, object>(Efi.Matrix.csort), 3);
		public static object csign677 = DelegateFunction.make(new F<object, object>(Efi.Core.csign), 1);
		public static object csch678 = DelegateFunction.make(new F<object, object>(Efi.Core.csch), 1);
		public static object csc679 = DelegateFunction.make(new F<object, object>(Efi.Core.csc), 1);
		public static object correlate680 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Image.correlate), 4);
		public static object crate681 = DelegateFunction.make(new F<object, object, object, object>(IxnoRen.crate), 3);
		public static object cpt682 = DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.cpt), 2);
		public static object covar683 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.covar), 2);
		public static object coth684 = DelegateFunction.make(new F<object, object>(Efi.Core.coth), 1);
		public static object cot685 = DelegateFunction.make(new F<object, object>(Efi.Core.cot), 1);
		public static object costaper686 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.costaper), 2);
		public static object cosh687 = DelegateFunction.make(new F<object, object>(Efi.Core.cosh), 1);
		public static object corr688 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.corr), 2);
		public static object convolve689 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Image.convolve), 4);
		public static object contingtbl690 = DelegateFunction.make(new F<object, object>(Efi.Data.contingtbl), 1);
		public static object confidence691 = DelegateFunction.make(new F<object, object, object, Function, object, object>(Efi.Data.confidence), 5);
		public static object condi692 = DelegateFunction.make(new F<object, object>(Efi.Matrix.condi), 1);
		public static object conde693 = DelegateFunction.make(new F<object, object>(Efi.Matrix.conde), 1);
		public static object cond2694 = DelegateFunction.make(new F<object, object>(Efi.Matrix.cond2), 1);
		public static object cond1695 = DelegateFunction.make(new F<object, object>(Efi.Matrix.cond1), 1);
		public static object concomp696 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.concomp), 3);
		/// <summary>
		/// mc_concat697 binds TalneLin.values.mc_concat as a one-argument function. Any
		/// variable-length input therefore has to arrive bundled in that single argument.
		/// </summary>
		public static object mc_concat697 = DelegateFunction.make(new F<object, object>(TalneLin.values.mc_concat), 1);
		public static object compgrad698 = DelegateFunction.make(new F<object, object>(Efi.Image.compgrad), 1);
		public static object combin699 = DelegateFunction.make(new F<object, object, object>(Efi.Statistics.combin), 2);
		public static object cols700 = DelegateFunction.make(new F<object, object>(Efi.Matrix.cols), 1);
		public static object colgrad701 = DelegateFunction.make(new F<object, object>(Efi.Image.colgrad), 1);
		public static object coherence702 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Signal.coherence), 5);
		public static object cnvxhull703 = DelegateFunction.make(new F<object, object, object>(Efi.Image.cnvxhull), 2);
		public static object cnper704 = DelegateFunction.make(new F<object, object, object, object>(IxnoRen.cnper), 3);
		public static object cnorm705 = DelegateFunction.make(new F<object, object>(Efi.Core.cnorm), 1);
		public static object close706 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.close), 3);
		public static object clip707 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.clip), 3);
		/// <summary>
		/// Cholesky708 takes three arguments and cholesky709, bound from Efi.Matrix, takes one.
		/// Each binds a separate method.
		/// </summary>
		public static object Cholesky708 = DelegateFunction.make(new F<object, object, object, object>(Efi.IntelMKL.Cholesky), 3);
		public static object cholesky709 = DelegateFunction.make(new F<object, object>(Efi.Matrix.cholesky), 1);
		public static object chirp710 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Signal.chirp), 4);
		public static object cheby2711 = DelegateFunction.make(new F<object, object, object, object>(Efi.Signal.cheby2), 3);
		public static object cheby1712 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.cheby1), 2);
		public static object cheby713 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.cheby), 2);
		public static object cfft714 = DelegateFunction.make(new F<object, object>(Efi.Fourier.cfft), 1);
		public static object CFFT715 = DelegateFunction.make(new F<object, object>(Efi.Fourier.CFFT), 1);
		public static object cepstrum716 = DelegateFunction.make(new F<object, object>(Efi.Signal.cepstrum), 1);
		public static object centsmooth717 = DelegateFunction.make(new F<object, object>(Efi.Image.centsmooth), 1);
		public static object center718 = DelegateFunction.make(new F<object, object>(Efi.Image.center), 1);
		public static object ceil719 = DelegateFunction.make(new F<object, object>(Efi.Core.ceil), 1);
		public static object Ceil720 = DelegateFunction.make(new F<object, object, object>(Efi.Core.Ceil), 2);
		public static object ccepstrum721 = DelegateFunction.make(new F<object, object>(Efi.Signal.ccepstrum), 1);
		public static object canny722 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Image.canny), 4);
		/// <summary>
		/// bvalfit723 ends with four Function type arguments, the most Function positions in any
		/// binding here, and has arity 9.
		/// </summary>
		public static object bvalfit723 = DelegateFunction.make(new F<object, object, object, object, object, object, Function, Function, Function, Function>(Efi.DiffEq.bvalfit), 9);
		public static object butter724 = DelegateFunction.make(new F<object, object>(Efi.Signal.butter), 1);
		public static object burg725 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.burg), 2);
		/// <summary>
		/// Bulstoer726 has six arguments with a double second, and bulstoer208 has seven. They are
		/// distinct Efi.DiffEq methods.
		/// </summary>
		public static object Bulstoer726 = DelegateFunction.make(new F<object, double, object, object, object, object, Function>(Efi.DiffEq.Bulstoer), 6);
		public static object Bspline727 = DelegateFunction.make(new F<object, object, object>(Efi.Wavelets.Bspline), 2);
		public static object bspline728 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Fitting.bspline), 4);
		/// <summary>
		/// BoxWilson729 repeats BoxWilson281's MatVal and bool shape with arity 4, but binds
		/// ZalveTo.BoxWilson instead of BoxWilson2.
		/// </summary>
		public static object BoxWilson729 = DelegateFunction.make(new F<MatVal, object, object, object, bool>(ZalveTo.BoxWilson), 4);
		public static object boxplot730 = DelegateFunction.make(new F<MatVal, object>(ZalveTo.boxplot), 1);
		public static object BoxBehnken731 = DelegateFunction.make(new F<MatVal, object>(ZalveTo.BoxBehnken), 1);
		public static object Block732 = DelegateFunction.make(new F<MatVal, object, object>(ZalveTo.Block), 2);
		public static object blend733 = DelegateFunction.make(new F<object, object, object>(Efi.Image.blend), 2);
		public static object blackman734 = DelegateFunction.make(new F<object, object>(Efi.Signal.blackman), 1);
		public static object EZBi735 = DelegateFunction.make(new F<object, object>(ValneBex.EZBi), 1);
		public static object Binterp736 = DelegateFunction.make(new F<object, object, object>(Efi.Data.Binterp), 2);
		public static object binarize737 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Image.binarize), 5);
		public static object Bicubic2D738 = DelegateFunction.make(new F<object, object, object, object, object, object>(Efi.Data.Bicubic2D), 5);
		public static object ZBi739 = DelegateFunction.make(new F<object, object>(ValneBex.ZBi), 1);
		public static object bessel740 = DelegateFunction.make(new F<object, object, object>(Efi.Signal.bessel), 2);
		public static object Ber741 = DelegateFunction.make(new F<object, object, object>(CyleZa.Ber), 2);
		public static object Bei742 = DelegateFunction.make(new F<object, object, object>(CyleZa.Bei), 2);
		public static object dlsode743 = DelegateFunction.make(new F<object, object, object, object, object, Function, object, object>(Efi.DiffEq.dlsode), 7);
		public static object bandstop744 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Signal.bandstop), 4);
		public static object bandpass745 = DelegateFunction.make(new F<object, object, object, object, object>(Efi.Signal.bandpass), 4);
		public static object augment746 = DelegateFunction.make(new F<object, object[]>(Efi.Matrix.augment), 1);
		public static object atanh747 = DelegateFunction.make(new F<object, object>(Efi.Core.atanh), 1);
		public static object atan2748 = DelegateFunction.make(new F<object, object, object>(Efi.Core.atan2), 2);
		public static object asinh749 = DelegateFunction.make(new F<object, object>(Efi.Core.asinh), 1);
		public static object asech750 = DelegateFunction.make(new F<object, object>(Efi.Core.asech), 1);
		public static object asec751 = DelegateFunction.make(new F<object, object>(Efi.Core.asec), 1);
		public static object arg752 = DelegateFunction.make(new F<object, object>(Efi.Core.arg), 1);
		/// <summary>
		/// APPENDPRN753 has five arguments, with string and then two ints after the first position.
		/// </summary>
		public static object APPENDPRN753 = DelegateFunction.make(new F<object, string, int, int, object, object>(Efi.IO.APPENDPRN), 5);
		public static object Anova754 = DelegateFunction.make(new F<MatVal, object, object, object>(ZalveTo.Anova), 3);
		public static object angle755 = DelegateFunction.make(new F<object, object, object>(Efi.Core.angle), 2);
		public static object and756 = DelegateFunction.make(new F<object, object, object>(Efi.Image.and), 2);
		public static object EZAi757 = DelegateFunction.make(new F<object, object>(ValneBex.EZAi), 1);
		public static object ZAi758 = DelegateFunction.make(new F<object, object>(ValneBex.ZAi), 1);
		public static object addnoise759 = DelegateFunction.make(new F<object, object, object, object>(Efi.Image.addnoise), 3);
		/// <summary>
		/// dlsoda760 has seven arguments, which separates it from _dlsoda12 with its six.
		/// </summary>
		public static object dlsoda760 = DelegateFunction.make(new F<object, object, object, object, object, Function, object, object>(Efi.DiffEq.dlsoda), 7);
		/// <summary>
		/// adams761 binds Efi.DiffEq.adams with six arguments and one Function type argument.
		/// </summary>
		public static object adams761 = DelegateFunction.make(new F<object, object, object, object, object, Function, object>(Efi.DiffEq.adams), 6);
		public static object acsch762 = DelegateFunction.make(new F<object, object>(Efi.Core.acsch), 1);
		public static object acsc763 = DelegateFunction.make(new F<object, object>(Efi.Core.acsc), 1);
		public static object acoth764 = DelegateFunction.make(new F<object, object>(Efi.Core.acoth), 1);
		public static object acot765 = DelegateFunction.make(new F<object, object>(Efi.Core.acot), 1);
		/// <summary>
		/// acosh766 is the last field, and like the other inverse hyperbolic bindings it takes one
		/// argument. All the static field initializers above, together with those in any other part
		/// of values, finish before the static constructor below starts. The parts of a partial
		/// class run their initializers in an unspecified order relative to each other.
		/// </summary>
		public static object acosh766 = DelegateFunction.make(new F<object, object>(Efi.Core.acosh), 1);

		/// <summary>
		/// The static constructor runs once, on the first access to any static member of values.
		/// The runtime serialises that first run across threads. Because values declares a static
		/// constructor, the type is not marked beforefieldinit, so initialization waits for that
		/// first access.
		/// </summary>
		static values ()
		{
			// Update runs only after every static field initializer has assigned its field, so it
			// can read the bindings above. If Update or any initializer throws, every later access
			// to values fails with a TypeInitializationException.
			Update ();
		}
	}
}
