/*
 * Implements the worksheet wavelet functions on top of the native kernels. Each implemented entry
 * point first checks its arguments with RealVector, Integer, Filter and Level, which raise an
 * engine error naming the argument's position. It then either calls Kernels or slices the
 * coefficient array itself. The subband readers and writers treat a transform as one flat real
 * vector whose level-n blocks are length/2^n elements long. The writers return a changed copy.
 */
using Lorrevex;
using Mpl.Run;
using EfiWaveletsNative;

namespace Efi
{
    /// <summary>
    /// The other half of Wavelets: the fixed-arity forms the dispatchers pick and the other functions
    /// the function table binds. Each checks its worksheet arguments and hands the numbers to the
    /// kernels of the native half (stubs/EfiWaveletsNative): the Daubechies filters, the periodic
    /// discrete wavelet transform and its inverse, and the reading and writing of its subbands.
    /// The forms whose kernels are not in the tree raise the engine's "not implemented".
    /// </summary>
    public partial struct Wavelets
    {
        static object NotImplemented() => AppException.Raise("not implemented");

        /// <summary>
        /// Both checks report the same message against arg, so the user sees "must be real vector"
        /// whichever one fails. Only after both is column 0 of the checked matrix taken as a double
        /// array.
        /// </summary>
        static double[] RealVector(object v, uint arg)
        {
            MatVal m = Module1.AsColumnVectorOrRaise(v, arg, "must be real vector");
            Module1.AsRealMatrixOrRaise(m, arg, "must be real vector");
            return m.real_column(0);
        }

        /// <summary>
        /// TryGetInt writes through a pointer to the local n, which is why the method is unsafe.
        /// The least argument sets both the lower bound and the message: 0 gives "nonnegative" and
        /// any other value gives "positive". Callers here pass only 0 or 1.
        /// </summary>
        static unsafe int Integer(object v, uint arg, int least)
        {
            int n;
            if (!Module1.TryGetInt(v, &n) || n < least) AppException.Raise(least == 0 ? "must be a nonnegative integer" : "must be a positive integer", arg);
            return n;
        }

        /// <summary>A filter: a real vector of an even number of coefficients.</summary>
        static double[] Filter(object v, uint arg)
        {
            double[] h = RealVector(v, arg);
            // Odd lengths are refused before any kernel sees the filter: 4 coefficients pass,
            // while 3 raise against arg.
            if (h.Length % 2 != 0) AppException.Raise("must have an even number of elements", arg);
            return h;
        }

        /// <summary>The level n of a transform of w: w's length must be a multiple of 2^n.</summary>
        static int Level(double[] w, object v, uint arg, int least)
        {
            int n = Integer(v, arg, least);
            // The n > 30 bound keeps 1 << n a positive int. At 31 the shift gives int.MinValue,
            // and from 32 on C# masks the shift count, so 1 << 32 is 1. With length 16, n = 4
            // passes because 16 % 16 = 0, but n = 5 gives 16 % 32 = 16 and raises. An oversized
            // level gets the same length message.
            if (n > 30 || w.Length % (1 << n) != 0) AppException.Raise("vector length must be a multiple of 2^level", arg);
            return n;
        }

        static MatVal Vector(double[] v) => new MatVal(v);

        static double[] Part(double[] w, int from, int length)
        {
            // Array.Copy throws ArgumentException if from plus length runs past the end. The
            // callers keep within range through the divisibility that Level checks.
            double[] r = new double[length];
            System.Array.Copy(w, from, r, 0, length);
            return r;
        }

        /// <summary>w with the elements from the given offset replaced by the vector v of that many.</summary>
        static MatVal Put(double[] w, int from, int length, object v, uint arg)
        {
            double[] part = RealVector(v, arg);
            // The replacement must have exactly the subband size: a 16-element w at level 2 needs
            // 4 elements.
            if (part.Length != length) AppException.Raise("must have length/2^level elements", arg);
            // Only the clone receives part, so the array read from the first argument keeps its
            // values.
            double[] r = (double[])w.Clone();
            System.Array.Copy(part, 0, r, from, length);
            return Vector(r);
        }

        public static object daublet(object a)
        {
            // Integer rejects 0 and non-integers with "must be a positive integer", and this check
            // rejects odd values. For example, 4 passes and 3 raises "must be even".
            int n = Integer(a, 1, 1);
            if (n % 2 != 0) AppException.Raise("must be even", 1);
            return Vector(Kernels.Daubechies(n));
        }

        static object dwt3(object a, object b, object c)
        {
            double[] v = RealVector(a, 1);
            // C# evaluates the arguments from left to right, so a bad level is reported before a
            // bad filter. Level 0 is allowed and accepts any length, because every length is a
            // multiple of 2^0 = 1.
            return Vector(Kernels.Dwt(v, Level(v, b, 2, 0), Filter(c, 3)));
        }

        static object idwt3(object a, object b, object c)
        {
            double[] w = RealVector(a, 1);
            // Same checks and the same order as dwt3, applied to the coefficient vector w.
            return Vector(Kernels.Idwt(w, Level(w, b, 2, 0), Filter(c, 3)));
        }

        /// <summary>The smooth coefficients of level n: the first length/2^n elements.</summary>
        public static object get_smooth(object a, object b)
        {
            double[] w = RealVector(a, 1);
            // The shift divides exactly because Level has already checked divisibility. Length 16
            // at level 2 gives 16 >> 2 = 4 elements, indices 0 to 3. Level 0 returns a copy of the
            // whole vector.
            return Vector(Part(w, 0, w.Length >> Level(w, b, 2, 0)));
        }

        /// <summary>The details of level n: length/2^n elements from the same offset.</summary>
        public static object get_detail(object a, object b)
        {
            double[] w = RealVector(a, 1);
            // The least level of 1 keeps offset plus length inside the array; at level 0, n would
            // equal the length and the block would start past the end. Length 16 at level 1 gives
            // elements 8 to 15, and at level 3 it gives elements 2 and 3.
            int n = w.Length >> Level(w, b, 2, 1);
            return Vector(Part(w, n, n));
        }

        public static object put_smooth(object a, object b, object c)
        {
            double[] w = RealVector(a, 1);
            // Level 0 is allowed here, so the whole vector can be replaced by another of the same
            // length.
            int n = w.Length >> Level(w, b, 2, 0);
            return Put(w, 0, n, c, 3);
        }

        public static object put_detail(object a, object b, object c)
        {
            double[] w = RealVector(a, 1);
            // As in get_detail, the least level of 1 keeps the replaced range inside w. Length 8
            // at level 2 replaces elements 2 and 3 with a 2-element vector taken from the third
            // argument.
            int n = w.Length >> Level(w, b, 2, 1);
            return Put(w, n, n, c, 3);
        }

        // Forms whose kernels are not in the tree.
        static object dlfather2(object a, object b) => NotImplemented();
        static object dlfather4(object a, object b, object c, object f) => NotImplemented();
        static object dlfather2d3(object a, object b, object c) => NotImplemented();
        static object dlfather2d6(object a, object b, object c, object f, object i, object j) => NotImplemented();
        static object dlmother2(object a, object b) => NotImplemented();
        static object dlmother4(object a, object b, object c, object f) => NotImplemented();
        static object dlmother2d4(object a, object b, object c, object f) => NotImplemented();
        static object dlmother2d7(object a, object b, object c, object f, object i, object j, object m) => NotImplemented();
        static object dlwavelet5(object a, object b, object c, object f, object i) => NotImplemented();
        static object dlwavelet6(object a, object b, object c, object f, object i, object j) => NotImplemented();
        static object dlwavelet7(object a, object b, object c, object f, object i, object j, object m) => NotImplemented();
        static object dlwavelet2d8(object a, object b, object c, object f, object i, object j, object m, object n) => NotImplemented();
        static object dlwavelet2d9(object a, object b, object c, object f, object i, object j, object m, object n, object r) => NotImplemented();
        static object dlwavelet2d10(object a, object b, object c, object f, object i, object j, object m, object n, object r, object t) => NotImplemented();
        static object dwt4(object a, object b, object c, object f) => NotImplemented();
        static object dwt5(object a, object b, object c, object f, object i) => NotImplemented();
        static object wavelet5(object a, object b, object c, object f, object i) => NotImplemented();
        static object wavelet6(object a, object b, object c, object f, object i, object j) => NotImplemented();
        static object wavelet7(object a, object b, object c, object f, object i, object j, object m) => NotImplemented();
        static object father2(object a, object b) => NotImplemented();
        static object father4(object a, object b, object c, object f) => NotImplemented();
        static object wavelet2d8(object a, object b, object c, object f, object i, object j, object m, object n) => NotImplemented();
        static object wavelet2d9(object a, object b, object c, object f, object i, object j, object m, object n, object r) => NotImplemented();
        static object wavelet2d10(object a, object b, object c, object f, object i, object j, object m, object n, object r, object t) => NotImplemented();
        static object father2d3(object a, object b, object c) => NotImplemented();
        static object father2d6(object a, object b, object c, object f, object i, object j) => NotImplemented();
        static object idwt4(object a, object b, object c, object f) => NotImplemented();
        static object idwt5(object a, object b, object c, object f, object i) => NotImplemented();
        static object iwpt3(object a, object b, object c) => NotImplemented();
        static object iwpt4(object a, object b, object c, object f) => NotImplemented();
        static object iwpt5(object a, object b, object c, object f, object i) => NotImplemented();
        static object mother2(object a, object b) => NotImplemented();
        static object mother4(object a, object b, object c, object f) => NotImplemented();
        static object mother2d4(object a, object b, object c, object f) => NotImplemented();
        static object mother2d7(object a, object b, object c, object f, object i, object j, object m) => NotImplemented();
        static object waveterp5(object a, object b, object c, object f, object i) => NotImplemented();
        static object waveterp6(object a, object b, object c, object f, object i, object j) => NotImplemented();
        static object waveterp7(object a, object b, object c, object f, object i, object j, object m) => NotImplemented();
        static object waveterp2d7(object a, object b, object c, object f, object i, object j, object m) => NotImplemented();
        static object waveterp2d8(object a, object b, object c, object f, object i, object j, object m, object n) => NotImplemented();
        static object waveterp2d9(object a, object b, object c, object f, object i, object j, object m, object n, object r) => NotImplemented();
        static object wpt3(object a, object b, object c) => NotImplemented();
        static object wpt4(object a, object b, object c, object f) => NotImplemented();
        static object wpt5(object a, object b, object c, object f, object i) => NotImplemented();
        public static object wpts(object a, object b, object c) => NotImplemented();
        public static object wpti(object a, object b, object c) => NotImplemented();
        public static object wavebs(object a, object b) => NotImplemented();
        public static object symmlet(object a) => NotImplemented();
        public static object swaveterp2d(object a, object b, object c, object f, object i, object j, object m) => NotImplemented();
        public static object swaveterp(object a, object b, object c, object f, object i) => NotImplemented();
        public static object put_subband2d(object a, object b, object c, object f, object i) => NotImplemented();
        public static object put_subband(object a, object b, object c, object f) => NotImplemented();
        public static object put_smooth2d(object a, object b, object c) => NotImplemented();
        public static object put_detail2d(object a, object b, object c, object f) => NotImplemented();
        public static object iwpts(object a, object b, object c) => NotImplemented();
        public static object iwpti(object a, object b, object c) => NotImplemented();
        public static object idwts(object a, object b, object c) => NotImplemented();
        public static object idwti(object a, object b, object c) => NotImplemented();
        public static object icpt(object a, object b, object c) => NotImplemented();
        public static object get_subband2d(object a, object b, object c, object f) => NotImplemented();
        public static object get_subband(object a, object b, object c) => NotImplemented();
        public static object get_smooth2d(object a, object b) => NotImplemented();
        public static object get_detail2d(object a, object b, object c) => NotImplemented();
        public static object extract_basis(object a, object b) => NotImplemented();
        public static object dwts(object a, object b, object c) => NotImplemented();
        public static object dwti(object a, object b, object c) => NotImplemented();
        public static object create_level(object a, object b) => NotImplemented();
        public static object coiflet(object a) => NotImplemented();
        public static object bl(object a) => NotImplemented();
        public static object basis_display2d(object a) => NotImplemented();
        public static object cpt(object a, object b) => NotImplemented();
        public static object Bspline(object a, object b) => NotImplemented();
        public static object lct(object a, object b, Function g) => NotImplemented();
        public static object ilct(object a, object b, object c, Function g) => NotImplemented();
        public static object evaltbl(object a, Function g) => NotImplemented();
        public static object evalbs(object a, object b, Function g) => NotImplemented();
        public static object best_basis(object a, Function g) => NotImplemented();
        public static object applytbl(object a, Function g) => NotImplemented();
        public static object applybs(object a, object b, Function g) => NotImplemented();
    }
}
