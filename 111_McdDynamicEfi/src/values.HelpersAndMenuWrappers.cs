/*
 * Connects runtime calls to library code through small helpers, builders and a long run of menu
 * wrappers. The helpers inspect argument arrays, fold over cons lists and cast values to the units
 * of other values. The builders take either one vector-valued function or three scalar component
 * functions, plus an optional trailing colour function, and pass them to Efi.Graphics.CreateSpace
 * or CreateMesh. make_interp builds a linear-spline interpolator state, and be evaluates such a
 * state but raises instead of extrapolating. Each mc_ wrapper calls a stored runtime Function with
 * its own arguments and passes the result to menufunc together with category tags and argument
 * settings.
 */
using Mpl.Run;
using Lorrevex;

namespace McdDynamicEfi {
   // Name-only module: its functions live in the DOE library (see values.LibraryBindings.cs).
   using ZalveTo = Elveno.Sixsigma;

   using static values;

   public partial class values {
      /// <summary>
      /// Raises "macro call only" whatever the argument is; the argument is never read, so any
      /// value, null included, gives the same error.
      /// </summary>
      public static object _macro_only(object arg) {
         return Mpl.Run.AppException.Raise("macro call only");
      }
      /// <summary>
      /// Calls the stored function mc_numol5 with the array arr_ref6 and arg, then wraps that
      /// result through userfunc with StdArgs; the first two userfunc arguments are null.
      /// </summary>
      public static object op_numol(int arg) {
         return McdRun.values.userfunc(null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)mc_numol5).Call_2<object, object, int>(arr_ref6, arg));
      }
      /// <summary>
      /// An argument of 0 returns mc_polyroots_1 and any other value, negative ones included,
      /// returns mc_polyroots_2.
      /// </summary>
      public static object op_polyroots(int arg) {
         if (arg == 0)
         {
            return mc_polyroots_1;
         }
         return mc_polyroots_2;
      }
      /// <summary>
      /// Forwards to the TalneLin rounding routine with null as its second argument.
      /// </summary>
      public static object op_round(object arg) {
         return TalneLin.values.mc_round(arg, null);
      }
      /// <summary>
      /// Returns the final element of the argument array. An empty array gives the index 0 - 1 =
      /// -1, which throws IndexOutOfRangeException, so ax and ba need at least one argument.
      /// </summary>
      public static object lastv(object args) {
         return ((object[])args)[((System.Array)args).Length - 1];
      }
      /// <summary>
      /// Callers treat a null result as "not callable with that many parameters" and otherwise use
      /// the returned object itself as the function, so one call both tests and extracts.
      /// </summary>
      public static object callable_with(int arity, object value) {
         return ((Lorrevex.DimVal)value).IsFunctionN(arity);
      }
      /// <summary>
      /// Parses arguments for a space curve. The last argument is tried as the colour function,
      /// first with one parameter and then with three, and the leading arguments decide whether the
      /// curve comes from one function or from three scalar component functions.
      /// </summary>
      public static object ax(object args) {
         object last = McdDynamicEfi.values.lastv(args);
         object lastFunction = McdDynamicEfi.values.callable_with(1, last);
         object colorFunction;
         if (lastFunction == null)
         {
            colorFunction = McdDynamicEfi.values.callable_with(3, last);
         }
         else
         {
            colorFunction = lastFunction;
         }
         int count = ((System.Array)args).Length;
         int arity;
         object function;
         object color;
         // With three or more arguments the first three may be component functions of one
         // variable. Example: with (fx, fy, fz), all one-parameter functions, arity becomes 3, and
         // because the last argument fz is itself a one-parameter function it is also taken as the
         // colour, so subvector gets (args, 3, 1).
         if (count > 2)
         {
            object third = McdDynamicEfi.values.callable_with(1, ((object[])args)[2]);
            object second = McdDynamicEfi.values.callable_with(1, ((object[])args)[1]);
            object first = McdDynamicEfi.values.callable_with(1, ((object[])args)[0]);
            if (first != null && second != null && third != null)
            {
               // The components are stored in reverse order, third first. az reads functions[2],
               // [1] and [0] in that order, so for an array laid out like this its pushes evaluate
               // first, second, third.
               object[] components = new object[] { third, second, first };
               arity = 3;
               function = Mpl.Run.Function.closure<object[]>((System.Delegate)g, components, 2);
            }
            else
            {
               // If any of the three is not a one-parameter function, only the first is kept and
               // arity falls back to 1; a non-function first argument leaves function null and
               // ends in the error below.
               arity = 1;
               function = first;
            }
            color = colorFunction;
         }
         else if (count > 1)
         {
            // With exactly two arguments the first must be the curve function, and the second
            // serves only as the colour candidate found above.
            arity = 1;
            function = McdDynamicEfi.values.callable_with(1, ((object[])args)[0]);
            color = colorFunction;
         }
         else
         {
            // A lone argument cannot also be the colour, so color is forced to null even though
            // lastv returned that same argument.
            arity = 1;
            function = McdDynamicEfi.values.callable_with(1, ((object[])args)[0]);
            color = null;
         }
         // Reached exactly when the first argument is not a one-parameter function, whatever the
         // argument count.
         if (function == null)
         {
            return Mpl.Run.AppException.Raise("function must return a 3 element real vector", 1u);
         }
         // Without a colour function subvector gets 0 as its last argument, and with one it gets
         // 1. ay turns arity 1 into 0 and arity 3 into 2 for CreateSpace.
         if (color == null)
         {
            return Efi.Graphics.CreateSpace(McdDynamicEfi.values.ay(arity), (Mpl.Run.Function)function, null, (object[])McdDynamicEfi.values.subvector(args, arity, 0));
         }
         return Efi.Graphics.CreateSpace(McdDynamicEfi.values.ay(arity), (Mpl.Run.Function)function, (Mpl.Run.Function)color, (object[])McdDynamicEfi.values.subvector(args, arity, 1));
      }
      /// <summary>
      /// Maps 1 to 0 and every other value to 2; ax calls it only with 1 or 3.
      /// </summary>
      public static int ay(int arity) {
         if (arity == 1)
         {
            return 0;
         }
         return 2;
      }
      /// <summary>
      /// Evaluates the three component functions at t and packs the results into a 3×1 matrix.
      /// reserve(3, 1) is followed by one PushRaw per component, and SetShape finishes it.
      /// functions needs at least three Function entries, or the index or the cast throws.
      /// </summary>
      public static object az(object[] functions, object t) {
         Lorrevex.MatVal result = Lorrevex.MatVal.reserve(3, 1);
         object third = functions[2];
         Lorrevex.MatVal withThird = result.PushRaw(((Mpl.Run.Function)third).Call_1<object, object>(t));
         object second = functions[1];
         Lorrevex.MatVal withSecond = withThird.PushRaw(((Mpl.Run.Function)second).Call_1<object, object>(t));
         object first = functions[0];
         return withSecond.PushRaw(((Mpl.Run.Function)first).Call_1<object, object>(t)).SetShape();
      }
      /// <summary>
      /// Uses the same parsing as ax, but for surfaces. Every function must take two parameters,
      /// the component closure is built with 3 instead of 2, and arity goes to CreateMesh directly
      /// rather than through ay.
      /// </summary>
      public static object ba(object args) {
         object last = McdDynamicEfi.values.lastv(args);
         object lastFunction = McdDynamicEfi.values.callable_with(1, last);
         object colorFunction;
         if (lastFunction == null)
         {
            // A three-parameter colour function is still accepted here, as in ax, even though the
            // surface functions themselves take two parameters.
            colorFunction = McdDynamicEfi.values.callable_with(3, last);
         }
         else
         {
            colorFunction = lastFunction;
         }
         int count = ((System.Array)args).Length;
         int arity;
         object function;
         object color;
         if (count > 2)
         {
            object third = McdDynamicEfi.values.callable_with(2, ((object[])args)[2]);
            object second = McdDynamicEfi.values.callable_with(2, ((object[])args)[1]);
            object first = McdDynamicEfi.values.callable_with(2, ((object[])args)[0]);
            if (first != null && second != null && third != null)
            {
               // Reversed order as in ax; bb reads indexes 2, 1 and 0.
               object[] components = new object[] { third, second, first };
               arity = 3;
               function = Mpl.Run.Function.closure<object[]>((System.Delegate)i, components, 3);
            }
            else
            {
               arity = 1;
               function = first;
            }
            color = colorFunction;
         }
         else if (count > 1)
         {
            arity = 1;
            function = McdDynamicEfi.values.callable_with(2, ((object[])args)[0]);
            color = colorFunction;
         }
         else
         {
            arity = 1;
            function = McdDynamicEfi.values.callable_with(2, ((object[])args)[0]);
            color = null;
         }
         // Any first argument that is not a two-parameter function ends here, whatever the
         // argument count.
         if (function == null)
         {
            return Mpl.Run.AppException.Raise("must be a function of 2 variables", 1u);
         }
         if (color == null)
         {
            return Efi.Graphics.CreateMesh(arity, (Mpl.Run.Function)function, null, (object[])McdDynamicEfi.values.subvector(args, arity, 0));
         }
         return Efi.Graphics.CreateMesh(arity, (Mpl.Run.Function)function, (Mpl.Run.Function)color, (object[])McdDynamicEfi.values.subvector(args, arity, 1));
      }
      /// <summary>
      /// Two-variable counterpart of az: each component is called with (u, v), and the three
      /// results fill a 3×1 matrix in the order functions[2], [1], [0].
      /// </summary>
      public static object bb(object[] functions, object u, object v) {
         Lorrevex.MatVal result = Lorrevex.MatVal.reserve(3, 1);
         object third = functions[2];
         Lorrevex.MatVal withThird = result.PushRaw(((Mpl.Run.Function)third).Call_2<object, object, object>(u, v));
         object second = functions[1];
         Lorrevex.MatVal withSecond = withThird.PushRaw(((Mpl.Run.Function)second).Call_2<object, object, object>(u, v));
         object first = functions[0];
         return withSecond.PushRaw(((Mpl.Run.Function)first).Call_2<object, object, object>(u, v)).SetShape();
      }
      /// <summary>
      /// Each menufunc wrapper below passes the same things in the same order. First comes a cons
      /// list of category tags, then Free.singleton or null, then IgnoreVectorization.singleton or
      /// null, then StdArgs, VarArgs or an OptArgs with two numbers. Last comes the result of
      /// calling the stored Function with the wrapper's own arguments. Only the stored Function and
      /// these tags differ between wrappers.
      /// </summary>
      public static object mc_genfit_1(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)genfit23).Call_1<object, double>(arg));
      }
      /// <summary>
      /// Same tags as mc_genfit_1; only the stored function differs, genfit224 instead of genfit23.
      /// </summary>
      public static object mc_genfit(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)genfit224).Call_1<object, double>(arg));
      }
      /// <summary>
      /// Converts the model function with asFunction before handing everything to the least-squares
      /// fit; the other arguments pass through unchanged, and a value that is not a DimVal fails
      /// the cast.
      /// </summary>
      public static object bc(object xs, object ys, object function, object guess, object arg4, object arg5, object arg6, object arg7) {
         return Efi.Data.LeastSquaresFit(xs, ys, ((Lorrevex.DimVal)function).asFunction(), guess, arg4, arg5, arg6, arg7);
      }
      /// <summary>
      /// Same conversion as bc, followed by a Monte Carlo call through the ZalveTo alias with the
      /// other four arguments unchanged.
      /// </summary>
      public static object bd(object function, object arg1, object arg2, object arg3, object arg4) {
         return ZalveTo.MonteCarlo(((Lorrevex.DimVal)function).asFunction(), arg1, arg2, arg3, arg4);
      }
      /// <summary>
      /// Left fold over a cons list that also gives the step function each element's zero-based
      /// position, called as function(index, accumulator, element). Example: list (a, b) with
      /// initial z yields f(1, f(0, z, a), b). A null list returns initial untouched.
      /// </summary>
      public static object foldi(object function, object initial, object list) {
         int index = 0;
         object accumulator = initial;
         object rest = list;
         while (rest != null)
         {
            Mpl.Run.Cons cell = (Mpl.Run.Cons)rest;
            int next = index + 1;
            accumulator = ((Mpl.Run.Function)function).Call_3<object, int, object, object>(index, accumulator, cell.Field1);
            rest = cell.Field2;
            index = next;
         }
         return accumulator;
      }
      /// <summary>
      /// Recasts value to the dimension read from unitSource; be uses this to give interpolated
      /// results the units of the y data.
      /// </summary>
      public static object op_dimcast(object value, object unitSource) {
         return Lorrevex.DimVal.DimCast(value, Lorrevex.DimVal.DimOf(unitSource));
      }
      /// <summary>
      /// Builds a linear-spline interpolator over one column of a data matrix: column 0 supplies x
      /// and column `column` supplies y. The state layout {low, high, xs, ys, spline} matters,
      /// because be reads an array with exactly this layout by position.
      /// </summary>
      public static object make_interp(object reversed, object data, object lowBound, object highBound, int column) {
         // Both bounds are negated as well. Once reversed, the negated low bound is the larger
         // value, so it is stored as "high"; be compares x >= state[0] and x <= state[1], so the
         // negated bounds are swapped to keep them ordered.
         object high = reversed == null ? highBound : Efi.Core.neg(lowBound);
         object low = reversed == null ? lowBound : Efi.Core.neg(highBound);
         object ys = Lorrevex.MatVal.mcd_column(data, column);
         // With reversed set the x column is negated along with the bounds, so the state holds x
         // values and range limits in the same negated frame.
         object xs = reversed == null ? Lorrevex.MatVal.mcd_column(data, 0) : Efi.Core.neg(Lorrevex.MatVal.mcd_column(data, 0));
         object spline = Efi.Fitting.lspline(xs, ys);
         object[] state = new object[] { low, high, xs, ys, spline };
         // A reversed interpolator is the forward closure wrapped once more in a closure over q;
         // an unreversed one is returned bare.
         if (reversed != null)
         {
            object forward = Mpl.Run.Function.closure<object[]>((System.Delegate)p, state, 2);
            return Mpl.Run.Function.closure<object>((System.Delegate)q, forward, 2);
         }
         return Mpl.Run.Function.closure<object[]>((System.Delegate)p, state, 2);
      }
      /// <summary>
      /// Evaluates the spline at x only inside [state[0], state[1]]. geq_b and leq_b signal false
      /// with null, and the conditional skips leq_b when the first test already failed. Example:
      /// with low 0 and high 10, x = 12 passes geq_b, fails leq_b and raises ODECannotExtrapolate,
      /// while x = 10 is accepted because both ends are inclusive.
      /// </summary>
      public static object be(object[] state, object x) {
         if ((McdRun.values.geq_b(x, state[0]) == null ? null : McdRun.values.leq_b(x, state[1])) != null)
         {
            // interp receives spline, xs, ys and x in that order, and its result takes the units
            // of ys.
            return McdDynamicEfi.values.op_dimcast(Efi.Fitting.interp(state[4], state[2], state[3], x), state[3]);
         }
         return Mpl.Run.AppException.Raise(new Lorrevex.StrVal("ODECannotExtrapolate"));
      }
      /// <summary>
      /// Calls function at the negated argument, so x = 3 evaluates function(-3).
      /// </summary>
      public static object bf(object function, object x) {
         return ((Mpl.Run.Function)function).Call_1<object, object>(Efi.Core.neg(x));
      }
      /// <summary>
      /// Matrix counterpart of op_dimcast: reads a matrix dimension from unitSource and applies it
      /// with MDimCast.
      /// </summary>
      public static object op_mdimcast(object value, object unitSource) {
         return Lorrevex.MatVal.MDimCast(value, Lorrevex.DimVal.MatDimOf(unitSource));
      }
      /// <summary>
      /// Builds a rows-by-columns matrix carrying unit and uses it only as the dimension source for
      /// op_mdimcast.
      /// </summary>
      public static object op_mdimcast1(object value, object rows, object columns, object unit) {
         return McdDynamicEfi.values.op_mdimcast(value, Lorrevex.MatVal.MatCreateDim(rows, columns, unit));
      }
      /// <summary>
      /// Reads the unit straight from the value; an argument that is not a DimVal fails the cast.
      /// </summary>
      public static object mc_UnitsOf(object value) {
         return ((Lorrevex.DimVal)value).PhysicalUnit;
      }
      /// <summary>
      /// Plotting entries carry the Undocumented and DevOnly tags with OptArgs(1, 5); mc_contour
      /// uses the same tags with contour78.
      /// </summary>
      public static object mc_plot3d(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DevOnly.singleton, new Mpl.Run.Cons(McdRun.Plotting.singleton, null))), null, null, new McdRun.OptArgs(1, 5), ((Mpl.Run.Function)plot3d63).Call_1<object, int>(arg));
      }
      /// <summary>
      /// Turns the IsFunction flag into the runtime's boolean value, whereas callable_with checks
      /// for one specific parameter count.
      /// </summary>
      public static object bg(object value) {
         return Lorrevex.NumVal.McdBool(((DimVal)value).IsFunction);
      }
      public static object mc_contour(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DevOnly.singleton, new Mpl.Run.Cons(McdRun.Plotting.singleton, null))), null, null, new McdRun.OptArgs(1, 5), ((Mpl.Run.Function)contour78).Call_1<object, int>(arg));
      }
      /// <summary>
      /// Image wrappers in this group are tagged Deprecated and ImageFns, pass null instead of
      /// Free, and use StdArgs.
      /// </summary>
      public static object mc_WRITERAW(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)imgwrite_raw84).Call_1<object, object>(arg));
      }
      public static object mc_warp(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)warp94).Call_1<object, int>(arg));
      }
      /// <summary>
      /// These Deprecated lookups take an int and a double and pass both through Call_2 with Free
      /// and StdArgs.
      /// </summary>
      public static object mc_Vlookup(int arg, double arg2) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Vlookup95).Call_2<object, int, double>(arg, arg2));
      }
      public static object mc_VHlookup(int arg, double arg2) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)VHlookup96).Call_2<object, int, double>(arg, arg2));
      }
      public static object mc_subcolor(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)subcolor105).Call_1<object, int>(arg));
      }
      public static object mc_READRAW(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)imgread_raw117).Call_1<object, object>(arg));
      }
      /// <summary>
      /// The four READ_HSV and READ_HLS wrappers put FileFns between Deprecated and ImageFns in the
      /// tag list.
      /// </summary>
      public static object mc_READ_5F_HSV_5F_VALUE(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null))), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HSV_VALUE118).Call_1<object, object>(arg));
      }
      public static object mc_READ_5F_HSV_5F_HUE(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null))), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HSV_HUE119).Call_1<object, object>(arg));
      }
      public static object mc_READ_5F_HLS_5F_LIGHT(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null))), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HLS_LIGHT120).Call_1<object, object>(arg));
      }
      public static object mc_READ_5F_HLS_5F_HUE(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null))), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HLS_HUE121).Call_1<object, object>(arg));
      }
      /// <summary>
      /// Deprecated solver entry; IgnoreVectorization is set, as for the other solver wrappers such
      /// as mc_Stiffr and mc_Rkadapt.
      /// </summary>
      public static object mc_Radau2(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Radau122).Call_1<object, double>(arg));
      }
      public static object mc_Match(int arg, double arg2) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Match139).Call_2<object, int, double>(arg, arg2));
      }
      public static object mc_Lookup(int arg, double arg2) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Lookup142).Call_2<object, int, double>(arg, arg2));
      }
      public static object mc_Hlookup(int arg, double arg2) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Hlookup165).Call_2<object, int, double>(arg, arg2));
      }
      /// <summary>
      /// Like _macro_only, raises unconditionally without reading its argument.
      /// </summary>
      public static object _sym_error(object arg) {
         return Mpl.Run.AppException.Raise("symbolic operator only");
      }
      /// <summary>
      /// File writers pass Free, and WRITETEXT, WRITEEXCEL and WRITECSV use OptArgs(2, 5) instead
      /// of StdArgs. The image writers (WRITERGB, WRITEBMP, WRITE_HSV, WRITE_HLS) add ImageFns and
      /// pass null instead of Free.
      /// </summary>
      public static object mc_WRITEWAV(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)WRITEWAV233).Call_1<object, object>(arg));
      }
      public static object mc_WRITETEXT(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(2, 5), ((Mpl.Run.Function)WRITETEXT234).Call_1<object, object>(arg));
      }
      public static object mc_WRITERGB(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)WRITERGB235).Call_1<object, object>(arg));
      }
      /// <summary>
      /// The only three-argument wrapper here: arg, arg2 and arg3 go to WRITEPRN236 through Call_3.
      /// </summary>
      public static object mc_WRITEPRN(object arg, int arg2, int arg3) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(2, 5), ((Mpl.Run.Function)WRITEPRN236).Call_3<object, object, int, int>(arg, arg2, arg3));
      }
      public static object mc_WRITEFILE(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)WRITEFILE237).Call_1<object, object>(arg));
      }
      public static object mc_WRITEEXCEL(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(2, 5), ((Mpl.Run.Function)WRITEEXCEL238).Call_1<object, object>(arg));
      }
      public static object mc_WRITECSV(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(2, 5), ((Mpl.Run.Function)WRITECSV239).Call_1<object, object>(arg));
      }
      public static object mc_WRITEBMP(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)WRITEBMP240).Call_1<object, object>(arg));
      }
      public static object mc_WRITEBIN(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)WRITEBIN241).Call_1<object, object>(arg));
      }
      public static object mc_WRITE_5F_HSV(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)WRITE_HSV242).Call_1<object, object>(arg));
      }
      public static object mc_WRITE_5F_HLS(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)WRITE_HLS243).Call_1<object, object>(arg));
      }
      /// <summary>
      /// Curve-fitting entry without IgnoreVectorization, unlike mc_genfit and mc_sinfit.
      /// </summary>
      public static object mc_VSmooth(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)VSmooth250).Call_1<object, double>(arg));
      }
      /// <summary>
      /// Lower-case lookups call different stored functions (Vlookup251, VHlookup252) than
      /// mc_Vlookup and mc_VHlookup, with OptArgs(3, 4) and without the Deprecated tag.
      /// </summary>
      public static object mc_vlookup(int arg, double arg2) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 4), ((Mpl.Run.Function)Vlookup251).Call_2<object, int, double>(arg, arg2));
      }
      public static object mc_vhlookup(int arg, double arg2) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 4), ((Mpl.Run.Function)VHlookup252).Call_2<object, int, double>(arg, arg2));
      }
      /// <summary>
      /// Data-analysis wrappers pass neither Free nor IgnoreVectorization.
      /// </summary>
      public static object mc_trim(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)trim263).Call_1<object, int>(arg));
      }
      public static object mc_ThreeSigma(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)ThreeSigma271).Call_1<object, int>(arg));
      }
      public static object mc_substr(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)mc_substr280).Call_1<object, int>(arg));
      }
      /// <summary>
      /// submatrix is the vector wrapper that sets both Free and IgnoreVectorization; rsort below
      /// does the same under SortingFns.
      /// </summary>
      public static object mc_submatrix(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)submatrix281).Call_1<object, int>(arg));
      }
      public static object mc_Stiffr(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Stiffr285).Call_1<object, double>(arg));
      }
      public static object mc_Stiffb(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Stiffb286).Call_1<object, double>(arg));
      }
      /// <summary>
      /// statespace is the one solver wrapper with OptArgs(5, 7) and without IgnoreVectorization.
      /// </summary>
      public static object mc_statespace(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, null, new McdRun.OptArgs(5, 7), ((Mpl.Run.Function)stateSpace291).Call_1<object, double>(arg));
      }
      public static object mc_sinfit(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)sinfit303).Call_1<object, double>(arg));
      }
      public static object mc_search(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)mc_search311).Call_1<object, int>(arg));
      }
      public static object mc_rsort(int arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SortingFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)rsort317).Call_1<object, int>(arg));
      }
      public static object mc_Rkadapt(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Rkadapt10).Call_1<object, double>(arg));
      }
      /// <summary>
      /// Rkadapt10 (also op_Rkadapt) with TOL bound, as mc_Rkadapt, under a second, Deprecated menu entry.
      /// </summary>
      public static object mc_Rkadapt2(double arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Rkadapt10).Call_1<object, double>(arg));
      }
      public static object mc_READWAV(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READWAV350).Call_1<object, object>(arg));
      }
      /// <summary>
      /// READTEXT, READFILE and READBIN take VarArgs, READEXCEL takes OptArgs(1, 4) and READCSV
      /// OptArgs(1, 5); the other readers use StdArgs.
      /// </summary>
      public static object mc_READTEXT(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.VarArgs.singleton, ((Mpl.Run.Function)READTEXT351).Call_1<object, object>(arg));
      }
      /// <summary>
      /// Image readers drop Free, as the image writers do.
      /// </summary>
      public static object mc_READRGB(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READRGB352).Call_1<object, object>(arg));
      }
      public static object mc_READPRN(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READPRN353).Call_1<object, object>(arg));
      }
      public static object mc_READFILE(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.VarArgs.singleton, ((Mpl.Run.Function)READFILE354).Call_1<object, object>(arg));
      }
      public static object mc_READEXCEL(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(1, 4), ((Mpl.Run.Function)READEXCEL355).Call_1<object, object>(arg));
      }
      public static object mc_READCSV(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(1, 5), ((Mpl.Run.Function)READCSV356).Call_1<object, object>(arg));
      }
      public static object mc_READBMP(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READBMP357).Call_1<object, object>(arg));
      }
      public static object mc_READBIN(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.VarArgs.singleton, ((Mpl.Run.Function)READBIN358).Call_1<object, object>(arg));
      }
      /// <summary>
      /// Calls READ_HSV_VALUE118, the same stored function as mc_READ_5F_HSV_5F_VALUE, but tagged
      /// only FileFns and ImageFns, without Deprecated.
      /// </summary>
      public static object mc_READ_5F_VALUE(object arg) {
         return McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HSV_VALUE118).Call_1<object, object>(arg));
      }
   }
}
